/*
 * Code-behind for a list item that, when its button is clicked, opens a modal popup for receiving
 * payment. The popup is built from the item's bound payment model, prefilled with its price text,
 * and the window closes on success or cancel.
 */
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCReceiptPaymentListItem.xaml
    /// </summary>
    public partial class UCReceiptPaymentListItem : UserControl
    {
        public UCReceiptPaymentListItem()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = this.DataContext as ReceiptPaymentModel;
            var uc = new UCPay_CashReceiptPopup(item);
            uc.ReceivedPrice = item.PriceText;
            var cup = new ControlPopup();
            cup.rootGrid.Children.Add(uc);
            // Close is sent through the dispatcher so it runs on the UI thread even if the popup
            // raises the event elsewhere.
            uc.SuccessClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            uc.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            // This blocks until a handler above closes the window.
            cup.ShowDialog();
        }
    }
}
