/*
 * Holds one receipt row of a sales summary: receipt number, total price, and the split across
 * cash, card and other payment kinds, plus status and order-type codes. Each amount has a matching
 * read-only Text property that formats it for display. Nothing raises change notification, so
 * bound views show whatever values exist when they read.
 */
namespace Veldevel.ViewModel.Sales
{
    public class ReceiptSummaryModel
    {
        public int Seq { get; set; }
        /// <summary>
        /// OrderSeq is a string here, while Originorderseq is an int.
        /// </summary>
        public string OrderSeq { get; set; }
        public string RowType { get; set; }
        public string ReceiptNo { get; set; }
        public int Price { get; set; }
        /// <summary>
        /// Every Text property here follows one rule. A value of 0 returns the literal 0, because
        /// the #,# pattern renders zero as empty text. Any other value, negative included, gets
        /// group separators, so -12000 becomes -12,000.
        /// </summary>
        public string PriceText 
        {
            get {
                if(Price != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Price));
                }
                else 
                {
                    return "0";
                }
            }
        }
        public string PaymentType { get; set; }
        public int Cash { get; set; }
        public string CashText 
        {
            get {
                if(Cash != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Cash));
                }
                else 
                {
                    return "0";
                }
            }
        }
        public int Card { get; set; }
        public string CardText 
        {
            get {
                if(Card != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Card));
                }
                else 
                {
                    return "0";
                }
            }
        }
        public int Other { get; set; }
        public string OtherText 
        {
            get {
                if(Other != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Other));
                }
                else 
                {
                    return "0";
                }
            }
        }
        /// <summary>
        /// TelleZa follows the same amount-and-text pattern as the other payment kinds.
        /// </summary>
        public int TelleZa { get; set; }
        public string TelleZaText
        {
            get
            {
                if (TelleZa != 0)
                {
                    return string.Format(string.Format("{0:#,#}", TelleZa));
                }
                else
                {
                    return "0";
                }
            }
        }
        public int ETCOther { get; set; }
        public string ETCOtherText 
        {
            get {
                if(ETCOther != 0)
                {
                    return string.Format(string.Format("{0:#,#}", ETCOther));
                }
                else 
                {
                    return "0";
                }
            }
        }
        public int IntStatus { get; set;}
        public string Status { get; set; }
        public int Ordertype { get; set; }
        public int ExternalType { get; set; }
        public int Originorderseq { get; set; }
        public ReceiptSummaryModel()
        {

        }

    }
}
