/*
 * Maps a delivery receipt from JSON into typed objects. It has order identifiers, addresses,
 * contact, fees, request text and a nested menu list of ReceiptMenu, each with its own options.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ReceiptDetail
    {
        /// <summary>
        /// "orderNumber" and "ordernumber" are separate keys that differ only by case. Each
        /// property keeps its exact-case attribute so the two values stay apart.
        /// </summary>
        [JsonProperty("orderNumber")]
        public string orderNumber { get; set; }
        [JsonProperty("orderTime")]
        public string orderTime { get; set; }
        [JsonProperty("roadAddress")]
        public string roadAddress { get; set; }
        [JsonProperty("landAddress")]
        public string landAddress { get; set; }
        [JsonProperty("menu")]
        public List<ReceiptMenu> receiptMenus { get; set; }
        [JsonProperty("contact")]
        public string contact { get; set; }
        /// <summary>
        /// Fee and total stay strings as received, so they must be parsed before any arithmetic.
        /// </summary>
        [JsonProperty("deliveryFee")]
        public string deliveryFee { get; set; }
        [JsonProperty("total")]
        public string total { get; set; }
        [JsonProperty("request")]
        public string request { get; set; }
        [JsonProperty("ordernumber")]
        public string ordernumber { get; set; }
        [JsonProperty("deliverynumber")]
        public string deliverynumber { get; set; }
    }
}
