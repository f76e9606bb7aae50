/*
 * Maps one chosen option value and its price to and from JSON. Orderoptionseq ties it to the
 * OrderOption that has the same key.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OrderOptionDetail
    {
        [JsonProperty("orderoptiondetailseq")]
        public int Orderoptiondetailseq { get; set; }
        [JsonProperty("orderoptionseq")]
        public int Orderoptionseq { get; set; }
        [JsonProperty("optiondetailcode")]
        public string Optiondetailcode { get; set; }
        [JsonProperty("optiondetailname")]
        public string Optiondetailname { get; set; }
        /// <summary>
        /// The price is an int for this single detail. Summing details into a line total is not
        /// done here.
        /// </summary>
        [JsonProperty("orderoptiondetailprice")]
        public int Orderoptiondetailprice { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
