/*
 * Holds one ranked product over a date range, with the range bounds kept as strings beside the
 * sums.
 */
namespace Veldevel.Database.Model
{
    public class ProductSalesSummary
    {
        public int Ranking { get; set; }
        public string Productcode { get; set; }
        public string Productname { get; set; }
        public int Sumtotal { get; set; }
        public int Sumpluscount { get; set; }
        public int Summinuscount { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
