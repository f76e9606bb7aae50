/*
 * Maps one option chosen on an ordered product to and from JSON. Orderproductseq ties it to that
 * product line.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OrderOption
    {
        [JsonProperty("orderoptionseq")]
        public int Orderoptionseq { get; set; }
        [JsonProperty("orderproductseq")]
        public int Orderproductseq { get; set; }
        [JsonProperty("optioncode")]
        public string Optioncode { get; set; }
        [JsonProperty("optionname")]
        public string Optionname { get; set; }
        /// <summary>
        /// Optiontype is stored as a bare int, and nothing here checks its value.
        /// </summary>
        [JsonProperty("optiontype")]
        public int Optiontype { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
