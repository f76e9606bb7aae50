/*
 * Holds one order's receipt totals, split by payment kind, with product total and discount amounts
 * plus tax variants. It has no JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ReceiptSummary
    {
        public int Orderseq { get; set; }
        public string Ordercode { get; set; }

        public int Cashsale { get; set; }
        public int Cardsale { get; set; }
        public int Tellezasale { get; set; }
        public int OtherEtcsale { get; set; }
        public int Externsale { get; set; }
        public int Etcsale { get; set; }
        public int Orderproducttotalprice { get; set; }
        public int Orderproductdiscountprice { get; set; }
        /// <summary>
        /// Taxstatus is a bare int, and the tax totals below are stored separately without being
        /// derived from it.
        /// </summary>
        public int Taxstatus { get; set; }
        public int Taxorderproducttotalprice { get; set; }
        public int Taxorderproductdiscountprice { get; set; }
    }
}
