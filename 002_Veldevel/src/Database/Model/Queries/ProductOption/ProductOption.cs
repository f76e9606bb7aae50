/*
 * Maps one product option group to and from JSON, including its type, a hash string and a sold-out
 * flag.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ProductOption
    {
        [JsonProperty("optionseq")]
        public int Optionseq { get; set; }
        [JsonProperty("optioncode")]
        public string Optioncode { get; set; }
        [JsonProperty("optionname")]
        public string Optionname { get; set; }
        [JsonProperty("optiontype")]
        public int Optiontype { get; set; }
        [JsonProperty("optionhash")]
        public string Optionhash { get; set; }
        /// <summary>
        /// OptionSoldoutflag is an int flag on the whole group. Each ProductOptionDetail has its
        /// own separate sold-out flag.
        /// </summary>
        [JsonProperty("optionsoldoutflag")]
        public int OptionSoldoutflag { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
