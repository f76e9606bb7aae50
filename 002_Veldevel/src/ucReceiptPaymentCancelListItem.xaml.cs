/*
 * Opens a cash-receipt popup for the payment item bound to this row. The popup is hosted in a
 * modal ControlPopup window that closes when the popup reports success or cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Item.Sales
{
    public partial class UCReceiptPaymentCancelListItem : UserControl
    {
        public UCReceiptPaymentCancelListItem()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = DataContext as ReceiptPaymentModel;
            var popup = new UCPay_CashReceiptPopup(item);
            popup.ReceivedPrice = item.PriceText;
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(popup);
            // Both handlers close the host through the Dispatcher so that the close runs on the UI
            // thread even if the popup raises the event from another thread.
            popup.SuccessClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            popup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    cup.Close();
                }));
            };
            // ShowDialog blocks this click handler until one of the two handlers above closes the
            // window.
            cup.ShowDialog();
        }
    }
}
