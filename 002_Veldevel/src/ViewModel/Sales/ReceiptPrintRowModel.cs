/*
 * Holds one printed line of a receipt (order code, sequence, name, unit cost, quantity, price and
 * status) as auto-properties. CostText and PriceText give the amounts as formatted text, and no
 * setter raises PropertyChanged.
 */
using System.ComponentModel;


namespace Veldevel.ViewModel.Sales
{
    public class ReceiptPrintRowModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string OrderCode { get; set; }
        public int Seq { get; set; }
        public string PrintRowName { get; set; }
        public int Cost { get; set; }
        /// <summary>
        /// Zero is returned as 0 explicitly because the #,# pattern prints nothing for it. Under a
        /// comma-grouping culture, 1500 shows as 1,500.
        /// </summary>
        public string CostText
        {
            get
            {
                if (Cost != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Cost));
                }
                else
                {
                    return "0";
                }
            }
        }
        public int Quantity { get; set; }
        public int Price { get; set; }
        public string PriceText
        {
            get
            {
                if (Price != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Price));
                }
                else
                {
                    return "0";
                }
            }
        }
        public int IntStatus { get; set; }
        public string Status { get; set; }

        public ReceiptPrintRowModel()
        {
        }

    }
}
