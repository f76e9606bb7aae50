/*
 * Holds one receipt row for a list, with receipt number, POS name, total, cash and card amounts,
 * discount and status codes, all as plain auto-properties.
 */
namespace Veldevel.ViewModel.Sales
{
    public class ReceiptModel
    {
        public int Seq { get; set; }
        public string PosName { get; set; }
        public string ReceiptNo { get; set; }
        public int Price { get; set; }
        public int Cash { get; set; }
        public int Card { get; set; }
        public int Discount { get; set; }
        /// <summary>
        /// Any non-zero Discount, negative included, reads as Y; only 0 reads as N.
        /// </summary>
        public string DiscountText
        {
            get
            {
                if (Discount == 0)
                {
                    return "N";
                }
                else
                {
                    return "Y";
                }
            }
        }
        public string Status { get; set; }
        public int Ordertype { get; set; }
        public int Externaltype { get; set; }

        public ReceiptModel()
        {

        }

    }
}
