/*
 * Holds one ranked category over a date range. It has the same sums as CategorySalesDetail, plus a
 * ranking and the range bounds kept as strings.
 */
namespace Veldevel.Database.Model
{
    public class CategorySalesSummary
    {
        public int Ranking { get; set; }
        public string Categorycode { get; set; }
        public string Categoryname { get; set; }
        public int Sumtotal { get; set; }
        public int Sumpluscount { get; set; }
        public int Summinuscount { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
