/*
 * Button panel for the sales order screen that keeps no order state of its own: each click handler
 * hands its work straight to the shared App.OrderPage, which holds the discount, service, cash
 * drawer, wait-order, reprint and sold-out logic. App.OrderPage must already be assigned before
 * any button is pressed.
 */
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    public partial class UCOrder_PaidFunc : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        private void OnPropertyChanged(string propertyName) // binding자동갱신위해추가
        {
            // The null-conditional call means raising a change with no bound listeners does
            // nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCOrder_PaidFunc()
        {
            InitializeComponent();
            Loaded += UCOrder_PaidFunc_Loaded;
        }

        private void UCOrder_PaidFunc_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnDiscount_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.ShowUCDiscountSelect();
        }

        private void btnService_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the discount and sold-out buttons, this calls an update method on the order
            // page rather than a Show method.
            App.OrderPage.UpdateServiceSaleListRow();
        }

        private void btnCashDrawer_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.OpenCashDarwer();
        }

        private void btnMakePrePaidWaitOrder_Click(object sender, RoutedEventArgs e)
        {
            // Prepaid and postpaid wait orders go through separate order page methods, so each
            // button picks its payment timing.
            App.OrderPage.MakePrePaidWaitOrderDataAll();
        }

        private void btnMakePostPayWaitOrder_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.MakePostPayWaitOrderDataAll();
        }
         
        private void btnOrderReceiptPrint_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.ShowReprintPopup();
        }

        private void btnCallWaitOrderList_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.ShowWaitOrderList();
        }

        private void btnSoldout_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.ShowUCSoldoutSelect();
        }
    }
}
