/*
 * Shows the payment amount, products and address given to SettingData. It keeps the chosen pickup
 * time in seconds in a public field and raises SaveClicked or CancelClicked so the hosting screen
 * can act on the choice.
 */
namespace Veldevel.Views.Popups
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 외부주문 배달 요청: 주문의 결제금액·상품·주소를 보여 주고 픽업 요청 시간(초)을 골라 요청/취소를 알린다.
    /// </summary>
    public partial class UCOrder_OrderDeliveryRequestPopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        // 선택한 픽업 요청 시간(초): 기본 10분
        public int _selectedTimeInSeconds = 10 * 60;

        public UCOrder_OrderDeliveryRequestPopup()
        {
            InitializeComponent();
        }

        public void SettingData(string payAmount, string products, string address)
        {
            this.txtPayAmount.Text = payAmount;
            this.txtProducts.Text = products;
            this.txtAddress.Text = address;
        }

        private void PickupTime_Click(object sender, RoutedEventArgs e)
        {
            // Each pickup button's Tag holds minutes, so a Tag of 20 stores 1200 seconds. A null
            // Tag converts to 0, and clicks overwrite the value, so the last click wins.
            this._selectedTimeInSeconds = Convert.ToInt32(((FrameworkElement)sender).Tag) * 60;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the null-conditional call does nothing, so the popup stays open.
            this.SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
