/*
 * Drives a WPF popup that cancels a card payment described by a ReceiptPaymentModel, either
 * through a card terminal or by opening a forced-cancel registration popup. On load it preselects
 * the payment's installment plan; the cancel button checks the original approval date and approval
 * number, converts the selected installment back to months and starts the terminal cancel through
 * a CommonRegistPopup whose result events show messages. Before that call the model's Root is set
 * to this control's Tag, and SaveData uses Root to decide which screen records the negative
 * payment. SaveData acts at most once per instance and raises SuccessClicked so the host can reset
 * receipt data.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Database;
using Veldevel.Views.Pages.Sales;


namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCPay_CardCancelPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_CardCancelPopup : UserControl, INotifyPropertyChanged
    {
        #region [[ Events ]]

        /// <summary>
        /// 확인 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler SuccessClicked;

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler CancelClicked;
        #endregion

        // -------------------------------------------------------------------

        #region [[ Properties Change Logic ]]

        /// <summary>
        /// INotifyPropertyChanged 이벤트 핸들러
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        // -------------------------------------------------------------------

        #region [[ Properties(MVVM) ]]

        ReceiptPaymentModel paymentModel;

        /// <summary>
        /// Guard flag for SaveData: 0 until the first call, then 1; nothing here resets it, so any
        /// later call on the same instance, even after a failed save, returns at once.
        /// </summary>
        int _saveDataCalled;

        ObservableCollection<string> _cardinstallmentItems;
        public ObservableCollection<string> CardInstallmentItems
        {
            get { return _cardinstallmentItems; }
            set { _cardinstallmentItems = value; OnPropertyChanged("CardInstallmentItems"); }
        }

        // -- orginsaledate ------------------------------------------
        string _Originsaledate = "";
        /// <summary>
        /// Original approval date and approval number; both must be non-empty before
        /// btnCardCancel_Click starts a cancel. Their setters raise no PropertyChanged, so bound
        /// views are not told when code changes them.
        /// </summary>
        public string Originsaledate
        {
            get { return _Originsaledate; }
            set { _Originsaledate = value; }
        }
        // -- --------- ------------------------------------------

        // -- appprovenum ------------------------------------------
        string _Appprovenum = "";
        public string Appprovenum
        {
            get { return _Appprovenum; }
            set { _Appprovenum = value; }
        }
        // -- --------- ------------------------------------------

        #endregion


        #region [[ Constructors ]]
        public UCPay_CardCancelPopup(ReceiptPaymentModel pm)
        {
            InitializeComponent();

            DataContext = this;
            paymentModel = pm;
            Loaded += UCPay_CardCancelPopup_Loaded;

        }

        private void UCPay_CardCancelPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // Index 0 is lump-sum and index i otherwise means i+1 months, so the switch maps a
            // stored Installment of 0 to 0 and m (2 to 12) to m-1; a value such as 1 or 13 matches
            // no case and leaves the selection unchanged. Example: Installment 6 selects index 5,
            // "6 개월".
            CardInstallmentItems = new ObservableCollection<string> { "일시불", "2 개월", "3 개월", "4 개월", "5 개월", "6 개월", "7 개월", "8 개월", "9 개월", "10 개월", "11 개월", "12 개월" };

            //lcb_installment에서 CareInstallmentItem 조건을 정하고 하면 데이터 다 사라짐. 그래서 이렇게함.      

            switch (paymentModel.Installment)
            {
                case 0:
                    lcb_installment.SelectedIndex = 0;
                    break;
                case 2:
                    lcb_installment.SelectedIndex = 1;
                    break;
                case 3:
                    lcb_installment.SelectedIndex = 2;
                    break;
                case 4:
                    lcb_installment.SelectedIndex = 3;
                    break;
                case 5:
                    lcb_installment.SelectedIndex = 4;
                    break;
                case 6:
                    lcb_installment.SelectedIndex = 5;
                    break;
                case 7:
                    lcb_installment.SelectedIndex = 6;
                    break;
                case 8:
                    lcb_installment.SelectedIndex = 7;
                    break;
                case 9:
                    lcb_installment.SelectedIndex = 8;
                    break;
                case 10:
                    lcb_installment.SelectedIndex = 9;
                    break;
                case 11:
                    lcb_installment.SelectedIndex = 10;
                    break;
                case 12:
                    lcb_installment.SelectedIndex = 11;
                    break;

            }

        }

        #endregion
        // -------------------------------------------------------------------

        #region EventHandler

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, new EventArgs());
        }

        //가카드취소 버튼 클릭
        private void btnCardCancelForcedRegister_Click(object sender, RoutedEventArgs e)
        {
            // Opens the forced-cancel popup modally inside a ControlPopup, prefilled from this
            // payment.
            UCPay_CardCancelForcedRegisterPopup control = new UCPay_CardCancelForcedRegisterPopup();
            ControlPopup cup = new ControlPopup(null);
            UCPay_CardCancelForcedRegisterPopup ucControl = control;

            // The received amount below is the payment price negated before formatting, e.g. a
            // price of 15000 is passed to PricetoCostText as -15000.
            ucControl.DataContext = this.DataContext;

            //받을 금액
            ucControl.ucReceivedPrice.InputText = Common.CommonUtil.PricetoCostText((paymentModel.Price) * -1);
            ucControl.ucCardNo.InputText = paymentModel.CardNo;
            ucControl.ucConfirmNo.InputText = paymentModel.ConfirmNo;
            ucControl.receiptPaymentModel = paymentModel;
            ucControl.paymentinstallment = paymentModel.Installment;
            
            // The Tag is passed on only when this popup was opened from a
            // UCOrder_ReceiptCancelPopup.
            if (this.Tag is UCOrder_ReceiptCancelPopup)
            {
                ucControl.Tag = this.Tag;
            }

            cup.rootGrid.Children.Add(ucControl);

            cup.DataContext = this;

            // Either outcome closes the host window on the UI thread and then re-raises this
            // control's matching event, so the caller gets one result whichever path the user
            // took.
            ucControl.SuccessClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));
                //영수증 정보 초기화 처리를 위해서 이벤트 리턴
                SuccessClicked?.Invoke(this, new EventArgs());
            };
            ucControl.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));
                //영수증 정보 초기화 처리를 위해서 이벤트 리턴
                CancelClicked?.Invoke(this, new EventArgs());
            };

            cup.ShowDialog();
        }

        /// <summary>
        /// 카드 승인 취소 처리를 위한 로직 
        /// 1. 카드 결제 취소 
        /// 2. 결제 확인 및 얻어낸 정보 적용
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCardCancel_Click(object sender, RoutedEventArgs e)
        {

            // Validation comes before any terminal work; each failure shows a modal warning and
            // returns.
            Window parentWindow = Window.GetWindow(this);

            // 21-08-26 원승인일자 공백시 리턴
            if (Originsaledate == "")
            {
                CommonPopup cp = new CommonPopup("경고", "에러! 원승인일자 정보가 없습니다.");
                cp.Owner = parentWindow;
                cp.ShowDialog();
                return;
            }

            // 21-08-26 승인번호 공백시 리턴
            if (Appprovenum == "")
            {
                CommonPopup cp = new CommonPopup("경고", "에러! 승인번호 정보가 없습니다.");
                cp.Owner = parentWindow;
                cp.ShowDialog();
                return;
            }


            // spos stays 0 and is sent to the terminal call as "0".
            int paymentinstallment = 0;
            int spos = 0;


            // Reverses the load-time mapping: index 0 is lump-sum (0) and index i otherwise means
            // i+1 months, e.g. index 3 gives 4. The index is read from the inner cbInput combo
            // box.
            switch (lcb_installment.cbInput.SelectedIndex)
            {
                case 0:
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
            }


            // The progress popup is shown without blocking, so the cancel call below runs right
            // after it appears; its events report success, a port connection failure, a timeout,
            // no usable CAT terminal, or an error, each as a message box.
            CommonRegistPopup cup = new CommonRegistPopup("경고", "카드 결제 취소 중입니다.\n 카드를 삽입해주세요");
            cup.DataContext = this.DataContext;
            cup.Owner = parentWindow;

            // Each handler goes through Dispatcher.Invoke because WPF windows must be created and
            // shown on the UI thread, and it logs any exception instead of letting it leave the
            // event.
            cup.FunctionSucessed += (s, args) =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup cp = new CommonPopup("확인", "취소 완료되었습니다.");
                        cp.Owner = parentWindow;
                        cp.ShowDialog();
                        return;
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };
            // Show is non-modal here, so this handler returns without waiting for the message to
            // be closed.
            cup.FunctionConnectFail += (s, args) =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup cp = new CommonPopup("경고", "COM PORT 연결 실패하였습니다.");
                        cp.Owner = parentWindow;
                        cp.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            cup.FunctionTimeOutCall += (s, args) =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup cp = new CommonPopup("경고", "카드 결제 취소에 실패하였습니다.");
                        cp.Owner = parentWindow;
                        cp.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }

            };

            cup.FunctionCATCountZero += (s, args) =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        cup.Close(); // 가상카드 취소 팝업으로 인해 닫히지 않는 문제를 해결하기 위하여 이벤트 해들러에서 닫기.
                        CommonPopup cp = new CommonPopup("경고", "사용가능한 CAT 단말기가 없습니다.");
                        cp.Owner = parentWindow;
                        cp.Show();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }


            };
            cup.FunctionGotError += (s, args) =>
            {
                try
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CommonPopup cp = new CommonPopup("경고", args.ToString());
                        cp.Owner = parentWindow;
                        cp.ShowDialog();
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            cup.Show();


            //21-10-29 paymentModel Tag 정보 전달하도록 수정 
            paymentModel.Root = this.Tag;
            // Root carries this control's Tag, which SaveData inspects to choose where to record
            // the cancel, and Tag carries this control; both are set before the call so they
            // travel with the model.
            paymentModel.Tag = this;
            // The installment goes out as two digits, e.g. 4 becomes "04" and lump-sum becomes
            // "00"; the price is the model's Price as is.
            cup.CardApproveCancelCall(paymentModel, paymentModel.Price.ToString(), paymentinstallment.ToString("D2"), spos.ToString(), Originsaledate, Appprovenum, this.Tag);



        }
        /// <summary>
        /// 호출 하는 곳은 크게 3군데
        /// 1. 주문 내역 관리 취소(UC주문-1)
        /// 2. 복합결제 인식 
        /// 3. 반품
        /// 다들 상응하는 금액 처리 
        /// </summary>

        public void SaveData(ReceiptPaymentModel receiptPaymentModel, int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode, string signdata = "")
        {
            // Interlocked.Exchange sets the flag and returns its old value in one atomic step, so
            // even two threads calling at once let only one through.
            if (Interlocked.Exchange(ref _saveDataCalled, 1) == 1)
            {
                return;
            }
            // The routing runs on the UI thread because every target it calls is a WPF control.
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Root picks the recorder; if it is null or none of the three types, nothing
                    // is saved but SuccessClicked is still raised.
                    if (receiptPaymentModel.Root != null)
                    {
                        if (receiptPaymentModel.Root is UCOrder_ReceiptCancelPopup)
                        {
                            // For a receipt-cancel screen the minus entry is built mostly from the
                            // stored model values rather than the arguments; only
                            // paymentconfirmdate, catid and acquirecode come from the call.
                            // OriginPaymentType 1 uses the card method, 2 the IC card method, and
                            // any other value records no minus entry before the cancel row is
                            // made.
                            UCOrder_ReceiptCancelPopup reModel = receiptPaymentModel.Root as UCOrder_ReceiptCancelPopup;

                            //card kocespay , kicccard  , lnetcard
                            if (receiptPaymentModel.OriginPaymentType == 1)
                            {
                                App.UCOrder_ReceiptSearch.MakeMinusOrderPayMentCard(receiptPaymentModel.Price, receiptPaymentModel.CardNo, receiptPaymentModel.CardName, receiptPaymentModel.Installment, receiptPaymentModel.Saledate, receiptPaymentModel.ConfirmNo, paymentconfirmdate, receiptPaymentModel.Paymentseq, catid, acquirecode, "");
                            }
                            else if (receiptPaymentModel.OriginPaymentType == 2)
                            {
                                App.UCOrder_ReceiptSearch.MakeMinusOrderPayMentICCard(receiptPaymentModel.Price, receiptPaymentModel.CardNo, receiptPaymentModel.CardName, receiptPaymentModel.Installment, receiptPaymentModel.Saledate, receiptPaymentModel.ConfirmNo, paymentconfirmdate, receiptPaymentModel.Paymentseq, catid, acquirecode, "");
                            }
                            // The cancel row is keyed by this popup's own paymentModel, not the
                            // receiptPaymentModel argument.
                            reModel.MakeCancelRow(paymentModel.Paymentseq);
                            // These returns leave only the dispatched lambda, so SuccessClicked
                            // below still fires after each branch.
                            return;
                        }
                        // 21-09-01
                        if (receiptPaymentModel.Root is UCOrder_ReceiptChangePaymentPopup)
                        {
                            UCOrder_ReceiptChangePaymentPopup upPopup = receiptPaymentModel.Root as UCOrder_ReceiptChangePaymentPopup;
                            // The change-payment and complex-payment screens receive the call's
                            // own values, with the payment sequence again taken from this popup's
                            // paymentModel.
                            upPopup.MakeMinusOrderPayMent(receiptPaymentModel, paymentprice, cardno, cardname, paymentinstallment, paymentconfirmno, paymentconfirmdate, paymentModel.Paymentseq, catid, acquirecode, signdata);
                            return;
                        }

                        if (receiptPaymentModel.Root is UCPay_Complex)
                        {
                            UCPay_Complex ucpay_complex = receiptPaymentModel.Root as UCPay_Complex;
                            ucpay_complex.MakeMinusPayMent(receiptPaymentModel, paymentprice, cardno, cardname, paymentinstallment, paymentconfirmno, paymentconfirmdate, paymentModel.Paymentseq, catid, acquirecode, signdata);

                            return;
                        }

                    }
                }));
                //영수증 정보 초기화 처리를 위해서 이벤트 리턴
                SuccessClicked?.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                // If the routing throws, SuccessClicked is skipped; the flag stays 1, so the save
                // is never retried on this instance, and the user is told the card cancel went
                // through but its record was not saved.
                MakeLog.consoleLog(ex.ToString());
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CommonPopup cp = new CommonPopup("경고", "카드 취소는 완료되었으나 취소 내역 저장에 실패하였습니다.");
                    cp.Owner = Window.GetWindow(this);
                    cp.ShowDialog();
                }));
            }
        }




        #endregion
    }
}
