/*
 * Maps one selectable value within a product option to and from JSON, with its price, sort
 * position and sold-out flag.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ProductOptionDetail
    {
        [JsonProperty("optiondetailseq")]
        public int Optiondetailseq { get; set; }
        /// <summary>
        /// The detail refers to its parent ProductOption both by Optionseq and by Optioncode.
        /// Nothing here checks that the two agree.
        /// </summary>
        [JsonProperty("optionseq")]
        public int Optionseq { get; set; }
        [JsonProperty("optioncode")]
        public string Optioncode { get; set; }
        [JsonProperty("optiondetailcode")]
        public string Optiondetailcode { get; set; }
        [JsonProperty("optiondetailname")]
        public string Optiondetailname { get; set; }
        [JsonProperty("optiondetailprice")]
        public int Optiondetailprice { get; set; }
        /// <summary>
        /// Optiondetailsort is only stored here. Whoever lists the details must order by it.
        /// </summary>
        [JsonProperty("optiondetailsort")]
        public int Optiondetailsort { get; set; }
        [JsonProperty("optiondetailsoldoutflag")]
        public int Optiondetailsoldoutflag { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
