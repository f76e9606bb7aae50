/*
 * Holds one cash in or out record: sale, date, amounts kept as text, and the user's name and code.
 */
namespace Veldevel.ViewModel.SalesConditions
{
    public class InOutCashModel
    {
        public int Seq { get; set; }
        public int Inoutcashseq { get; set; }
        public int SaleSeq { get; set; }
        public string SaleCode { get; set; }
        public string Date { get; set; }
        public string InCash { get; set; }
        public string OutCash { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// Joins the name and code as Name(Code). A null part becomes empty text, giving (Code) or
        /// Name().
        /// </summary>
        public string UserInfo
        {
            get
            {
                return string.Format(UserName + "(" + UserCode + ")");
            }
        }
        public string InOutInfo { get; set; }

        public InOutCashModel()
        {

        }
    }
}
