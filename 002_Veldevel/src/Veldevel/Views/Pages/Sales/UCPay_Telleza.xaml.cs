/*
 * Sends the selected installment count and the total amount to the payment DLL through
 * SendOrderInfo. On success it passes the returned QR string to the OrderPage that is this
 * control's DataContext, which opens the TelleZa window. Any other outcome shows the DLL's result
 * message and code in the main window's error popup.
 */
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// 주문 화면의 모든페이 결제: 금액과 할부를 결제 DLL 에 보내고 주문 화면의 모든페이 창을 띄운다 (승인 결과는 OrderPage.HandlePopup 으로 들어온다)
    /// </summary>
    public partial class UCPay_Telleza : UserControl
    {
        public UCPay_Telleza()
        {
            InitializeComponent();
        }

        private void btnTelleZaApprove_Click(object sender, RoutedEventArgs e)
        {
            var orderPage = DataContext as OrderPage;
            // Without an OrderPage as DataContext, nothing is sent to the DLL.
            if (orderPage == null) return;

            // 0: 일시불, 1~ : 2~12 개월
            int index = lcb_installment.cbInput.SelectedIndex;
            // Index 0 and no selection (index -1) both give 0, meaning lump sum. Index 1 gives 2
            // months and index 11 gives 12, so the combo list skips 1 month.
            int paymentInstallment = index <= 0 ? 0 : index + 1;

            int errorCode = global::EVTELIN.Common.DllApi.DllHandler.Instance.SendOrderInfo(paymentInstallment.ToString(), CommonUtil.ChangeEmptytoZero(ucTotalGetPrice.InputText).ToString(), string.Empty,
                                                                out string orderSeq, out string qrString, out string cause,
                                                                out string resultCode, out string resultMsg);
            // The DLL return value must be 0 and resultCode must also equal the success code;
            // failing either check falls through to the error popup.
            if (errorCode == 0 && global::EVTELIN.Common.Extensions.GetCode(global::EVTELIN.Common.RCNAME.SUCCESS).Equals(resultCode))
            {
                orderPage.TellezaWindowShow(qrString);
                return;
            }

            (Application.Current.MainWindow as PosMain).showErrorPopup(resultMsg, resultCode);
        }
    }
}
