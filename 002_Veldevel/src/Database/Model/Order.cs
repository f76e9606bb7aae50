/*
 * Maps one order header row to and from JSON through Newtonsoft keys. It ties the order to a sale,
 * a section and a table, and carries the total, the user, a status and a type code. It contains no
 * logic, so every rule about these values lives in the code that fills or reads it.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class Order
    {
        [JsonProperty("orderseq")]
        public int Orderseq { get; set; }
        [JsonProperty("saleseq")]
        public int Saleseq { get; set; }
        [JsonProperty("salecode")]
        public string Salecode { get; set; }
        [JsonProperty("ordersort")]
        public int Ordersort { get; set; }
        [JsonProperty("ordercode")]
        public string Ordercode { get; set; }
        [JsonProperty("orderdate")]
        public string Orderdate { get; set; }
        [JsonProperty("sectioncode")]
        public string Sectioncode { get; set; }
        [JsonProperty("sectionname")]
        public string Sectionname { get; set; }
        [JsonProperty("tablecode")]
        public string Tablecode { get; set; }
        [JsonProperty("tablename")]
        public string Tablename { get; set; }
        /// <summary>
        /// Ordertotalprice is a whole-number int. Nothing here recomputes it from the order's
        /// lines.
        /// </summary>
        [JsonProperty("ordertotalprice")]
        public int Ordertotalprice { get; set; }
        [JsonProperty("userno")]
        public string Userno { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("ordertype")]
        public int OrderType { get; set; }
        /// <summary>
        /// Payorderseq is typed string, unlike the int seq fields, so comparing it with them needs
        /// a conversion.
        /// </summary>
        [JsonProperty("payorderseq")]
        public string Payorderseq { get; set; }
        [JsonProperty("externaltype")]
        public int ExternalType { get; set; }
        /// <summary>
        /// Originorderseq is an int that refers back to another order's sequence. This class does
        /// not resolve or check that reference.
        /// </summary>
        [JsonProperty("originorderseq")]
        public int Originorderseq { get; set; }
        [JsonProperty("deliveryrequest")]
        public string Deliveryrequest { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
