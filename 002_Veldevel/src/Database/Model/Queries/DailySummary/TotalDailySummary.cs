/*
 * Holds one day's summed cash, card and other sales, the summed minus amount, and an index. All
 * six are set together through the only constructor.
 */
namespace Veldevel.Database.Model
{
    public class TotalDailySummary
    {
        public string SaleDate { get; set; }
        public int SumPlusCash { get; set; }
        public int SumPlusCard { get; set; }
        public int SumPlusETC { get; set; }
        public int SumMinus { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Parameters map in order: sumcash to SumPlusCash, sumcard to SumPlusCard, sumetc to
        /// SumPlusETC, and summinus to SumMinus. With no parameterless constructor, every instance
        /// needs all six values.
        /// </summary>
        public TotalDailySummary(string saledate, int sumcash, int sumcard, int sumetc, int summinus, int index)
        {
            this.SaleDate = saledate;
            this.SumPlusCash = sumcash;
            this.SumPlusCard = sumcard;
            this.SumPlusETC = sumetc;
            this.SumMinus = summinus;
            this.Index = index;
        }
    }
}
