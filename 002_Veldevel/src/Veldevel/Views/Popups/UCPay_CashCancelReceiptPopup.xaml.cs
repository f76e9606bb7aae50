/*
 * Cancels a cash-receipt approval through the CAT terminal. The popup first checks the original
 * sale date, the approval number and, unless the customer keys it on the terminal, the
 * confirmation number. It then shows a progress popup (CommonRegistPopup) and starts the cancel
 * call. The cancel result comes back through SaveData, which writes a minus payment on whichever
 * calling screen is stored in the payment model's Root, and then raises SuccessClicked.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Pages.Sales;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 현금영수증 승인 취소 팝업: CAT 단말기로 원승인을 취소하고, 취소 결과를 부른 화면(영수증 반품, 결제수단 변경, 복합결제)에 넘긴다
    /// </summary>
    public partial class UCPay_CashCancelReceiptPopup : UserControl
    {
        public event EventHandler SuccessClicked;
        public event EventHandler CancelClicked;

        // 원승인일자 / 원승인번호
        public string Originsaledate { get; set; } = "";
        public string Appprovenum { get; set; } = "";

        private readonly ReceiptPaymentModel paymentModel;
        /// <summary>
        /// Starts at 0. The first SaveData call sets it to 1, and later calls return without
        /// effect.
        /// </summary>
        private int _saveDataCalled;

        public UCPay_CashCancelReceiptPopup(ReceiptPaymentModel pm)
        {
            InitializeComponent();

            paymentModel = pm;
            lb_confirmno.InputText = pm?.CardNo ?? "";
            // The keypad's extra button takes the same path as the cancel button, so it needs a
            // typed confirmation number.
            ucKeypad.ExtraButtonClick += (s) => CallCashCancelInterfaceFuction(false);
            ucKeypad.ClearButtonClick += (s) => lb_confirmno.tbInput.Text = "";
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        // 고객이 단말기에서 번호 입력
        private void btnCustomNumCancelFunction_Click(object sender, RoutedEventArgs e)
        {
            CallCashCancelInterfaceFuction(true);
        }

        private void btnCancelFunction_Click(object sender, RoutedEventArgs e)
        {
            CallCashCancelInterfaceFuction(false);
        }

        private void CallCashCancelInterfaceFuction(bool customerInput)
        {
            Window parentWindow = Window.GetWindow(this);

            // The checks run in order: sale date, then approval number, then confirmation number.
            // Each failure shows a modal warning and returns before any terminal call.
            if (Originsaledate == "")
            {
                new CommonPopup("경고", "에러! 원승인일자 정보가 없습니다.") { Owner = parentWindow }.ShowDialog();
                return;
            }
            if (Appprovenum == "")
            {
                new CommonPopup("경고", "에러! 승인번호 정보가 없습니다.") { Owner = parentWindow }.ShowDialog();
                return;
            }
            if (!customerInput && lb_confirmno.InputText == "")
            {
                new CommonPopup("경고", "현금영수증\n 확인번호가 입력되지 않았습니다.") { Owner = parentWindow }.ShowDialog();
                return;
            }

            // A null IsChecked counts as not checked, so the type becomes 0.
            int numType = rbcompany.IsChecked == true ? 1 : 0; //0 개인 1 사업자

            CommonRegistPopup cup = new CommonRegistPopup("경고", "현금영수증 취소 중입니다.");
            cup.DataContext = DataContext;
            cup.Owner = parentWindow;

            cup.FunctionConnectFail += (s, args) => ShowMessage(parentWindow, "COM PORT 연결 실패하였습니다.");
            cup.FunctionTimeOutCall += (s, args) => ShowMessage(parentWindow, "현금영수증 취소에 실패하였습니다.");
            // This handler is the only one that closes the progress popup before it warns.
            cup.FunctionCATCountZero += (s, args) =>
            {
                Dispatcher.Invoke(() => cup.Close());
                ShowMessage(parentWindow, "사용가능한 CAT 단말기가 없습니다.");
            };
            cup.FunctionGotError += (s, args) => ShowMessage(parentWindow, args.ToString());

            // The progress popup is opened with Show rather than ShowDialog, so the cancel call
            // below still starts.
            cup.Show();

            // 취소 결과(CommonRegistPopup.MakeNewMinusCashData)가 이 팝업의 SaveData 로 오도록 한다
            paymentModel.Root = Tag;
            // Root must hold this popup's Tag before the call, because SaveData picks its branch
            // by the type of Root.
            paymentModel.Tag = this;
            string price = paymentModel.Price.ToString();
            // With customer input, no typed number is sent and the terminal asks the customer for
            // it. Otherwise the number from lb_confirmno is passed.
            if (customerInput)
                cup.GetCashNumAndCashApproveCancelCall(paymentModel, price, "0", numType, Originsaledate, Appprovenum, Tag, false);
            else
                cup.CashApproveCancelCall(paymentModel, price, lb_confirmno.InputText, "0", numType, Originsaledate, Appprovenum, Tag, false);
        }

        private void ShowMessage(Window owner, string message)
        {
            try
            {
                // The handlers may run off the UI thread, so the popup is created through the
                // Dispatcher. It is shown modeless, and any exception is only logged.
                Dispatcher.Invoke(() => new CommonPopup("경고", message) { Owner = owner }.Show());
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// 현금영수증 취소 승인 결과 반영: 부른 화면에 맞게 - 결제를 만든다
        /// </summary>
        public void SaveData(ReceiptPaymentModel receiptPaymentModel, int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode)
        {
            // If the result arrives twice, only the first call records a payment.
            if (Interlocked.Exchange(ref _saveDataCalled, 1) == 1)
            {
                return;
            }
            try
            {
                // When Root matches none of the three types, no row is made and SuccessClicked
                // still fires.
                Dispatcher.Invoke(() =>
                {
                    if (receiptPaymentModel.Root is UCOrder_ReceiptCancelPopup reModel)
                    {
                        App.UCOrder_ReceiptSearch.MakeMinusOrderPayMentCash(paymentprice, cardno, receiptPaymentModel.Saledate, paymentconfirmno, paymentconfirmdate, receiptPaymentModel.Paymentseq, catid, acquirecode);
                        // The minus cash payment is recorded first; then the row is marked as
                        // cancelled. Paymentseq comes from the constructor's model, not from the
                        // parameter.
                        reModel.MakeCancelRow(paymentModel.Paymentseq);
                    }
                    else if (receiptPaymentModel.Root is UCOrder_ReceiptChangePaymentPopup upPopup)
                    {
                        upPopup.MakeMinusOrderPayMent(receiptPaymentModel, paymentprice, cardno, cardname, paymentinstallment, paymentconfirmno, paymentconfirmdate, paymentModel.Paymentseq, catid, acquirecode);
                    }
                    else if (receiptPaymentModel.Root is UCPay_Complex ucpay_complex)
                    {
                        ucpay_complex.MakeMinusPayMent(receiptPaymentModel, paymentprice, cardno, cardname, paymentinstallment, paymentconfirmno, paymentconfirmdate, paymentModel.Paymentseq, catid, acquirecode);
                    }
                });
                // Raised only when the Invoke above returns without an exception.
                SuccessClicked?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
                // The approval has already succeeded, so the approval number is shown. The flag
                // stays at 1, so a repeated SaveData call is ignored.
                ShowMessage(Dispatcher.Invoke(() => Window.GetWindow(this)), "현금영수증 취소는 승인되었으나 결제 반영에 실패하였습니다.\n승인번호: " + paymentconfirmno + "\n" + ex.Message);
            }
        }
    }
}
