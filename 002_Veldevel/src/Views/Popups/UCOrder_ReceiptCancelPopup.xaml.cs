/*
 * Lists an order's payments as rows and cancels them one payment at a time. On Loaded, MakeList
 * turns OrderPaymentsOrdercode into ReceiptPaymentModel rows, and CheckVanNeed gives each row a
 * NeedVanAction of 1, 2 or 3. A row at 2 still awaits cancellation, and the first such row is
 * preselected into paymentModel. The card, cash and forced-register buttons open a sub-popup
 * hosted in the ControlPopup kept in cup, while a "모든페이" row is cancelled directly through
 * DllHandler. MakeCancelRow then marks the row 3 through ChangeList, and once no row is at 2 the
 * full minus data is built and SuccessClicked fires. The close button goes through CheckCanCancel,
 * which either raises CancelClicked or finishes the receipt as a partial return.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel.Sales;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Globalization;
using EVTELIN.Common.DllApi;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCOrder_ReceiptCancelPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_ReceiptCancelPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised at the end of SuccessCloseEventCall, after the confirmation message has been
        /// shown and the host popup closed.
        /// </summary>
        public event EventHandler SuccessClicked;
        /// <summary>
        /// Raised by CancelMinusAddEventCall when the close button finds nothing that has to be
        /// finished as a partial return.
        /// </summary>
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Backing value for the down-arrow state, which is recomputed on every scroll change of
        /// the payment list.
        /// </summary>
        private bool _paymentCanScrollDown;
        public bool PaymentCanScrollDown
        {
            get { return _paymentCanScrollDown; }
            set { _paymentCanScrollDown = value; OnPropertyChanged("PaymentCanScrollDown"); }
        }
        private bool _paymentcanScrollUp;
        public bool PaymentCanScrollUp
        {
            get { return _paymentcanScrollUp; }
            set { _paymentcanScrollUp = value; OnPropertyChanged("PaymentCanScrollUp"); }
        }
        /// <summary>
        /// Starts true and is changed only by ShowBtnChange, according to the type of the selected
        /// payment.
        /// </summary>
        private bool _btnVis = true;
        public bool BtnVis
        {
            get { return _btnVis; }
            set { _btnVis = value; OnPropertyChanged("BtnVis"); }
        }
        public int VanDataCount { get; set; } = 0;

        /// <summary>
        /// Retry flag passed to SendPayCancelData; sendPayCancel resets it to "N" before every
        /// call.
        /// </summary>
        public string isRetryCancel { get; set; } = "N";
        /// <summary>
        /// Raw payment records for the order; they must be assigned before the control loads,
        /// because MakeList reads them only from the Loaded handler.
        /// </summary>
        public List<Veldevel.Database.Model.OrderPayment> OrderPaymentsOrdercode { get; set; }
        /// <summary>
        /// Host window of the sub-popup that is currently open; both close helpers close it and set
        /// it to null, so a repeated close does nothing.
        /// </summary>
        private ControlPopup cup { get; set; }
        private ObservableCollection<ReceiptPaymentModel> _orderPaymentOrdercodeList;
        /// <summary>
        /// Rows bound to the list; ChangeList replaces the whole collection, so the setter's
        /// PropertyChanged is what refreshes the view.
        /// </summary>
        public ObservableCollection<ReceiptPaymentModel> OrderPaymentOrdercodeList
        {
            get { return _orderPaymentOrdercodeList; }
            set { _orderPaymentOrdercodeList = value; OnPropertyChanged("OrderPaymentOrdercodeList"); }
        }

        /// <summary>
        /// Payment that the cancel buttons act on; selection and MakeList only assign rows whose
        /// NeedVanAction is 2, and the Selected handler clears it for any other row.
        /// </summary>
        public ReceiptPaymentModel paymentModel { get; set; }
        public UCOrder_ReceiptCancelPopup()
        {
            InitializeComponent();
            // Deferring MakeList to Loaded lets the caller set OrderPaymentsOrdercode between
            // construction and display.
            Loaded += UCOrder_ReceiptCancelPopup_Loaded;
        }
        private void UCOrder_ReceiptCancelPopup_Loaded(object sender, RoutedEventArgs e)
        {
            MakeList();
        }

        private void OrderPaymentOrdercodeList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            // Zero scrollable height means every row fits in view, so both arrows are turned off.
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    PaymentCanScrollUp = true;
                    // The bottom is reached when viewport plus offset meets the extent, e.g.
                    // viewport 5, offset 3 and extent 8 give 8 >= 8, so the down arrow turns off.
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset >= scrollViewer.ExtentHeight)
                        PaymentCanScrollDown = false;
                    else
                        PaymentCanScrollDown = true;
                }
                else
                {
                    // At offset 0 with more content below, only scrolling down is possible.
                    PaymentCanScrollUp = false;
                    PaymentCanScrollDown = true;
                }
            }
            else
            {
                PaymentCanScrollDown = false;
                PaymentCanScrollUp = false;
            }
        }

        private void OrderPaymentOrdercodeList_Selected(object sender, RoutedEventArgs e)
        {
            // Only rows still awaiting cancellation become the target; choosing any other row
            // clears paymentModel, so the card button then shows its warning and the cash button
            // does nothing.
            var listTtmeContent = (e.Source as ListBoxItem).Content as ReceiptPaymentModel;

            if(listTtmeContent != null)
            {
                if (listTtmeContent.NeedVanAction == 2)
                {
                    paymentModel = listTtmeContent;
                    ShowBtnChange();
                }
                else
                    paymentModel = null;
            }
        }
        private void OrderPaymentOrdercodeList_Unselected(object sender, RoutedEventArgs e) { }

        private void OrderPaymentOrdercodeList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ListBox does not expose its ScrollViewer, so it is found in the visual tree;
            // each press moves the vertical offset by one unit.
            var listscroll = (ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer))) as ScrollViewer;
            if (listscroll != null) listscroll.ScrollToVerticalOffset(listscroll.VerticalOffset - 1);
        }

        private void OrderPaymentOrdercodeList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var listscroll = (ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer))) as ScrollViewer;
            if (listscroll != null) listscroll.ScrollToVerticalOffset(listscroll.VerticalOffset + 1);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing is routed through CheckCanCancel, so work already done on some rows can be
            // kept as a partial return.
            CheckCanCancel();
        }

        private void btnCardCancelForcedRegister_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected payment the forced-register popup is not opened.
            if (paymentModel == null) return;
            UCPay_CardCancelForcedRegisterPopup cardCancelForcedRegisterPopup = new UCPay_CardCancelForcedRegisterPopup();
            cup = new ControlPopup(null);

            cardCancelForcedRegisterPopup.DataContext = DataContext;
            // The stored price is negated for display, e.g. a Price of 15000 is filled in as the
            // cost text of -15000.
            cardCancelForcedRegisterPopup.ucReceivedPrice.InputText = CommonUtil.PricetoCostText(paymentModel.Price * -1);
            cardCancelForcedRegisterPopup.ucCardNo.InputText = paymentModel.CardNo;
            cardCancelForcedRegisterPopup.ucConfirmNo.InputText = paymentModel.ConfirmNo;
            cardCancelForcedRegisterPopup.receiptPaymentModel = paymentModel;
            cardCancelForcedRegisterPopup.paymentinstallment = paymentModel.Installment;
            // Tag and the shared DataContext give the sub-popup a route back to this control.
            cardCancelForcedRegisterPopup.Tag = this;

            cup.rootGrid.Children.Add(cardCancelForcedRegisterPopup);
            cup.DataContext = this;

            // Both the success and the cancel outcome only close the host through
            // CancelCloseEventCall; neither one changes the list here.
            cardCancelForcedRegisterPopup.SuccessClicked += (s, args) =>
            {
                CancelCloseEventCall();
            };

            cardCancelForcedRegisterPopup.CancelClicked += (s, args) =>
            {
                CancelCloseEventCall();
            };

            // ShowDialog blocks until the host is closed, so the handler returns only after the
            // sub-popup has finished.
            cup.ShowDialog();
        }

        private void btnCardCancel_Click(object sender, RoutedEventArgs e)
        {
            if (paymentModel != null)
            {
                // "모든페이" rows skip the popup entirely and cancel at once through
                // HandleTellezaMinus.
                if (paymentModel.Type == @"모든페이")
                {
                    HandleTellezaMinus(paymentModel);
                    return;
                }

                // The card-cancel popup receives the payment both through its constructor and
                // through the original sale date and approval number set below.
                UCPay_CardCancelPopup cardCancelPopup = new UCPay_CardCancelPopup(this.paymentModel);
                cup = new ControlPopup(null);

                cardCancelPopup.DataContext = DataContext;
                cardCancelPopup.ucTotalGetPrice.InputText = CommonUtil.PricetoCostText(paymentModel.Price * -1);
                cardCancelPopup.Originsaledate = paymentModel.Saledate;
                cardCancelPopup.Appprovenum = paymentModel.ConfirmNo;
                cardCancelPopup.Tag = this;

                cup.rootGrid.Children.Add(cardCancelPopup);
                cup.DataContext = this;

                cardCancelPopup.SuccessClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                cardCancelPopup.CancelClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                if (cup != null)
                {
                    cup.ShowDialog();
                }
            }
            else
            {
                // With no valid selection the user is warned, unlike the cash button, which simply
                // returns.
                Window myWindow = Window.GetWindow(this);
                var res = new CommonPopup(@"영수증 반품 경고", "올바른 데이터가 아닙니다.\n 취소가 필요한 결제를\n 선택해주세요."){Owner = myWindow};
                res.ShowDialog();
            }
        }

        private void btnCashCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cash cancel mirrors the card path, but without a selection it does nothing.
            if (paymentModel != null)
            {
                UCPay_CashCancelReceiptPopup cashCancelPopup = new UCPay_CashCancelReceiptPopup(this.paymentModel);
                cup = new ControlPopup(null);

                cashCancelPopup.DataContext = DataContext;
                cashCancelPopup.ucCashSale.InputText = CommonUtil.PricetoCostText(paymentModel.Price * -1);
                cashCancelPopup.Originsaledate = paymentModel.Saledate;
                cashCancelPopup.Appprovenum = paymentModel.ConfirmNo;
                cashCancelPopup.Tag = this;

                cup.rootGrid.Children.Add(cashCancelPopup);
                cup.DataContext = this;

                cashCancelPopup.SuccessClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                cashCancelPopup.CancelClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                cup.ShowDialog();
            }

        }

        public void MakeList()
        {
            // Display sequence numbers start at 1 and follow the source order.
            int reciptSeqNum = 1;
            
            // A null source leaves the current list and selection as they are.
            if (OrderPaymentsOrdercode != null)
            {
                // A fresh collection is built on every call, so calling it again drops any
                // progress kept in the old rows.
                OrderPaymentOrdercodeList = new ObservableCollection<ReceiptPaymentModel>();

                foreach(var payDataOrigin in OrderPaymentsOrdercode)
                {
                    // 화면에 뿌리기 좋게 데이터를 만든다.
                    ReceiptPaymentModel inputData = new ReceiptPaymentModel()
                    {
                        Paymentseq = payDataOrigin.Paymentseq,
                        Orderseq = payDataOrigin.Orderseq,
                        Ordercode = payDataOrigin.Ordercode,
                        Seq = reciptSeqNum++,
                        CardNo = payDataOrigin.Cardno,
                        CardName = payDataOrigin.Cardname,
                        Price = payDataOrigin.Paymentprice,
                        Installment = payDataOrigin.Paymentinstallment,
                        ConfirmNo = payDataOrigin.Paymentconfirmno,
                        Saledate = payDataOrigin.Paymentconfirmdate,
                        OriginConfirmNo = payDataOrigin.Originconfirmno,
                        OriginSaledate = payDataOrigin.Originconfirmdate,
                        IntStatus = payDataOrigin.Status,
                        OriginPaymentType = payDataOrigin.Paymenttype,
                        ChangePaymentType = 9,
                        OrderStatus = 0,
                        Payorderseq = payDataOrigin.Payorderseq,
                        AddDate = payDataOrigin.Add_date
                    };

                    // Paymenttype 0 maps to "현금", 1 through 4 map to "신용카드", 6 maps to "모든페이", and
                    // 5 or any unlisted value maps to "기타매출"; CheckVanNeed, ShowBtnChange and
                    // btnCardCancel compare against these exact strings.
                    switch (payDataOrigin.Paymenttype)
                    {
                        case 0:
                            inputData.Type = "현금";
                            break;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            inputData.Type = "신용카드";
                            break;
                        case 5:
                            inputData.Type = "기타매출";
                            break;
                        case 6:
                            inputData.Type = "모든페이";
                            break;
                        default:
                            inputData.Type = "기타매출";
                            break;
                    }

                    // The label is for display only; the raw status is kept in IntStatus, and that
                    // is what CheckVanNeed and ShowBtnChange test.
                    switch (payDataOrigin.Status)
                    {
                        case 0:
                            inputData.Status = "반품";
                            break;
                        case 1:
                            inputData.Status = "정상";
                            break;
                        case 2:
                            inputData.Status = "결제취소";
                            break;
                        case 3:
                            inputData.Status = "취소된결제";
                            break;
                        default:
                            inputData.Status = "정상";
                            break;
                    }

                    inputData.SetVisFlag();
                    // For example, Paymenttype 2 with Status 1 becomes "신용카드" and receives
                    // NeedVanAction 2.
                    inputData = CheckVanNeed(inputData);

                    OrderPaymentOrdercodeList.Add(inputData);

                    // 버튼 상태를 리스트가 만들어질 때 한번만 체크한다.
                    if (inputData.NeedVanAction == 2 && OrderPaymentOrdercodeList.Count > 0 && paymentModel == null)
                    {
                        paymentModel = inputData;
                        ShowBtnChange();
                    }
                }
            }
        }

        public void ChangeList(int paymentseq)
        {

            // Every row is copied into a new model inside a new collection, so the bound list is
            // fully replaced; the only value that changes is NeedVanAction on the matching row.
            var orignList = OrderPaymentOrdercodeList.ToList();

            var rebuildList = new ObservableCollection<ReceiptPaymentModel>();
            // 화면에 뿌리기 좋게 데이터를 만든다.
            foreach (var rebuild in orignList)
            {
                ReceiptPaymentModel inputData = new ReceiptPaymentModel()
                {
                    Paymentseq = rebuild.Paymentseq,
                    Orderseq = rebuild.Orderseq,
                    Ordercode = rebuild.Ordercode,
                    Seq = rebuild.Seq,
                    Type = rebuild.Type,
                    CardName = rebuild.CardName,
                    CardNo = rebuild.CardNo,
                    Price = rebuild.Price,
                    Installment = rebuild.Installment,
                    ConfirmNo = rebuild.ConfirmNo,
                    Saledate = rebuild.Saledate,
                    OriginConfirmNo = rebuild.OriginConfirmNo,
                    OriginSaledate = rebuild.OriginSaledate,
                    OrderStatus = rebuild.OrderStatus,
                    VisFlag = rebuild.VisFlag,
                    OriginPaymentType = rebuild.OriginPaymentType,
                    ChangePaymentType = rebuild.ChangePaymentType,
                    NeedVanAction = rebuild.NeedVanAction,
                    Payorderseq = rebuild.Payorderseq,
                    AddDate = rebuild.AddDate
                };

                // For example, a paymentseq of 7 marks the row with Paymentseq 7 as done (3),
                // while a value that matches no row leaves the copy unchanged.
                if (inputData.Paymentseq == paymentseq)
                    inputData.NeedVanAction = 3;
 
                rebuildList.Add(inputData);
            }
            OrderPaymentOrdercodeList = rebuildList;
        }

        /// <summary>
        /// Classifies a row as 1 (no cancel action for this type), 2 (still to be cancelled) or 3
        /// (returned, cancelled or already handled).
        /// </summary>
        public ReceiptPaymentModel CheckVanNeed(ReceiptPaymentModel payment)
        {
            // Rows that are already classified keep their value, so only fresh rows at 0 are
            // examined.
            if (payment.NeedVanAction >= 1) return payment;

            // Statuses 0, 2 and 3 are treated as finished whatever the payment type.
            if (payment.IntStatus == 0 || payment.IntStatus == 2 || payment.IntStatus == 3)
            {
                payment.NeedVanAction = 3;
                return payment;
            }
            else if (payment.Type == @"신용카드")
            {
                // A "신용카드" row with status 1 must be cancelled; any other status, such as 4, stays
                // at 0.
                if (payment.IntStatus == 1)
                {
                    payment.NeedVanAction = 2;
                }
            }
            else if (payment.Type == @"현금" && payment.CardNo != null && payment.CardNo != "")
            {
                // A "현금" row counts only when it carries a card number, and it then needs
                // cancelling when its status is 1.
                if (payment.IntStatus == 1)
                {
                    payment.NeedVanAction = 2;
                }
            }
            else if (payment.Type == @"모든페이")
            {
                if (payment.IntStatus == 1) { payment.NeedVanAction = 2; }
            }
            else
            {
                // Every remaining row, including "기타매출" and "현금" without a card number, is marked
                // 1 and never blocks completion.
                payment.NeedVanAction = 1;
                return payment;
            }
            return payment;
        }


        /// <summary>
        /// Returns true when no row is still at 2; an empty list counts as finished.
        /// </summary>
        public bool CheckCancelFinish()
        {
            foreach (var payment in OrderPaymentOrdercodeList)
            {
                if (payment.NeedVanAction == 2)
                {
                    return false;
                }
            }

            return true;
        }

        public void CheckCanCancel()
        {
            bool allPassTrue = true;
            // First case: nothing is left to cancel, so the popup closes through CancelClicked.
            if (CheckCancelFinish())
            {
                CancelMinusAddEventCall();
                return;
            }

            // Second case: if no row is at 3, nothing has been processed yet, so it closes the
            // same way.
            foreach (var payment in OrderPaymentOrdercodeList)
            {
                if (payment.NeedVanAction == 3)
                {
                    allPassTrue = false;
                    break;
                }
            }

            if (allPassTrue)
            {
                CancelMinusAddEventCall();
                return;
            }

            // Third case: without stored minus payment items there is no partial result to keep.
            if (App.UCOrder_ReceiptSearch.OrderMinusPaymentitems == null)
            {
                CancelMinusAddEventCall();
                return;
            }

            Window myWindow = Window.GetWindow(this);
            CommonPopup com = new CommonPopup("영수증 반품 경고", "작업 이력이 있습니다.\n 부분반품 상태로 끝내겠습니까?", MessageBoxButton.YesNo);
            com.Owner = myWindow;
            com.ShowDialog();
            // Only a Yes or OK answer records the partial return; any other answer leaves the
            // popup open.
            if (com.Result == MessageBoxResult.OK || com.Result == MessageBoxResult.Yes)
            {
                App.UCOrder_ReceiptSearch.MakePartMinusData();
                SuccessCloseEventCall();
            }
        }

        /// <summary>
        /// BtnVis is true for a "신용카드" row that is not status 3 and for "모든페이", false for a "현금"
        /// row with a card number that is not status 3, and unchanged in every other case.
        /// </summary>
        public void ShowBtnChange()
        {
            if (paymentModel.Type == @"신용카드" && paymentModel.IntStatus != 3)
                BtnVis = true;
            else if (paymentModel.Type == @"현금" && paymentModel.CardNo != null && paymentModel.IntStatus != 3)
                BtnVis = false;
            else if (paymentModel.Type == @"모든페이")
                BtnVis = true;
        }

        //밴 취소를 한번이라도 성공했을 경우 진행한다.
        public bool MakeCancelRow(int printseqrow)
        {
            // Returns true only when this cancel was the last one pending; an exception is logged
            // and the method returns false.
            try
            { 
                ChangeList(printseqrow);                // 현재 한꺼번에 처리했을 때 여러줄 다 지우지 못하기 때문에 성공할 때마다 화면에 뿌리는 것을 추가
                if (this.CheckCancelFinish())
                {
                    // Builds the full minus data before the success message and close.
                    App.UCOrder_ReceiptSearch.MakeMinusAll();
                    SuccessCloseEventCall();
                    return true;
                } 
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return false;
        }

        public void CancelMinusAddEventCall()
        {
            // Raises CancelClicked with this control as the sender.
            CancelClicked.Invoke(this, System.EventArgs.Empty);
        }

        public void CancelCloseEventCall()
        {
            try
            {
                // The close runs through the dispatcher, so it also works when called off the UI
                // thread.
                Dispatcher.Invoke(() =>
                {
                    if (cup != null)
                    {
                        cup.Close();
                        cup = null;
                    }
                });
            }
            catch(Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        public void SuccessCloseEventCall()
        {
            try
            {
                Window myWindow = Window.GetWindow(this);
                // The confirmation is modal, so the host popup closes and SuccessClicked fires
                // only after the user dismisses it.
                CommonPopup com = new CommonPopup(@"확인", Message.MESSAGE_ORDER_CANCELED) { Owner = myWindow };
                com.ShowDialog();

                Dispatcher.Invoke(() =>
                {
                    if (cup != null)
                    {
                        cup.Close();
                        cup = null;
                    }
                });

                SuccessClicked?.Invoke(this, System.EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }
        /// <summary>
        /// Wraps the direct cancel so that any exception is logged rather than thrown back to the
        /// button handler.
        /// </summary>
        public void HandleTellezaMinus(ReceiptPaymentModel receiptPaymentModel)
        {
            try
            {
                CallTellezaSendPayCancel(receiptPaymentModel);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }
        public void CallTellezaSendPayCancel(ReceiptPaymentModel receiptPaymentModel)
        {
            // The row is packed into an object array, and sendPayCancel unpacks it at index 0.
            sendPayCancel(new object[] { receiptPaymentModel });
        }
        private void sendPayCancel(object param)
        {
             
            string resultMsg;
            string resultCode;
            object[] getParams = param as object[];
            ReceiptPaymentModel receiptPaymentModel = getParams[0] as ReceiptPaymentModel;
            
            isRetryCancel = @"N";
             
            var orderSeq = receiptPaymentModel.Payorderseq;
            var approveNo = receiptPaymentModel.ConfirmNo;
            var saleDate = receiptPaymentModel.Saledate;
            var amount = receiptPaymentModel.PriceText;

            // The DLL call is synchronous; a non-zero errorCode goes straight to the error popup
            // below.
            int errorCode = DllHandler.Instance.SendPayCancelData(orderSeq, approveNo, saleDate, amount, isRetryCancel, null, out string result, out string branchCode, out string storeCode, out string getPoint, out resultCode, out resultMsg);


            if (errorCode == 0)
            { 
                #region 결제 취소 처리
                // Cancellation goes ahead only when result is not "Y" and resultCode equals the
                // success code; otherwise the method ends with no message.
                if (!"Y".Equals(result) && global::EVTELIN.Common.Extensions.GetCode(global::EVTELIN.Common.RCNAME.SUCCESS).Equals(resultCode))
                {
                    // 모든페이로 결제한 건인 경우
                    Order inputData = SQLite.Instance().DaoOrder.GetOrderData(receiptPaymentModel.Ordercode);
                    // When the order has OrderType 1 and ExternalType 1, the minus order is
                    // rebuilt from the server's order information instead of from this row.
                    if (inputData.OrderType == 1 && inputData.ExternalType == 1)
                    {
                        App.UCOrder_ReceiptSearch.DeleteMinusDataAll();
                        try
                        {
                            ServerAPIHandler.ServerSendCallAsync<ServerAPI.ServerAPIClass.OrderInfo_Res>(
                                ServerAPIHandler.SERVERAPIName.API_REQ_ORDERINFO,       // 모든페이 결제 취소건의 경우 인포API를 통해 주문 내용을 가져옴
                                new ServerAPI.ServerAPIClass.OrderInfo_Req()
                                {
                                    fixedCode = global::EVTELIN.Common.Utility.Util.PosInfo.FixedCode,
                                    orderSeq = receiptPaymentModel.Payorderseq        //모든페이가 결제하고 있던 주문 ID
                                },
                                (response) => {

                                    // The server response is filled in with this row's approval
                                    // date, card name and installment before it is passed to
                                    // PosMain.
                                    response.menuOrder.ApprovalDate = receiptPaymentModel.Saledate;
                                    response.menuOrder.ApprovalName = receiptPaymentModel.CardName;
                                    response.menuOrder.Installment = receiptPaymentModel.Installment.ToString();

                                    PosMain.Instance().SetMinusOrderData(response);
                                    SuccessCloseEventCall();
                                },
                                null,
                                true,
                                true
                                );
                        }
                        catch(Exception ex)
                        {
                            // If starting the request throws, the row is still marked as cancelled
                            // locally.
                            MakeCancelRow(receiptPaymentModel.Paymentseq);
                            global::EVTELIN.Common.Utility.Util.consoleLog(ex);
                        }
                    }
                    else
                    {
                        // For any other order, a minus payment is built from the row's own values,
                        // and the row is then marked done, which may complete the receipt.
                        App.UCOrder_ReceiptSearch.MakeMinusOrderPayMentMondpay(receiptPaymentModel.Price, receiptPaymentModel.CardName,
                                                                                receiptPaymentModel.CardNo, receiptPaymentModel.Installment,
                                                                                receiptPaymentModel.ConfirmNo, receiptPaymentModel.Saledate,
                                                                                receiptPaymentModel.Payorderseq, receiptPaymentModel.Paymentseq);
                        MakeCancelRow(receiptPaymentModel.Paymentseq);
                    }
                }
                #endregion

            }
            else
            {
                try
                {
                    // The error popup is shown on the UI thread through the application
                    // dispatcher.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        (Action)delegate ()
                        {
                            (Application.Current.MainWindow as PosMain)
                            .showErrorPopup(resultMsg, resultCode);
                        });
                }
                catch (Exception ex)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(ex);
                }
            }
        }

    }
}
