/*
 * Code-behind for the card payment screen, with two ways to pay. The forced-register button opens
 * a modal popup hosting UCPay_CardForcedRegisterPopup and passes it the total and the installment
 * count. The register button opens a non-modal CommonRegistPopup, subscribes to its result events,
 * then calls CardApproveCall with the amount, a two-digit installment, the tax and the payment
 * type. Both buttons turn the installment combo index into a month count the same way. paymenttype
 * is set by the radio buttons before either button is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Views.UserControls;
using Veldevel.Views.Popups;





using Newtonsoft.Json;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Card.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Card : UserControl
    {
        /// <summary>
        /// Installment months sent with the payment; both click handlers reset it to 0 before
        /// mapping the combo index, so no value carries over from an earlier click.
        /// </summary>
        int paymentinstallment;
        /// <summary>
        /// 1 when typeA is checked and 2 when typeB is checked; starts at 1, so type 1 is sent if
        /// no radio button ever raises Checked.
        /// </summary>
        int paymenttype = 1;
        /// <summary>
        /// Tax part of the total, recomputed on every register click.
        /// </summary>
        int taxvalue;
        public UCPay_Card()
        {
            InitializeComponent();
        }


        private void btnCardForcedRegister_Click(object sender, RoutedEventArgs e)
        {
            UCPay_CardForcedRegisterPopup popupCardForced = new UCPay_CardForcedRegisterPopup();
            ControlPopup popup = new ControlPopup(null);
            

            // The popup content shares this page's DataContext, so its bindings resolve against
            // the same data as the payment screen.
            popupCardForced.DataContext = this.DataContext;
            popupCardForced.ucReceivedPrice.InputText = ucTotalGetPrice.InputText;

            paymentinstallment = 0;
            // Index 0 is lump sum and sends 0; index n from 1 to 11 sends n + 1, so index 1 is 2
            // months and index 11 is 12. Any other index, such as -1 when nothing is selected,
            // falls to default and leaves 0.
            switch (lcb_installment.cbInput.SelectedIndex)
            {
                case 0://일시불 
                    paymentinstallment = 0;
                    break;
                case 1:
                    paymentinstallment = 2;
                    break;
                case 2:
                    paymentinstallment = 3;
                    break;
                case 3:
                    paymentinstallment = 4;
                    break;
                case 4:
                    paymentinstallment = 5;
                    break;
                case 5:
                    paymentinstallment = 6;
                    break;
                case 6:
                    paymentinstallment = 7;
                    break;
                case 7:
                    paymentinstallment = 8;
                    break;
                case 8:
                    paymentinstallment = 9;
                    break;
                case 9:
                    paymentinstallment = 10;
                    break;
                case 10:
                    paymentinstallment = 11;
                    break;
                case 11:
                    paymentinstallment = 12;
                    break;
                default:
                    break;
            }
            popupCardForced._paymentinstallment = paymentinstallment;
            popup.rootGrid.Children.Add(popupCardForced);

            popup.DataContext = this;//DataContext을 전체 Content화면으로 Popup은 또 다른 컨트롤이라서정해줘야한다.

            popupCardForced.SuccesssClicked += (s, args) => // 결제성공 이벤트가 들어온 경우
            {
                // Invoke runs the close on the UI thread that owns the popup, even if the event is
                // raised from another thread.
                this.Dispatcher.Invoke(() => { popup.Close(); });
            };

            popupCardForced.CancelClicked += (s, args) => // 결제취소 이벤트가 들어온 경우
            {
                this.Dispatcher.Invoke(() => { popup.Close(); });
            };

            // ShowDialog blocks until one of the handlers above closes the popup, so both handlers
            // must be subscribed before this call.
            popup.ShowDialog();
        }

        private void btnCardRegister_Click(object sender, RoutedEventArgs e)
        {
            int isupplyvalue;

            isupplyvalue = CommonUtil.CostTexttoPrice(ucTotalGetPrice.tbInput.Text);
            // Integer division truncates. 11000 gives 1000, and 25000 gives 2272.
            taxvalue = isupplyvalue / 11;

            paymentinstallment = 0;
            // Same mapping as in the forced-register handler: index 0 gives 0 and index n gives n
            // + 1.
            switch (lcb_installment.cbInput.SelectedIndex)
            {
                case 0://일시불 
                    paymentinstallment = 0;
                    break;
                case 1:
                    paymentinstallment = 2;
                    break;
                case 2:
                    paymentinstallment = 3;
                    break;
                case 3:
                    paymentinstallment = 4;
                    break;
                case 4:
                    paymentinstallment = 5;
                    break;
                case 5:
                    paymentinstallment = 6;
                    break;
                case 6:
                    paymentinstallment = 7;
                    break;
                case 7:
                    paymentinstallment = 8;
                    break;
                case 8:
                    paymentinstallment = 9;
                    break;
                case 9:
                    paymentinstallment = 10;
                    break;
                case 10:
                    paymentinstallment = 11;
                    break;
                case 11:
                    paymentinstallment = 12;
                    break;
                default:
                    break;
            }

            CommonRegistPopup popup = new CommonRegistPopup("경고", "카드를 삽입해주세요");
            popup.DataContext = this.DataContext;
            Window parentWindow = Window.GetWindow(this);
            // Owning the popup to the parent window keeps it above that window; the error popups
            // below reuse the same owner.
            popup.Owner = parentWindow;

            popup.FunctionSucessed += (s, args) => // 결제성공 이벤트가 들어온 경우
            {
               
            };

            popup.FunctionConnectFail += (s, args) => // COM PORT 연결실패 이벤트가 들어온 경우
            {
                try
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Closes the pending registration popup before the modal message, so the
                        // message is the only dialog left.
                        popup.Close();

                        CommonPopup commonPopup = new CommonPopup("경고", "COM PORT 연결 실패하였습니다.");
                        commonPopup.Owner = parentWindow;
                        commonPopup.ShowDialog();
                        
                    });
                }
                catch (Exception ex)
                {
                    // Failures inside the handler are logged and not rethrown, so they do not
                    // reach the code that raised the event.
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            popup.FunctionTimeOutCall += (s, args) => // 타임아웃 이벤트가 들어온 경우
            {
                try
                {
                    // This handler shows the cancellation message but does not close the
                    // registration popup.
                    this.Dispatcher.Invoke(() =>
                    {
                        CommonPopup commonPopup = new CommonPopup("경고", "취소되었습니다.");
                        commonPopup.Owner = parentWindow;
                        commonPopup.ShowDialog();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            popup.FunctionCATCountZero += (s, args) => // 사용가능한 CAT 단말기가 없다면
            {
                try
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        popup.Close();

                        CommonPopup commonPopup = new CommonPopup("경고", "사용가능한 CAT 단말기가 없습니다.");
                        commonPopup.Owner = parentWindow;
                        commonPopup.ShowDialog();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            popup.FunctionGotError += (s, args) => // 예상하지못한 오류가 발생하였다면
            {
                try
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        popup.Close();
                        // The message text is whatever args.ToString() returns.
                        CommonPopup commonPopup = new CommonPopup("경고", args.ToString());
                        commonPopup.Owner = parentWindow;
                        commonPopup.ShowDialog();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            // Show does not block. All handlers are subscribed first, so any event raised while
            // CardApproveCall runs reaches them.
            popup.Show();
            // "D2" zero-pads the installment: 0 becomes "00", 3 becomes "03", 12 stays "12".
            popup.CardApproveCall(ucTotalGetPrice.InputText, paymentinstallment.ToString("D2"), taxvalue.ToString(),paymenttype);

        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // If neither button is checked, paymenttype keeps its last value.
            if (typeA.IsChecked == true)
            {
                paymenttype = 1;
                return;
            }

            if (typeB.IsChecked == true)
            {
                paymenttype = 2;
                return;
            }
        }
    }
}
