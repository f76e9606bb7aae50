/*
 * Offers a choice of receipt reprints for the receipt being viewed and closes itself after any
 * choice. Each print button calls the shared receiptPrintHandler on PosMain and then raises
 * CancelClicked, the same event the cancel button raises. The host therefore closes the popup the
 * same way, whatever was chosen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCOrder_ReceiptRePrintSelectPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_ReceiptRePrintSelectPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// PayType is exposed for binding through DataContext; nothing in this class reads it.
        /// </summary>
        private bool _paytype;
        public bool PayType
        {
            get { return _paytype; }
            set { _paytype = value; OnPropertyChanged("PayType"); }
        }

        public UCOrder_ReceiptRePrintSelectPopup()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// The order-sheet print is called with true, and unlike the reprint buttons it reads no
        /// receipt search state.
        /// </summary>
        private void ReceiptOrderReceipt_Click(object sender, RoutedEventArgs e)
        {
            //주문서
            PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(true);
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The three reprint buttons differ only in the first code they pass (0, 1 or 2). Each one
        /// also reads ShowProductFlag from App.UCOrder_ReceiptSearch, so that view must exist
        /// before any of them runs.
        /// </summary>
        private void ReceiptCustomerReceipt_Click(object sender, RoutedEventArgs e)
        {
            //고객영수증
            PosMain.Instance().receiptPrintHandler.CallMakeRePrintReceipt(0, App.UCOrder_ReceiptSearch.ShowProductFlag);
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void ReceiptVANReceipt_Click(object sender, RoutedEventArgs e)
        {
            //VAN사본
            PosMain.Instance().receiptPrintHandler.CallMakeRePrintReceipt(1, App.UCOrder_ReceiptSearch.ShowProductFlag);
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
        private void ReceiptKeepReceipt_Click(object sender, RoutedEventArgs e)
        {
            //보관용
            PosMain.Instance().receiptPrintHandler.CallMakeRePrintReceipt(2, App.UCOrder_ReceiptSearch.ShowProductFlag);
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
