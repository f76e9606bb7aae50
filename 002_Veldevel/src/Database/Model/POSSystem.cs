/*
 * Shop and system settings mapped from JSON, with no logic. It holds identifiers, auto-finish
 * settings, cash drawer connection values, and business text fields.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class POSSystem
    {
        [JsonProperty("systemseq")]
        public int Systemseq { get; set; }
        [JsonProperty("systemcode")]
        public string Systemcode { get; set; }
        [JsonProperty("systemname")]
        public string Systemname { get; set; }
        [JsonProperty("fixedcode")]
        public string Fixedcode { get; set; }
        [JsonProperty("businessnum")]
        public string Businessnum { get; set; }
        [JsonProperty("companynum")]
        public string Companynum { get; set; }
        /// <summary>
        /// The flag is an int, while the time is kept as a string with no parsing or format check
        /// here.
        /// </summary>
        [JsonProperty("autofinishflag")]
        public int Autofinishflag { get; set; }
        [JsonProperty("autofinishtime")]
        public string Autofinishtime { get; set; }
        [JsonProperty("shoptype")]
        public int Shoptype { get; set; }
        [JsonProperty("cashdrawerflag")]
        public int Cashdrawerflag { get; set; }
        /// <summary>
        /// The port and baud rate are both strings here, unlike CatItem, which stores BaudRate as
        /// an int.
        /// </summary>
        [JsonProperty("cashdrawerport")]
        public string Cashdrawerport { get; set; }
        [JsonProperty("cashdrawerbaudrate")]
        public string Cashdrawerbaudrate { get; set; }
        /// <summary>
        /// These business text fields are held exactly as received, with no trimming or validation
        /// in this class.
        /// </summary>
        [JsonProperty("businessnamestring")]
        public string Businessnamestring { get; set; }
        [JsonProperty("businessnostring")]
        public string Businessnostring { get; set; }
        [JsonProperty("businessownerstring")]
        public string Businessownerstring { get; set; }
        [JsonProperty("businesstelnostring")]
        public string Businesstelnostring { get; set; }
        [JsonProperty("businessaddressstring")]
        public string Businessaddressstring { get; set; }
        [JsonProperty("foodsourcestring")]
        public string Foodsourcestring { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
