/*
 * Holds the header of a kept order, with its codes, date and amounts, for WPF binding. Each setter
 * raises PropertyChanged with its own name. OrderPriceText and ReceivedPriceText format the
 * integer amounts with group separators for display.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel.Sales
{
    public class KeepOrderModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _seq;
        public int Seq { get { return _seq; } set { _seq = value; OnPropertyChanged("Seq"); } }
        private string _orderSeq;
        public string OrderSeq { get { return _orderSeq; } set { _orderSeq = value; OnPropertyChanged("OrderSeq"); } }
        private string _orderCode;
        public string OrderCode { get { return _orderCode; } set { _orderCode = value; OnPropertyChanged("OrderCode"); } }
        private string _orderDate;
        public string OrderDate { get { return _orderDate; } set { _orderDate = value; OnPropertyChanged("OrderDate"); } }
        private int _orderPrice;
        public int OrderPrice { get { return _orderPrice; } set { _orderPrice = value; OnPropertyChanged("OrderPrice"); } }
        /// <summary>
        /// The "#,#" pattern prints nothing for zero, so zero is returned as "0" directly. 12345
        /// becomes "12,345" with the current culture's separator, and -1500 becomes "-1,500".
        /// </summary>
        public string OrderPriceText
        {
            get
            {
                if (_orderPrice != 0)
                    return string.Format("{0:#,#}", _orderPrice);
                return "0";
            }
        }
        private int _receivedPrice;
        public int ReceivedPrice { get { return _receivedPrice; } set { _receivedPrice = value; OnPropertyChanged("ReceivedPrice"); } }
        /// <summary>
        /// Same rule as OrderPriceText: 0 gives "0" and 1000 gives "1,000".
        /// </summary>
        public string ReceivedPriceText
        {
            get
            {
                if (_receivedPrice != 0)
                    return string.Format("{0:#,#}", _receivedPrice);
                return "0";
            }
        }

        public KeepOrderModel() { }

    }
}
