/*
 * Holds one category's sales for one date: the category identity, a summed total, and separate
 * plus and minus counts.
 */
namespace Veldevel.Database.Model
{
    public class CategorySalesDetail
    {
        public string Saledate { get; set; }
        public string Categorycode { get; set; }
        public string Categoryname { get; set; }
        public int Sumtotal { get; set; }
        public int Sumpluscount { get; set; }
        public int Summinuscount { get; set; }
    }
}
