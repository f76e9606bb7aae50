/*
 * Holds one product's sales for one date: product identity, summed total, and separate plus and
 * minus counts.
 */
namespace Veldevel.Database.Model
{
    public class ProductSalesDetail
    {
        public string Saledate { get; set; }
        public string Productcode { get; set; }
        public string Productname { get; set; }
        public int Sumtotal { get; set; }
        public int Sumpluscount { get; set; }
        public int Summinuscount { get; set; }
    }
}
