/*
 * A popup that reprints receipts for the current order. Each reprint button asks the app's order
 * page, if it is an OrderPage, to reprint, then raises CancelClicked so the host closes the popup.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Views.Pages;

namespace Veldevel.Views.Popups
{

    public partial class UCOrder_ReceiptRePrintPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCOrder_ReceiptRePrintPopup()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// The reprint call is skipped when App.OrderPage is not an OrderPage, but CancelClicked is
        /// still raised, so the popup closes either way.
        /// </summary>
        private void ReceiptOrderReceipt_Click(object sender, RoutedEventArgs e)
        {
            //주문영수증 재출력
            if (App.OrderPage is OrderPage orderPage)
                orderPage.CallOrderSheetRePrint();
            //팝업 닫기
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
        private void ReceiptTempReceipt_Click(object sender, RoutedEventArgs e)
        {
            //가주문영수증 재출력
            if (App.OrderPage is OrderPage orderPage)
                orderPage.CallTempOrderReceiptPrint();
            //팝업 닫기
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Closes without printing; the host decides how to remove the popup in response to
        /// CancelClicked.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

    }
}
