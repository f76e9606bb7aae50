/*
 * Maps one receipt menu line from JSON, with its name, quantity, price as strings and a nested
 * ReceiptOption list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ReceiptMenu
    {
        [JsonProperty("menuname")]
        public string menuname { get; set; }
        [JsonProperty("menuquantity")]
        public string menuquantity { get; set; }
        [JsonProperty("menuprice")]
        public string menuprice { get; set; }
        [JsonProperty("options")]
        public List<ReceiptOption> receiptOptions { get; set; }
    }
}
