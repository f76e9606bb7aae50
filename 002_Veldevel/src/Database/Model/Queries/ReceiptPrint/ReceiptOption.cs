/*
 * Maps one option under a receipt menu line from JSON, with name, quantity and price all kept as
 * strings.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ReceiptOption
    {
        [JsonProperty("optionname")]
        public string optionname { get; set; }
        [JsonProperty("optionquantity")]
        public string optionquantity { get; set; }
        [JsonProperty("optionprice")]
        public string optionprice { get; set; }
    }
}
