/*
 * Product record with two groups of fields. The first eight properties carry no JsonProperty and
 * bind by name. The rest map to lowercase JSON keys. Price and ProductPrice are separate
 * properties, and nothing here keeps them in step. The three-argument constructor sets only the
 * name, quantity and cost.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Veldevel.Database.Model
{
    public class Product
    {
        public int Id { get; set; }
        public int Cost { get; set; }
        public int Discount { get; set; }
        public int Quantity { get; set; } 
        public string ImageUri { get; set; }
        public string Remark { get; set; }
        public int Category { get; set; }
        public int Price { get; set; }

        [JsonProperty("productseq")]
        public int ProductSeq { get; set; }
        [JsonProperty("categoryseq")]
        public int CategorySeq { get; set; }
        [JsonProperty("categorycode")]
        public string CategoryCode { get; set; }
        [JsonProperty("productcode")]
        public string ProductCode { get; set; }
        [JsonProperty("productname")]
        public string ProductName { get; set; }
        [JsonProperty("productprice")]
        public int ProductPrice { get; set; }
        [JsonProperty("taxstatus")]
        public int TaxStatus { get; set; }
        [JsonProperty("productsort")]
        public int ProductSort { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
        [JsonProperty("soldoutflag")]
        public int Soldoutflag { get; set; }
        [JsonProperty("deleteflag")]
        public int Deleteflag { get; set; }

        /// <summary>
        /// Stays null until it is assigned, since neither constructor creates the list.
        /// </summary>
        public List<Database.Model.ProductOption> productOptions { get; set; }


        public Product()
        {
        }
        /// <summary>
        /// Sets only ProductName, Quantity and Cost. ProductPrice, Price and every other property
        /// keep their default values.
        /// </summary>
        public Product(string productName, int quantity, int cost)
        {
            ProductName = productName;
            Quantity = quantity;
            Cost = cost;
        }
    }
}
