/*
 * A popup that registers a cash receipt against a payment that has already been made. The
 * person/company radio buttons set NumType. The approval buttons and the keypad's extra key then
 * open a CommonRegistPopup and hand it the amount, the confirmation number and NumType. That
 * popup's events drive the outcome: success raises SuccessClicked, and failure, timeout, no CAT
 * terminal or an error each show a warning. UpdateData writes the approval results into the stored
 * payment row for paymentModel, then refreshes the receipt search screen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Popups
{
    public partial class UCPay_CashReceiptPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The payment the receipt is attached to. UpdateData uses its sequence numbers and order
        /// code to find the row to update.
        /// </summary>
        ReceiptPaymentModel paymentModel;


        public event EventHandler SuccessClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _confirmNo;
        public int ConfirmNo
        {
            get => _confirmNo;
            set
            {
                _confirmNo = value;
                OnPropertyChanged("ConfirmNo");
            }
        }
        private string _receivedprice;
        public string ReceivedPrice
        {
            get => _receivedprice;
            set
            {
                _receivedprice = value;
                OnPropertyChanged("ReceivedPrice");
            }
        }

        int NumType; //0 개인 1 사업자

        /// <summary>
        /// Held in a field rather than a local so the no-terminal handler can close it. Each
        /// approval call replaces it with a new popup.
        /// </summary>
        CommonRegistPopup commonRegistPopup;
        public UCPay_CashReceiptPopup(ReceiptPaymentModel pm)
        {
            InitializeComponent();

            DataContext = this;
            paymentModel = pm;
            Loaded += UCPay_CashReceiptPopup_Loaded;

            // The keypad's extra key runs the same approval as the approval button, and its clear
            // key empties the confirmation number box.
            ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }


        private void UCPay_CashReceiptPopup_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting the person option on load makes NumType 0 unless the user picks
                // company before approving.
                Dispatcher.Invoke(new Action(() =>
                {
                    rbperson.IsChecked = true;
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

            // Focus goes to the confirmation number box so keypad and keyboard input land there.
            lb_confirmno.tbInput.Focus();
        }

        private void btnCustomNumApprovalFunction_Click(object sender, RoutedEventArgs e)
        {
            CallGetNumCashReceiptInterfaceFuction();
        }

        private void btnApprovalFunction_Click(object sender, RoutedEventArgs e)
        {
            CallCashReceiptInterfaceFuction();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void Keypad_ClearButtonClick(object sender)
        {
            lb_confirmno.tbInput.Text = "";
        }

        private void Keypad_ExtraButtonClick(object sender)
        {
            CallCashReceiptInterfaceFuction();
        }

        /// <summary>
        /// Runs without a typed confirmation number: it passes only the amount and NumType to
        /// GetCashNumAndCashApproveCall, so no empty-input check is needed here.
        /// </summary>
        private void CallGetNumCashReceiptInterfaceFuction()
        {
            // Defaults to 0 (person) when neither radio button is checked.
            NumType = 0;
            if (rbperson.IsChecked == true)
            {
                NumType = 0;
            }
            else if (rbcompany.IsChecked == true)
            {
                NumType = 1;
            }


            
            // The new popup gets this control's DataContext and is owned by the same window, so
            // its warnings stay on top of the popup's window.
            commonRegistPopup = new CommonRegistPopup("경고", "현금영수증 등록중..");
            commonRegistPopup.DataContext = DataContext;
            Window parentWindow = Window.GetWindow(this);
            commonRegistPopup.Owner = parentWindow;

            // Only the success event forwards to the host; every other outcome leaves this popup
            // open for a retry.
            commonRegistPopup.FunctionSucessed += (s, args) =>
            {
                SuccessClicked?.Invoke(this, EventArgs.Empty);
            };
            commonRegistPopup.FunctionConnectFail += (s, args) =>
            {
                try
                {
                    // Dispatcher.Invoke builds the warning on this control's UI thread, whichever
                    // thread raises the event. An exception there is logged instead of passed on.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", "COM PORT 연결 실패하였습니다.");
                        popup.Owner = parentWindow;
                        popup.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            commonRegistPopup.FunctionTimeOutCall += (s, args) =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", "취소되었습니다.");
                        popup.Owner = parentWindow;
                        popup.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            // Unlike the other failures, the registration popup is closed here before the warning
            // is shown.
            commonRegistPopup.FunctionCATCountZero += (s, args) =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        commonRegistPopup.Close();
                        CommonPopup popup = new CommonPopup("경고", "사용가능한 CAT 단말기가 없습니다.");
                        popup.Owner = parentWindow;
                        popup.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            // The warning text is args.ToString(), so the message depends on the type that
            // FunctionGotError passes.
            commonRegistPopup.FunctionGotError += (s, args) =>
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", args.ToString());
                        popup.Owner = parentWindow;
                        // This warning is modal, while the other failure warnings use Show and do
                        // not block.
                        popup.ShowDialog();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            // The registration popup is shown before the call starts, so its progress message is
            // visible while the call runs.
            commonRegistPopup.Show();
            commonRegistPopup.GetCashNumAndCashApproveCall(ucCashSale.InputText, "0", NumType, this, false);


        }

        /// <summary>
        /// Same event wiring as the path above, but it needs the typed confirmation number and
        /// stops with a warning when the box is empty.
        /// </summary>
        private void CallCashReceiptInterfaceFuction()
        {
            NumType = 0;
            if (rbperson.IsChecked == true)
            {
                NumType = 0;
            }
            else if (rbcompany.IsChecked == true)
            {
                NumType = 1;
            }

            Window parentWindow = Window.GetWindow(this);
            // Only an exactly empty string is refused here; a box holding just spaces still goes
            // on to approval.
            if (lb_confirmno.InputText == "")
            {
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", "현금영수증\n 확인번호가 입력되지 않았습니다.");
                        popup.Owner = parentWindow;
                        popup.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            }
            else
            {

                commonRegistPopup = new CommonRegistPopup("경고", "현금영수증 등록중..");
                commonRegistPopup.DataContext = DataContext;
                commonRegistPopup.Owner = parentWindow;

                commonRegistPopup.FunctionSucessed += (s, args) =>
                {
                    SuccessClicked?.Invoke(this, EventArgs.Empty);
                };
                commonRegistPopup.FunctionConnectFail += (s, args) =>
                {
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CommonPopup popup = new CommonPopup("경고", "COM PORT 연결 실패하였습니다.");
                            popup.Owner = parentWindow;
                            popup.Show();
                        }));

                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };
                commonRegistPopup.FunctionTimeOutCall += (s, args) =>
                {
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CommonPopup popup = new CommonPopup("경고", "취소되었습니다.");
                            popup.Owner = parentWindow;
                            popup.Show();
                        }));

                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };
                commonRegistPopup.FunctionCATCountZero += (s, args) =>
                {
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            commonRegistPopup.Close();
                            CommonPopup popup = new CommonPopup("경고", "사용가능한\n CAT 단말기가 없습니다.");
                            popup.Owner = parentWindow;
                            popup.Show();
                        }));

                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };
                commonRegistPopup.FunctionGotError += (s, args) =>
                {
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            CommonPopup popup = new CommonPopup("경고", args.ToString());
                            popup.Owner = parentWindow;
                            popup.ShowDialog();
                        }));

                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };
                commonRegistPopup.Show();
                // Passes the typed confirmation number along with the amount, "0" and NumType;
                // this control is passed as well.
                commonRegistPopup.CashApproveCall(ucCashSale.InputText, lb_confirmno.InputText, "0", NumType, this, false);
            }
        }


        /// <summary>
        /// 현금영수증 등록
        /// </summary>
        public void UpdateData(string confirmno , string approvenum, string saledate, string catid, string acquirecode)
        {
            // A failure in the database update or the refresh is only logged. SuccessClicked is
            // then not raised, and the popup stays open.
            try
            {
                //결제내역수정
                SQLite.Instance().DaoOrderPayment.UpdatePayMentCashReceiptAddData(paymentModel.Paymentseq, paymentModel.Orderseq, paymentModel.Ordercode, confirmno, approvenum, saledate, catid, acquirecode);
                // Rebuilds the receipt search screen so it shows the payment with its new cash
                // receipt data.
                App.UCOrder_ReceiptSearch.MakeDefaultUI();
                SuccessClicked?.Invoke(this, EventArgs.Empty);

            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());
            }
        }
    }
}
