/*
 * One product line of an order, linked by Orderseq and Ordercode and carrying category and product
 * codes. Each property maps to a lowercase JSON key, and there is no logic.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OrderProduct
    {
        [JsonProperty("orderproductseq")]
        public int Orderproductseq { get; set; }
        [JsonProperty("orderseq")]
        public int Orderseq { get; set; }
        [JsonProperty("ordercode")]
        public string Ordercode { get; set; }
        [JsonProperty("categorycode")]
        public string Categorycode { get; set; }
        [JsonProperty("productcode")]
        public string Productcode { get; set; }
        [JsonProperty("productname")]
        public string Productname { get; set; }
        /// <summary>
        /// Unit price, count, total and discount are kept independently. This class neither
        /// computes the total nor applies the discount, so the values are only as consistent as the
        /// data that filled them.
        /// </summary>
        [JsonProperty("orderproductprice")]
        public int Orderproductprice { get; set; }
        [JsonProperty("orderproductcount")]
        public int Orderproductcount { get; set; }
        [JsonProperty("orderproducttotalprice")]
        public int Orderproducttotalprice { get; set; }
        [JsonProperty("orderproductdiscountprice")]
        public int Orderproductdiscountprice { get; set; }
        [JsonProperty("orderproductstate")]
        public int Orderproductstate { get; set; }
        [JsonProperty("menurequest")]
        public string Menurequest { get; set; }
        [JsonProperty("taxstatus")]
        public int Taxstatus { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
