/*
 * Holds one line of a kept order: the product, how many, its state and order time, and an
 * OrderCode that ties the line to an order. Each setter stores the value and then raises
 * PropertyChanged with its own property name, so every field can be bound two-way in WPF.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel.Sales
{
    public class KeepOrderDetailModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Private, so only the setters here raise the event. It fires on every set, even when the
        /// new value equals the old one.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _seq;
        public int Seq { get { return _seq; } set { _seq = value; OnPropertyChanged("Seq"); } }
        private string _orderCode;
        public string OrderCode { get { return _orderCode; } set { _orderCode = value; OnPropertyChanged("OrderCode"); } }
        /// <summary>
        /// Kept as a string, unlike Seq, so sorting or comparing it works on text: "10" sorts
        /// before "9".
        /// </summary>
        private string _orderProductSeq;
        public string OrderProductSeq { get { return _orderProductSeq; } set { _orderProductSeq = value; OnPropertyChanged("OrderProductSeq"); } }
        private string _productCode;
        public string ProductCode { get { return _productCode; } set { _productCode = value; OnPropertyChanged("ProductCode"); } }
        private string _productName;
        public string ProductName { get { return _productName; } set { _productName = value; OnPropertyChanged("ProductName"); } }
        private int _productCount;
        public int ProductCount { get { return _productCount; } set { _productCount = value; OnPropertyChanged("ProductCount"); } }
        private int _productState;
        public int ProductState { get { return _productState; } set { _productState = value; OnPropertyChanged("ProductState"); } }
        private string _orderTime;
        public string OrderTime { get { return _orderTime; } set { _orderTime = value; OnPropertyChanged("OrderTime"); } }
        private int _reMark;
        public int ReMark { get { return _reMark; } set { _reMark = value; OnPropertyChanged("ReMark"); } }

        public KeepOrderDetailModel() { }

    }
}
