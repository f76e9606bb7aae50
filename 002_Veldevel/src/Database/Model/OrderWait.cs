/*
 * Maps a pending order for a table to and from JSON, holding its status, total and sales lines.
 */
using Veldevel.ViewModel.Sales;
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OrderWait
    {
        [JsonProperty("orderwaitseq")]
        public int OrderWaitSeq { get; set; }
        [JsonProperty("tableseq")]
        public int TableSeq { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        /// <summary>
        /// SalesList stays raw text here. Unlike NeedMatchOrder, no property turns it into objects.
        /// </summary>
        [JsonProperty("saleslist")]
        public string SalesList { get; set; }
        [JsonProperty("totalprice")]
        public int TotalPrice { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
