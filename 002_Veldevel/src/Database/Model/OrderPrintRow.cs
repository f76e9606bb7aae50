/*
 * One printed row of an order, tied to the order by Orderseq and Ordercode. Every property is
 * mapped to a lowercase JSON key, and the class holds no logic.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OrderPrintRow
    {
        [JsonProperty("printrowseq")]
        public int Printrowseq { get; set; }
        [JsonProperty("orderseq")]
        public int Orderseq { get; set; }
        [JsonProperty("ordercode")]
        public string Ordercode { get; set; }
        [JsonProperty("receiptrowno")]
        public int Receiptrowno { get; set; }
        [JsonProperty("typeflag")]
        public int Typeflag { get; set; }
        [JsonProperty("rowseq")]
        public int Rowseq { get; set; }
        [JsonProperty("rowcode")]
        public string Rowcode { get; set; }
        [JsonProperty("rowname")]
        public string Rowname { get; set; }
        /// <summary>
        /// Cost, count and price are stored as separate values. Nothing here derives one from the
        /// others or checks that they agree.
        /// </summary>
        [JsonProperty("rowcost")]
        public int Rowcost { get; set; }
        [JsonProperty("rowcount")]
        public int Rowcount { get; set; }
        [JsonProperty("rowprice")]
        public int Rowprice { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
