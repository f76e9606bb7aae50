/*
 * Lets the operator pick one payment row of a receipt and move it to another payment method.
 * Selecting a list item stores it in paymentModel unless its IntStatus is 0, 2 or 3, in which case
 * a warning is shown and paymentModel is cleared. Each pay button asks CheckVanNeed whether the
 * row needs an external cancel. If it does, CallCATHandler records the target type in
 * ChangePaymentType and either opens a cash or card cancel popup (with this control as Tag) or,
 * for "모든페이", sends a cancel through DllHandler and on success calls MakeMinusOrderPayMent. Other
 * rows are reversed on the spot by MakePaymentChangeRow, which writes a negative OrderPayment with
 * Status 2 through App.OrderPage, and then a Make*Data method starts the replacement payment for
 * the same price and raises SuccessClicked.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using Veldevel.Views.UserControls;
using EVTELIN.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using EVTELIN.Common.DllApi;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// Ucorder_ReceiptChangePaymentPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_ReceiptChangePaymentPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Row currently chosen for a change. It is set by the Selected handler only when IntStatus
        /// is not 0, 2 or 3, and is null otherwise; every pay button stops with
        /// ShowFuncionStartError while it is null.
        /// </summary>
        Veldevel.ViewModel.Sales.ReceiptPaymentModel paymentModel = null;
        /// <summary>
        /// Popup hosting the open cash or card cancel dialog; it is created by
        /// CallCashCancelPopupShow or CallCardCancelPopupShow and is closed and reset to null by
        /// CancelCloseEventCall.
        /// </summary>
        private ControlPopup cup;
        /// <summary>
        /// Raised by each Make*Data method once the replacement payment has been handed to the
        /// order page.
        /// </summary>
        public event EventHandler SuccessClicked;
        /// <summary>
        /// Raised only by the cancel button; the change flows never raise it.
        /// </summary>
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings so the scroll arrow controls bound to the two flags below refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _paymentCanScrollDown;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool PaymentCanScrollDown
        {
            get { return _paymentCanScrollDown; }
            set
            {
                _paymentCanScrollDown = value;
                OnPropertyChanged(nameof(PaymentCanScrollDown));
            }
        }

        private bool _paymentcanScrollUp;
        public bool PaymentCanScrollUp
        {
            get { return _paymentcanScrollUp; }
            set
            {
                _paymentcanScrollUp = value;
                OnPropertyChanged(nameof(PaymentCanScrollUp));
            }
        }

        /// <summary>
        /// Recomputes both scroll flags from the list's ScrollViewer on every scroll change.
        /// Example: extent 500 and viewport 200 give ScrollableHeight 300; at offset 0 up is false
        /// and down true; at 150 both are true since 200+150=350 &lt; 500; at 300 the sum equals
        /// 500, so down turns false.
        /// </summary>
        private void OrderPaymentOrdercodeList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Nothing to scroll, so both arrows are turned off.
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    PaymentCanScrollUp = true;
                    // Down stays available until the bottom of the viewport reaches the end of the
                    // extent.
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        PaymentCanScrollDown = true;
                    }
                    else
                    {
                        PaymentCanScrollDown = false;
                    }
                }
                else
                {
                    // At the very top only downward scrolling is possible.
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

        /// <summary>
        /// 선택한 리스트 상태에 대해 제어
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderPaymentOrdercodeList_Selected(object sender, RoutedEventArgs e)
        {
            // The routed Selected event comes from a ListBoxItem whose Content is the bound row.
            // Status 0 and 2 show the cancelled-payment warning, 3 shows the already-cancelled
            // warning, and only other values (for example 1, which Loaded preselects) become the
            // active row.
            Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel = (e.Source as ListBoxItem).Content as Veldevel.ViewModel.Sales.ReceiptPaymentModel;
            if (receiptPaymentModel != null)
            {
                if (receiptPaymentModel.IntStatus == 0)
                {
                    // Clearing paymentModel here means a pay button pressed afterwards shows the
                    // start error instead of acting on a previously selected row.
                    paymentModel = null;
                    ShowCancelSelectError();
                }
                else if (receiptPaymentModel.IntStatus == 2)
                {
                    paymentModel = null;
                    ShowCancelSelectError();
                }
                else if (receiptPaymentModel.IntStatus == 3)
                {
                    paymentModel = null;
                    ShowAlreadyCancelSelectError();
                }
                else
                {
                    paymentModel = receiptPaymentModel;
                }
            }
        }

        private void OrderPaymentOrdercodeList_Unselected(object sender, RoutedEventArgs e)
        {

        }

        private void OrderPaymentOrdercodeList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The list's inner ScrollViewer is found through ViewHelper.GetDescendantByType; if
            // none exists the click does nothing.
            ScrollViewer scrollViewer = Veldevel.Common.ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Moves one offset unit; whether that is one item or one pixel depends on how the
                // ScrollViewer scrolls.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void OrderPaymentOrdercodeList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Veldevel.Common.ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }
        /// <summary>
        /// Retry flag passed to SendPayCancelData; sendPayCancel resets it to "N" before every
        /// call.
        /// </summary>
        public string isRetryCancel = "N";
        public UCOrder_ReceiptChangePaymentPopup()
        {
            InitializeComponent();
            // Preselection waits for Loaded so the list items are available.
            Loaded += UCOrder_ReceiptChangePaymentPopup_Loaded;
        }

        private void UCOrder_ReceiptChangePaymentPopup_Loaded(object sender, RoutedEventArgs e)
        {

            // When nothing is chosen yet, the first row with IntStatus 1 is selected so the
            // Selected handler can store it as paymentModel.
            if (paymentModel == null)
            {
                foreach (Veldevel.ViewModel.Sales.ReceiptPaymentModel item in lbReceiptPaymentList.Items)
                {
                    if (item.IntStatus == 1)
                    {
                        lbReceiptPaymentList.SelectedItem = item;
                        break;
                    }
                }
            }

         }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 현금결제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PayCash_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern in all four pay buttons; the int passed to CallCATHandler is the target
            // type later read by MakePlusData: 0 cash, 1 card, 2 other, 4 TelleZa.
            if (paymentModel == null)
            {
                ShowFuncionStartError();
                return;
            }
            // Rows needing an external cancel get their replacement payment only after the cancel
            // succeeds, through MakeMinusOrderPayMent and MakePlusData; other rows are reversed
            // locally and the new payment starts at once.
            if (CheckVanNeed(paymentModel))
            {
                CallCATHandler(paymentModel, 0);
            }
            else
            {
                // MakePaymentChangeRow must run first so the order page has already loaded the
                // order and holds ChangePaymentFlag and UpdatePaymentSeq when PayCashClick runs.
                MakePaymentChangeRow();
                MakeCashData(paymentModel.Price);
            }
        }

        private void PayCard_Click(object sender, RoutedEventArgs e)
        {
            if (paymentModel == null)
            {
                ShowFuncionStartError();
                return;
            }
            if (CheckVanNeed(paymentModel))
            {
                // Target type 1 is read back by MakePlusData as card.
                CallCATHandler(paymentModel, 1);
            }
            else
            {
                MakePaymentChangeRow();
                MakeCardData(paymentModel.Price);
            }
        }

        private void PayETC_Click(object sender, RoutedEventArgs e)
        {
            if (paymentModel == null)
            {
                ShowFuncionStartError();
                return;
            }
            if (CheckVanNeed(paymentModel))
            {
                // Target type 2 is read back by MakePlusData as other sales.
                CallCATHandler(paymentModel, 2);
            }
            else
            {
                MakePaymentChangeRow();
                MakeETCData(paymentModel.Price);
            }
        }

        private void PayTelleZa_Click(object sender, RoutedEventArgs e)
        {
            if (paymentModel == null)
            {
                ShowFuncionStartError();
                return;
            }
            if (CheckVanNeed(paymentModel))
            {
                // Target type 4 is read back by MakePlusData as TelleZa.
                CallCATHandler(paymentModel, 4);
            }
            else
            {
                MakePaymentChangeRow();
                MakeTelleZaData(paymentModel.Price);
            }
        }

        /// <summary>
        /// Reverses paymentModel without an external cancel by writing a negated copy with Status
        /// 2. Example: a row of 15000 becomes Paymentprice -15000, and with an order total of 30000
        /// PaymentTotalPrice becomes 15000.
        /// </summary>
        public void MakePaymentChangeRow()
        {
            // These three calls prepare the order page: change mode on, the order loaded by its
            // code, and the sequence of the row being replaced.
            App.OrderPage.ChangePaymentFlag = true;

            App.OrderPage.CallGetOrderOrdercode(paymentModel.Ordercode);
            App.OrderPage.UpdatePaymentSeq = paymentModel.Paymentseq;
            
            // Card and confirmation fields start empty and installment at 0; only the type switch
            // below copies any of them from the original row.
            OrderPayment orderPayment = new OrderPayment
            {
                Orderseq = paymentModel.Orderseq,
                Ordercode = paymentModel.Ordercode,
                Paymentprice = paymentModel.Price * -1,
                Paymentstring = paymentModel.Paymentstring,
                Paymentinstallment = 0,
                Paymentconfirmdate = "",
                Paymentconfirmno = "",
                Getprice = 0,
                Confirmuserno = PosMain.Instance()._currentUserInfo.Userno,
                Confirmusername = PosMain.Instance()._currentUserInfo.Name,
                Cardname = "",
                Cardno = "",
                Catid = "",
                Status = 2,
                Payorderseq = paymentModel.Payorderseq,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),

            };
            // "현금" keeps the original card number, confirmation number and sale date, "기타매출" only
            // sets type 5, and "모든페이" sets type 6 with card and confirmation numbers.
            switch (paymentModel.Type)
            {
                case "현금":
                    orderPayment.Paymenttype = 0;
                    orderPayment.Cardno = paymentModel.CardNo;
                    orderPayment.Paymentconfirmno = paymentModel.ConfirmNo;
                    orderPayment.Paymentconfirmdate = paymentModel.Saledate;
                    break;
                case "기타매출":
                    orderPayment.Paymenttype = 5;
                    break;
                case "모든페이":
                    orderPayment.Paymenttype = 6;
                    orderPayment.Cardno = paymentModel.CardNo;
                    orderPayment.Paymentconfirmno = paymentModel.ConfirmNo;
                    break;
            }

            // The original row's status is updated before the negative row is inserted; the total
            // is then recomputed and both printing steps use the new negative row.
            App.OrderPage.CallUpdateStatusOrderPayMentRow(paymentModel.Paymentseq);
            App.OrderPage.CallMakeOrderPayMentRow(orderPayment);
            App.OrderPage.PaymentTotalPrice = App.OrderPage.order.Ordertotalprice + orderPayment.Paymentprice;
            App.OrderPage.SetOrderPrintRowSetting();
            App.OrderPage.CallCustomerPrintFuction(orderPayment);

        }
        /// <summary>
        /// Records the reversal after an external cancel succeeded, then starts the replacement
        /// payment. paymentprice is stored negated; for cash and card the confirmation number and
        /// date from the cancel go into Paymentconfirm*, and the original ones move into
        /// Originconfirm*.
        /// </summary>
        public void MakeMinusOrderPayMent(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel, int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode, string signdata = "")
        {
            App.OrderPage.ChangePaymentFlag = true;

            App.OrderPage.CallGetOrderOrdercode(receiptPaymentModel.Ordercode);
            App.OrderPage.UpdatePaymentSeq = receiptPaymentModel.Paymentseq;
            /// 기존 결제 건 -> -금액처리
            /// 신규 결제 건 -> +금액처리

            try
            {
                string userno = PosMain.Instance()._currentUserInfo.Userno;
                string username = PosMain.Instance()._currentUserInfo.Name;
                // Paymenttype starts as OriginPaymentType, which "신용카드" rows keep; the switch
                // overrides it only for cash and "모든페이".
                OrderPayment orderPayment = new OrderPayment
                {
                    Orderseq = receiptPaymentModel.Orderseq,
                    Ordercode = receiptPaymentModel.Ordercode,
                    Paymenttype = receiptPaymentModel.OriginPaymentType,
                    Paymentstring = receiptPaymentModel.Paymentstring,
                    Paymentprice = paymentprice * -1,
                    Paymentinstallment = paymentinstallment,
                    Paymentconfirmno = receiptPaymentModel.ConfirmNo,
                    Paymentconfirmdate = receiptPaymentModel.Saledate,
                    Getprice = 0,
                    Originconfirmno = "",
                    Originconfirmdate = "",
                    Confirmuserno = userno,
                    Confirmusername = username,
                    Cardname = cardname,
                    Cardno = cardno,
                    Catid = catid,
                    Acquirecode = acquirecode,
                    Status = 2,
                    Payorderseq = "",
                    SignData = signdata,
                    Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                switch (receiptPaymentModel.Type)
                {
                    case "현금":
                        orderPayment.Paymenttype = 0;
                        orderPayment.Paymentconfirmno = paymentconfirmno;
                        orderPayment.Paymentconfirmdate = paymentconfirmdate;
                        orderPayment.Originconfirmno = receiptPaymentModel.ConfirmNo;
                        orderPayment.Originconfirmdate = receiptPaymentModel.Saledate;
                        // Only a cash reversal kicks the cash drawer through the receipt printer
                        // handler at this point.
                        PosMain.Instance().receiptPrintHandler.CallCashDrawerKick(true, true);
                        break;
                    case "신용카드":
                        orderPayment.Paymentconfirmno = paymentconfirmno;
                        orderPayment.Paymentconfirmdate = paymentconfirmdate;
                        orderPayment.Originconfirmno = receiptPaymentModel.ConfirmNo;
                        orderPayment.Originconfirmdate = receiptPaymentModel.Saledate;
                        break;
                    case "모든페이":
                        orderPayment.Paymenttype = 6;
                        orderPayment.Payorderseq = receiptPaymentModel.Payorderseq;
                        orderPayment.Paymentconfirmno = paymentconfirmno;
                        orderPayment.Paymentconfirmdate = paymentconfirmdate;
                        orderPayment.Payorderseq = receiptPaymentModel.Payorderseq;
                        break;
                }

                App.OrderPage.CallUpdateStatusOrderPayMentRow(receiptPaymentModel.Paymentseq);
                App.OrderPage.CallMakeOrderPayMentRow(orderPayment);
                // Example: order total 30000 and a reversed 10000 payment give PaymentTotalPrice
                // 20000.
                App.OrderPage.PaymentTotalPrice = App.OrderPage.order.Ordertotalprice + orderPayment.Paymentprice;
                App.OrderPage.SetOrderPrintRowSetting();
                App.OrderPage.OpenCashDarwer();
                App.OrderPage.CallCustomerPrintFuction(orderPayment);
                // The replacement payment starts only after the reversal has been fully recorded
                // and printed.
                MakePlusData(receiptPaymentModel);
            }
            catch (Exception e)
            {
                // Any exception is only logged; the caller is not told, and steps after the
                // failing one, including MakePlusData, do not run.
                MakeLog.consoleLog(e.ToString());
            }
        }
        /// <summary>
        /// Returns true when the row must be cancelled externally before the change. Only IntStatus
        /// 0 or 1 qualify, and only for "신용카드", for "현금" with a non-empty CardNo, or for "모든페이"
        /// with a non-empty Payorderseq. Example: a cash row with CardNo "" returns false and is
        /// reversed locally.
        /// </summary>
        public bool CheckVanNeed(Veldevel.ViewModel.Sales.ReceiptPaymentModel payment)
        {
            bool isVan = false;

            /// 기과매출인 경우는 무조건 현장처리
            /// 모든페이의 경우는 모든페이 결제건에 대해서는 모든페이 불러옴으로 변경하기 전에 불러옴
            /// 신용카드 현금으로 바꾸는 경우 원결제데이터에 대해서 불러옴으로 변경하기 전에 불러옴
            /// 카드결제 원결제 데이터를 모든페이로 바꾸는 경우는 원결제데이터에 대해서 취소 처리함으로 변경하기 전에 불러옴
            if (payment.Type == "신용카드")
            {
                if (payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    isVan = true;
                }
            }
            else if (payment.Type == "현금" && payment.CardNo != null && payment.CardNo != "")
            {
                if (payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    isVan = true;
                }
            }
            else if (payment.Type == "모든페이" && payment.Payorderseq != null && payment.Payorderseq != "")
            {
                if (payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    isVan = true;
                }
            }
            return isVan;
        }

        /// <summary>
        /// Stores the target type first, because MakePlusData reads ChangePaymentType after the
        /// cancel completes. Dispatch follows the original Type; any other Type does nothing.
        /// </summary>
        public void CallCATHandler(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel, int paymentvalue)
        {
            receiptPaymentModel.ChangePaymentType = paymentvalue;
            switch (receiptPaymentModel.Type)
            {
                case "현금":
                    CallCashCancelPopupShow(receiptPaymentModel);
                    break;
                case "신용카드":
                    CallCardCancelPopupShow(receiptPaymentModel);
                    break;
                case "모든페이":
                    CallTellezaSendPayCancel(receiptPaymentModel);
                    break;

            }

        }

        /// <summary>
        /// Builds the cash cancel popup from paymentModel, prefilled with the negated price, the
        /// original sale date and the confirmation number. Example: price 15000 is shown as
        /// PricetoCostText(-15000).
        /// </summary>
        public void CallCashCancelPopupShow(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel)
        {
            if (paymentModel != null)
            {

                UCPay_CashCancelReceiptPopup ucPopup = new UCPay_CashCancelReceiptPopup(paymentModel);

                this.cup = new ControlPopup(null);

                ucPopup.DataContext = this.DataContext;
                ucPopup.ucCashSale.InputText = Veldevel.Common.CommonUtil.PricetoCostText(paymentModel.Price * -1);

                ucPopup.Originsaledate = paymentModel.Saledate;
                ucPopup.Appprovenum = paymentModel.ConfirmNo;


                // Tag lets the popup reach this control.
                ucPopup.Tag = this;

                this.cup.rootGrid.Children.Add(ucPopup);
                this.cup.DataContext = this;


                // Success and cancel both only close the popup here; ShowDialog below blocks until
                // then.
                ucPopup.SuccessClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                ucPopup.CancelClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };
                this.cup.ShowDialog();

            }

        }

        /// <summary>
        /// Same flow as the cash popup, but the negated price goes into ucTotalGetPrice.
        /// </summary>
        public void CallCardCancelPopupShow(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel)
        {
            if (paymentModel != null)
            {

                UCPay_CardCancelPopup ucPopup = new UCPay_CardCancelPopup(paymentModel);

                this.cup = new ControlPopup(null);

                ucPopup.DataContext = this.DataContext;
                ucPopup.ucTotalGetPrice.InputText = Veldevel.Common.CommonUtil.PricetoCostText(paymentModel.Price * -1);

                ucPopup.Originsaledate = paymentModel.Saledate;
                ucPopup.Appprovenum = paymentModel.ConfirmNo;
                ucPopup.Tag = this;

                this.cup.rootGrid.Children.Add(ucPopup);
                this.cup.DataContext = this;


                ucPopup.SuccessClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };

                ucPopup.CancelClicked += (s, args) =>
                {
                    CancelCloseEventCall();
                };
                if (this.cup != null)
                {
                    this.cup.ShowDialog();
                }

            }
        }


        /// <summary>
        /// Wraps the row in an object array to match sendPayCancel's single object parameter.
        /// </summary>
        public void CallTellezaSendPayCancel(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel)
        {
            sendPayCancel(new object[] { receiptPaymentModel });
        }
        /// <summary>
        /// Sends the cancel with the row's Payorderseq, ConfirmNo, Saledate and PriceText. It goes
        /// on to MakeMinusOrderPayMent only when nRet is 0, strErrorYN is not "Y" and
        /// strErrorPayOrderSeq equals the RCNAME.SUCCESS code; in any other case nothing is
        /// recorded and no message is shown.
        /// </summary>
        private void sendPayCancel(object param)
        {
            object[] paramArray = param as object[];
            int nRet = 0;
            isRetryCancel = "N";

            Veldevel.ViewModel.Sales.ReceiptPaymentModel inputData = paramArray[0] as Veldevel.ViewModel.Sales.ReceiptPaymentModel;
            string payOrderseq = inputData.Payorderseq;
            string CANSEQNO = inputData.ConfirmNo;
            string cancelData = inputData.Saledate;
            string cancelPrice = inputData.PriceText;

            string strErrorYN, strErrorMsg, strErrorID, strHeaderData, strErrorPayOrderSeq, strReceiptData;

            nRet = DllHandler.Instance.SendPayCancelData(payOrderseq, CANSEQNO, cancelData, cancelPrice, isRetryCancel, null, out strErrorYN, out strErrorMsg, out strErrorID, out strHeaderData, out strErrorPayOrderSeq, out strReceiptData);

            if (nRet == 0 && !"Y".Equals(strErrorYN))
            {
                if (global::EVTELIN.Common.RCNAME.SUCCESS.GetCode().Equals(strErrorPayOrderSeq))
                {
                    // The original confirmation number and sale date are passed as the new ones,
                    // and catid and acquirecode are empty.
                    MakeMinusOrderPayMent(inputData, inputData.Price, inputData.CardNo, inputData.CardName, inputData.Installment, inputData.ConfirmNo, inputData.Saledate, inputData.Paymentseq, "", "");
                }
            }
        }

        /// <summary>
        /// 신규 결제 건에 대해서 다시 불러옴
        /// </summary>
        public void MakePlusData(Veldevel.ViewModel.Sales.ReceiptPaymentModel receiptPaymentModel)
        {
            // Maps ChangePaymentType to a starter: 0 cash, 1 and 3 card, 2 and 5 other, 4 and 6
            // TelleZa. Any other value starts nothing and SuccessClicked is not raised.
            switch (receiptPaymentModel.ChangePaymentType)
            {
                case 0:
                    MakeCashData(receiptPaymentModel.Price);
                    break;
                case 1:
                    MakeCardData(receiptPaymentModel.Price);
                    break;
                case 2:
                    MakeETCData(receiptPaymentModel.Price);
                    break;
                case 3:
                    MakeCardData(receiptPaymentModel.Price);
                    break;
                case 4:
                    MakeTelleZaData(receiptPaymentModel.Price);
                    break;
                case 5:
                    MakeETCData(receiptPaymentModel.Price);
                    break;
                case 6:
                    MakeTelleZaData(receiptPaymentModel.Price);
                    break;
            }
        }
        /// <summary>
        /// Despite its name, the price is an int; it is formatted with PricetoCostText before
        /// PayCashClick, and SuccessClicked follows.
        /// </summary>
        public void MakeCashData(int pricestring)
        {
            App.OrderPage.PayCashClick(Veldevel.Common.CommonUtil.PricetoCostText(pricestring));
            SuccessClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Same as MakeCashData, but hands the formatted price to PayCardClick.
        /// </summary>
        public void MakeCardData(int pricestring)
        {
            App.OrderPage.PayCardClick(Veldevel.Common.CommonUtil.PricetoCostText(pricestring));
            SuccessClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Same as MakeCashData, but hands the formatted price to PayOtherClick.
        /// </summary>
        public void MakeETCData(int pricestring)
        {
            App.OrderPage.PayOtherClick(Veldevel.Common.CommonUtil.PricetoCostText(pricestring));
            SuccessClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Same as MakeCashData, but hands the formatted price to PayTelleZaClick.
        /// </summary>
        public void MakeTelleZaData(int pricestring)
        {
            App.OrderPage.PayTelleZaClick(Veldevel.Common.CommonUtil.PricetoCostText(pricestring));
            SuccessClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the cancel popup on the UI thread through Dispatcher.Invoke. The null check and
        /// the reset to null make a second call harmless, and errors are only logged.
        /// </summary>
        public void CancelCloseEventCall()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (this.cup != null)
                    {
                        this.cup.Close();
                        this.cup = null;
                    }
                });
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }


        //Error

        public void ShowAlreadyCancelSelectError()
        {
            // The hosting window becomes the Owner of this modal warning.
            var ownerWindow = Window.GetWindow(this);
            var msgBox = new CommonPopup("경고", "이미 취소된 결제 내역입니다.")
            {
                Owner = ownerWindow
            };
            msgBox.ShowDialog();
        }

        /// <summary>
        /// Shown for rows with IntStatus 0 or 2.
        /// </summary>
        public void ShowCancelSelectError()
        {
            var ownerWindow = Window.GetWindow(this);
            var msgBox = new CommonPopup("경고", "결제 취소된 내역은\n 결제수단 변경이 불가능합니다.")
            {
                Owner = ownerWindow
            };
            msgBox.ShowDialog();
        }
        /// <summary>
        /// Shows a warning about credit card rows, built the same way as the other messages.
        /// </summary>
        public void ShowTempError()
        {
            var ownerWindow = Window.GetWindow(this);
            var msgBox = new CommonPopup("경고", "신용카드 내역은\n 현재 결제수단 변경이 불가능합니다.")
            {
                Owner = ownerWindow
            };
            msgBox.ShowDialog();
        }
        /// <summary>
        /// Shown when a pay button is pressed while paymentModel is null.
        /// </summary>
        public void ShowFuncionStartError()
        {
            var ownerWindow = Window.GetWindow(this);
            var msgBox = new CommonPopup("경고", "결제 취소할 수 없는 데이터입니다.\n 취소 진행이 불가능합니다.")
            {
                Owner = ownerWindow
            };
            msgBox.ShowDialog();
        }

    }
}
