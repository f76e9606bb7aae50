/*
 * Holds one date's summed plus and minus counts and amounts, together with an overall total.
 */
namespace Veldevel.Database.Model
{
    public class TotalSummary
    {
        public string SaleDate { get; set; }
        public int SumPlusCount { get; set; }
        public int SumMinusCount { get; set; }
        public int SumPlus { get; set; }
        public int SumMinus { get; set; }
        public int SumTotal { get; set; }
    }
}
