/*
 * Shows the payments already taken on the current order, sends new cash, card or other payments to
 * App.OrderPage, and cancels a selected payment. ChangeUI rebuilds the bound list from
 * App.OrderPage.OrderPaymentitems and recomputes the paid and remaining amounts, so it must run
 * after any change to those items. A cancel starts in btnPaymentCancel_Click, which checks the
 * row's status and uses CheckVanNeed to choose a route. Rows that need a terminal go through a
 * cash or card cancel popup, or through the DLL call in sendPayCancel, and end in
 * MakeMinusPayMent; the rest go straight to MakeMinusPaymentItem. Both record routines set the
 * original item's status to 3, append a negative item with status 2, shift the order totals and
 * redraw.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using Newtonsoft.Json;
using EVTELIN.Common;
using EVTELIN.Common.DllApi;
using EVTELIN.Common.CAT;
using EVTELIN.Common.Utility;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Complex.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Complex : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound amount texts; the XAML inputs (ucTotalGetPrice,
        /// ucPaidPrice, ucRemainPrice, ucTargetPrice) are the values the code actually reads and
        /// writes.
        /// </summary>
        public string _totalGetPrice;
        public string _paidPrice;
        public string _remainPrice;
        public string _targetPrice;
        /// <summary>
        /// Scroll-arrow flags, kept current by OrderPaymentOrdercodeList_ScrollChanged.
        /// </summary>
        private bool _paymentCanScrollDown;
        private bool _paymentcanScrollUp;
        /// <summary>
        /// Row last selected in the payment list. Cancel works on it, and the cancel popups read
        /// it. MakeDefaultUI clears it, and so does a rejected cancel.
        /// </summary>
        private ReceiptPaymentModel paymentModel;
        /// <summary>
        /// Host window of the cancel popup now open, or null when none is open;
        /// CancelCloseEventCall closes it and resets it to null.
        /// </summary>
        private ControlPopup cup = null;

        /// <summary>
        /// Running counter for the display sequence numbers, reset to 1 on each rebuild.
        /// </summary>
        private int count;
        private ObservableCollection<ReceiptPaymentModel> _orderpaymentordercodelist;

        public event PropertyChangedEventHandler PropertyChanged;

        public string TotalGetPrice
        {
            get
            {
                return this._totalGetPrice;
            }
            set
            {
                this._totalGetPrice = value;
                this.OnPropertyChanged("TotalGetPrice");
            }
        }
        public string PaidPrice
        {
            get
            {
                return this._paidPrice;
            }
            set
            {
                this._paidPrice = value;
                this.OnPropertyChanged("PaidPrice");
            }
        }
        public string RemainPrice
        {
            get
            {
                return this._remainPrice;
            }
            set
            {
                this._remainPrice = value;
                this.OnPropertyChanged("RemainPrice");
            }
        }

        public string TargetPrice
        {
            get
            {
                return this._targetPrice;
            }
            set
            {
                this._targetPrice = value;
                this.OnPropertyChanged("TargetPrice");
            }
        }

        public bool PaymentCanScrollDown
        {
            get
            {
                return this._paymentCanScrollDown;
            }
            set
            {
                this._paymentCanScrollDown = value;
                this.OnPropertyChanged("PaymentCanScrollDown");
            }
        }

        public bool PaymentCanScrollUp
        {
            get
            {
                return this._paymentcanScrollUp;
            }
            set
            {
                this._paymentcanScrollUp = value;
                this.OnPropertyChanged("PaymentCanScrollUp");
            }
        }

        /// <summary>
        /// Display rows built by MakeOrderPaymentOrdercodeList, one per entry of
        /// App.OrderPage.OrderPaymentitems and in the same order; the cancel routines depend on
        /// that order.
        /// </summary>
        public ObservableCollection<ReceiptPaymentModel> OrderPaymentOrdercodeList
        {
            get { return this._orderpaymentordercodelist; }
            set
            {
                this._orderpaymentordercodelist = value;
                this.OnPropertyChanged("OrderPaymentOrdercodeList");
            }
        }


        /// <summary>
        /// Keeps the selected row's model for the cancel button. Unselected does nothing, so the
        /// choice stays until MakeDefaultUI or a rejected cancel clears it.
        /// </summary>
        private void OrderPaymentOrdercodeList_Selected(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = e.Source as ListBoxItem;
            if (lbi.Content is ReceiptPaymentModel)
            {
                paymentModel = lbi.Content as ReceiptPaymentModel;
            }
        }

        private void OrderPaymentOrdercodeList_Unselected(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Finds the ScrollViewer inside the list box and moves its vertical offset back by one
        /// unit; nothing happens if no ScrollViewer is found.
        /// </summary>
        private void OrderPaymentOrdercodeList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollView = ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollView != null)
            {
                scrollView.ScrollToVerticalOffset(scrollView.VerticalOffset - 1);
            }
        }

        private void OrderPaymentOrdercodeList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollView = ViewHelper.GetDescendantByType(lbReceiptPaymentList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollView != null)
            {
                scrollView.ScrollToVerticalOffset(scrollView.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Sets the two arrow flags from the scroll geometry. Example: extent 500, viewport 200,
        /// offset 300 gives 200 + 300 = 500, which is not below 500, so up is true and down is
        /// false. With no scrollable height, both are false.
        /// </summary>
        private void OrderPaymentOrdercodeList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = e.OriginalSource as ScrollViewer;
            if (sv.ScrollableHeight > 0)
            {
                if (sv.VerticalOffset > 0)
                {
                    this.PaymentCanScrollUp = true;
                    if (sv.ViewportHeight + sv.VerticalOffset < sv.ExtentHeight)
                    {
                        this.PaymentCanScrollDown = true;
                    }
                    else
                    {
                        this.PaymentCanScrollDown = false;
                    }
                }
                else
                {
                    // At offset 0 with content still below, only scrolling down makes sense.
                    this.PaymentCanScrollUp = false;
                    this.PaymentCanScrollDown = true;
                }
            }
            else
            {
                this.PaymentCanScrollDown = false;
                this.PaymentCanScrollUp = false;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }

        /// <summary>
        /// Retry flag passed to the DLL cancel call; sendPayCancel sets it to "N" before each
        /// request.
        /// </summary>
        public string isRetryCancel = "N";

        /// <summary>
        /// MakeDefaultUI reads and writes App.OrderPage, so the order page must exist before this
        /// control is built.
        /// </summary>
        public UCPay_Complex()
        {
            InitializeComponent();
            MakeDefaultUI();
        }
        /// <summary>
        /// Each pay button validates the target amount first, then passes the target text unchanged
        /// to the matching App.OrderPage handler.
        /// </summary>
        private void PayCash_Click(object sender, RoutedEventArgs e)
        {
            if (CheckTargetPrice(sender))
            {
                App.OrderPage.PayCashClick(ucTargetPrice.InputText);
            }
        }

        private void PayCard_Click(object sender, RoutedEventArgs e)
        {
            if (CheckTargetPrice(sender))
            {
                App.OrderPage.PayCardClick(ucTargetPrice.InputText);
            }
        }

        private void PayETC_Click(object sender, RoutedEventArgs e)
        {
            if (CheckTargetPrice(sender))
            {
                App.OrderPage.PayOtherClick(ucTargetPrice.InputText);
            }
        }

        /// <summary>
        /// Only a row with status 1 (shown as normal), or a status outside 0 to 3, gets past these
        /// checks. Status 3 is an already cancelled original, and statuses 0 and 2 are return or
        /// cancel records.
        /// </summary>
        private void btnPaymentCancel_Click(object sender, RoutedEventArgs e)
        {
            if (paymentModel == null)
            {
                ShowPaymentDataNullError();
            }
            else
            {
                if(paymentModel.IntStatus == 3)
                {
                    //결제 취소건 변경 불가능
                    ShowPaymentAlreadyFinishError();
                    // The selection is dropped after a rejected cancel, so the cashier must pick a
                    // row again.
                    paymentModel = null;
                    return;
                }
                if(paymentModel.IntStatus == 2 || paymentModel.IntStatus == 0)
                {
                    //결제취소 상태건 변경 불가능.
                    ShowFuncionStartError();
                    paymentModel = null;
                    return;
                }

                // Runs on the order page before either cancel route writes anything.
                App.OrderPage.CallMakeOrderData();

                // Terminal-backed payments go through a popup or the DLL; the others are reversed
                // at once with a negative item.
                if (CheckVanNeed(paymentModel))
                {
                    CallCATHandler(paymentModel);
                } else
                {
                    MakeMinusPaymentItem(paymentModel);
                }


                // For the popup routes this runs only after the modal popup has closed. It clears
                // the selection and redraws the list and totals.
                MakeDefaultUI();
            }
        }
        public void ShowErrorPopup()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "결제대상 금액이\n 남은 금액보다 큽니다.\n 결제를 진행할 수 없습니다.") { Owner = window };
            cp.ShowDialog();
        }
        public void ShowAmountErrorPopup()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "결제대상 금액이 0원입니다.\n 결제를 진행할 수 없습니다.") { Owner = window };
            cp.ShowDialog();
        }
        /// <summary>
        /// Resets selection and scroll arrows, registers this instance as
        /// App.OrderPage.ucpay_Complex so the order page can reach it, then redraws.
        /// </summary>
        public void MakeDefaultUI()
        {
            paymentModel = null;
            PaymentCanScrollDown = false;
            PaymentCanScrollUp = false;
            App.OrderPage.ucpay_Complex = this;
            ChangeUI();
        }

        /// <summary>
        /// Returns true when the target amount may be paid. A zero target is first replaced by the
        /// remaining amount; the check then passes for every button except one whose TextBlock
        /// reads "신용카드".
        /// </summary>
        public bool CheckTargetPrice(Object sender)
        {
            bool res = false;
            if(CommonUtil.CostTexttoPrice(ucTargetPrice.InputText) == 0)
            {
                // The target text is replaced before the card check, so even a rejected card press
                // leaves the remaining amount in the field.
                ucTargetPrice.InputText = ucRemainPrice.InputText;
                Button btn = sender as Button;
                if(btn != null)
                {
                    TextBlock txtBlock = btn.Content as TextBlock;
                    if(txtBlock != null)
                    {
                        if(txtBlock.Text == "신용카드")
                        {
                            ShowAmountErrorPopup();
                            return res;
                        }
                    }
                }

                res = true;
            }
            else
            {
                // Rejects a target above the remaining amount. Example: remaining 10,000 and
                // target 12,000 gives 2,000 > 0, so the popup shows and false is returned. A
                // target of 10,000 gives 0 and passes.
                if(CommonUtil.CostTexttoPrice(ucTargetPrice.InputText) - CommonUtil.CostTexttoPrice(ucRemainPrice.InputText) > 0)
                {
                    ShowErrorPopup();
                }
                else
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Rebuilds the list, then on the UI thread shows the paid total and remaining = total
        /// received − paid. Example: total 30,000 and paid 12,000 show 18,000 remaining. The target
        /// resets to "0" and takes focus for the next entry.
        /// </summary>
        public void ChangeUI()
        {
            try
            {
                MakeOrderPaymentOrdercodeList();
                this.Dispatcher.Invoke(() =>
                {
                    ucPaidPrice.InputText = CommonUtil.PricetoCostText(App.OrderPage.PaymentTotalPrice);
                    ucRemainPrice.InputText = CommonUtil.PricetoCostText(CommonUtil.ChangeEmptytoZero(ucTotalGetPrice.InputText) - App.OrderPage.PaymentTotalPrice);
                    ucTargetPrice.InputText = "0";
                    ucTargetPrice.tbInput.Focus();
                });
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Converts every order payment into a display row. If OrderPaymentitems is null, the
        /// method returns before assigning, so the previous list stays bound.
        /// </summary>
        public void MakeOrderPaymentOrdercodeList()
        {
            ObservableCollection<ReceiptPaymentModel> temp = new ObservableCollection<ReceiptPaymentModel>();
            if (App.OrderPage.OrderPaymentitems == null) return;
            count = 1;
            foreach (var i in App.OrderPage.OrderPaymentitems)
            {
                ReceiptPaymentModel model = new ReceiptPaymentModel
                {
                    Paymentseq = i.Paymentseq,
                    Orderseq = i.Orderseq,
                    Ordercode = i.Ordercode,
                    Seq = 0,
                    CardNo = i.Cardno,
                    CardName = i.Cardname,
                    Price = i.Paymentprice,
                    Installment = i.Paymentinstallment,
                    ConfirmNo = i.Paymentconfirmno,
                    Saledate = i.Paymentconfirmdate,
                    OriginConfirmNo = i.Originconfirmno,
                    OriginSaledate = i.Originconfirmdate,
                    IntStatus = i.Status,
                    OriginPaymentType = i.Paymenttype,
                    ChangePaymentType = 9,
                    OrderStatus = 0,
                    Payorderseq = i.Payorderseq,
                    AddDate = i.Add_date,
                };
                // Only positive-amount rows with status 1, 2 or 3 get a sequence number; the
                // others keep 0. Example: items of 1,000 (status 3), −1,000 (status 2) and 500
                // (status 1) get 1, 0 and 2.
                if (((model.Price > 0) && ((model.IntStatus == 1) || (model.IntStatus == 3)))
                    || ((model.Price > 0) && (model.IntStatus == 2)))
                {
                    model.Seq = count++;
                }

                // Payment types 1 to 4 all show as "신용카드". Type 6 shows as "모든페이", and every
                // unknown type shows as "기타매출". These texts decide the cancel route later.
                switch (i.Paymenttype)
                {
                    case 0: //현금
                        model.Type = "현금";
                        break;
                    case 1: //신용카드
                    case 2:
                    case 3:
                    case 4:
                        model.Type = "신용카드";
                        break;
                    case 5: //기타
                        model.Type = "기타매출";
                        break;
                    case 6:
                        model.Type = "모든페이";
                        break;
                    default:
                        model.Type = "기타매출";
                        break;
                }
                // Status numbers map to display text; any unknown status shows as normal.
                switch (i.Status)
                {
                    case 0:
                        model.Status = "반품";
                        break;
                    case 1:
                        model.Status = "정상";
                        break;
                    case 2:
                        model.Status = "결제취소";
                        break;
                    case 3:
                        model.Status = "취소된결제";
                        break;
                    default:
                        model.Status = "정상";
                        break;
                }
                // Looks up the order in the local SQLite store for each row; if no order is found,
                // OrderStatus stays 0.
                Order currentOrder = SQLite.Instance().DaoOrder.GetOrderInfo(i.Ordercode);
                if(currentOrder != null)
                {
                    model.OrderStatus = currentOrder.Status;
                }
                 

                // Called after every field is set, including OrderStatus.
                model.SetVisFlag();
                temp.Add(model);
            }
            this.OrderPaymentOrdercodeList = temp;
        }

        /// <summary>
        /// Records a cancel without a terminal. From the cancel button it receives rows such as
        /// cash with an empty CardNo or "기타매출". The new item carries the negated price with status
        /// 2, for example 15,000 becomes −15,000.
        /// </summary>
        public void MakeMinusPaymentItem(ReceiptPaymentModel PluspaymentModel)
        {
            OrderPayment orderPayment = new OrderPayment
            {
                Orderseq = PluspaymentModel.Orderseq,
                Ordercode = PluspaymentModel.Ordercode, //주문 코드(enterprise code + 일련번호)
                Paymentstring = PluspaymentModel.Paymentstring, //회수권 번호
                Paymentprice = PluspaymentModel.Price * -1, //결제 금액
                Paymentinstallment = 0, //할부 개월 수
                Paymentconfirmdate = "", //결제 승인
                Paymentconfirmno = "", //승인 번호
                Getprice = 0, //MOP결제?
                Confirmuserno = PosMain.Instance()._currentUserInfo.Userno, //결재자 일련번호
                Confirmusername = PosMain.Instance()._currentUserInfo.Name, //결재자 성명
                Cardname = "", //카드명
                Cardno = "", //카드번호
                Catid = "", //단말기번호
                Status = 2, //결제 데이터 상태 (정상:1, 결제취소: 2) 
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };

            // Only cash and "기타매출" set a payment type here. Cash also copies the original card
            // number and approval data and opens the cash drawer.
            switch (PluspaymentModel.Type) //결제 타입
            {
                case "현금":
                    orderPayment.Paymenttype = 0;
                    orderPayment.Cardno = PluspaymentModel.CardNo;
                    orderPayment.Paymentconfirmno = PluspaymentModel.ConfirmNo;
                    orderPayment.Paymentconfirmdate = PluspaymentModel.Saledate;

                    App.OrderPage.OpenCashDarwer();
                    break;
                case "기타매출":
                    orderPayment.Paymenttype = 5;
                    break;
            }

            // The position of the matching row in the display list is used as an index into
            // OrderPaymentitems. This works because both lists have the same order and length
            // after the last ChangeUI; the matching item becomes status 3 and is saved.
            var paymentIndex = 0;

            foreach (ReceiptPaymentModel i in this.OrderPaymentOrdercodeList)
            {
                if (i.Paymentseq == PluspaymentModel.Paymentseq)
                {
                    App.OrderPage.OrderPaymentitems[paymentIndex].Status = 3;
                    App.OrderPage.CallUpdateStatusOrderPayMentRow(PluspaymentModel.Paymentseq);
                    break;
                }
                ++paymentIndex;
            }

            // The store returns the new row's Paymentseq, which is set before the item joins the
            // in-memory list so later matches by Paymentseq find it.
            orderPayment.Paymentseq = App.OrderPage.CallMakeOrderPayMentRow(orderPayment);
            App.OrderPage.OrderPaymentitems.Add(orderPayment);
            // Adding the negative amount lowers both totals. Example: paid 15,000 plus −15,000
            // gives 0, so ChangeUI shows the full amount as remaining again.
            App.OrderPage.PaymentTotalPrice += orderPayment.Paymentprice;
             App.OrderPage.GetPrice += orderPayment.Paymentprice;
            App.OrderPage.CallCustomerPrintFuction(orderPayment);
            ChangeUI();
        }

        /// <summary>
        /// Records a cancel approved by a terminal or the DLL. The type comes from the original
        /// row, and the price is negated as in MakeMinusPaymentItem. Any exception is logged and
        /// the rest of the steps are skipped.
        /// </summary>
        public void MakeMinusPayMent(ReceiptPaymentModel receiptPaymentModel, int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode, string signdata = "")
        {
            try
            {
                OrderPayment orderPayment = new OrderPayment
                {
                    Orderseq = receiptPaymentModel.Orderseq,
                    Ordercode = receiptPaymentModel.Ordercode, //주문 코드(enterprise code + 일련번호)
                    Paymenttype = receiptPaymentModel.OriginPaymentType, //결제방식
                    Paymentstring = "", //회수권 번호
                    Paymentprice = paymentprice * -1, //결제 금액
                    Paymentinstallment = paymentinstallment, //할부 개월 수
                    Paymentconfirmno = receiptPaymentModel.ConfirmNo, //승인 번호
                    Paymentconfirmdate = receiptPaymentModel.Saledate, //결제 승인
                    Getprice = 0, //MOP결제?
                    Originconfirmno = "", //원거래 승인번호
                    Originconfirmdate = "",//원거래 승인 일자
                    Confirmuserno = PosMain.Instance()._currentUserInfo.Userno, //결재자 일련번호
                    Confirmusername = PosMain.Instance()._currentUserInfo.Name, //결재자 성명
                    Cardname = cardname, //카드명
                    Cardno = cardno, //카드번호
                    Catid = catid, //단말기번호
                    Acquirecode = acquirecode,
                    Status = 2, //결제 데이터 상태 (정상:1, 결제취소: 2)
                    SignData = signdata,
                    Payorderseq = receiptPaymentModel.Payorderseq,
                    Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };

                // For cash, card and "모든페이", the new approval number and date come from the
                // arguments. For cash and card, the original's approval data moves to the Origin
                // fields. The card branch keeps the original payment type, so it stays within 1 to
                // 4.
                if (receiptPaymentModel.Type == "현금")
                {
                    orderPayment.Paymenttype = 0;
                    orderPayment.Paymentconfirmno = paymentconfirmno;
                    orderPayment.Paymentconfirmdate = paymentconfirmdate;
                    orderPayment.Originconfirmno = receiptPaymentModel.ConfirmNo;
                    orderPayment.Originconfirmdate = receiptPaymentModel.Saledate;

                    App.OrderPage.OpenCashDarwer();
                }
                else if (receiptPaymentModel.Type == "신용카드")
                {
                    orderPayment.Paymentconfirmno = paymentconfirmno;
                    orderPayment.Paymentconfirmdate = paymentconfirmdate;
                    orderPayment.Originconfirmno = receiptPaymentModel.ConfirmNo;
                    orderPayment.Originconfirmdate = receiptPaymentModel.Saledate;
                }
                else if (receiptPaymentModel.Type == "모든페이")
                {
                    orderPayment.Paymenttype = 6;
                    orderPayment.Paymentconfirmno = paymentconfirmno;
                    orderPayment.Paymentconfirmdate = paymentconfirmdate;
                    orderPayment.Payorderseq = receiptPaymentModel.Payorderseq;
                }

                // Same index walk as in MakeMinusPaymentItem: the matching original item is set to
                // status 3 and saved.
                var paymentIndex = 0;

                foreach (ReceiptPaymentModel i in this.OrderPaymentOrdercodeList)
                {
                    if (i.Paymentseq == receiptPaymentModel.Paymentseq)
                    {
                        App.OrderPage.OrderPaymentitems[paymentIndex].Status = 3;
                        App.OrderPage.CallUpdateStatusOrderPayMentRow(receiptPaymentModel.Paymentseq);
                        break;
                    }
                    ++paymentIndex;
                }

                orderPayment.Paymentseq = App.OrderPage.CallMakeOrderPayMentRow(orderPayment);
                App.OrderPage.OrderPaymentitems.Add(orderPayment);
                App.OrderPage.PaymentTotalPrice += orderPayment.Paymentprice;
                App.OrderPage.GetPrice += orderPayment.Paymentprice;


                App.OrderPage.CallCustomerPrintFuction(orderPayment);

                // Sends one more status update to the store, for the Paymentseq passed in by the
                // caller.
                App.OrderPage.CallUpdateStatusOrderPayMentRow(paymentseq);

                ChangeUI();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());
            }
            
        }

        /// <summary>
        /// Returns true only when the cancel must go through a terminal or the DLL: "신용카드", "모든페이",
        /// or cash with a card number, each only at status 0 or 1. Example: cash with an empty
        /// CardNo gives false.
        /// </summary>
        public bool CheckVanNeed(ReceiptPaymentModel payment)
        {
            bool res = false;

            if (payment.Type == "신용카드")
            {
                if(payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    res = true;
                }
            }else if (payment.Type == "현금" && !string.IsNullOrEmpty(payment.CardNo))
            {
                if(payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    res = true;
                }
            }else if(payment.Type == "모든페이")
            {
                if(payment.IntStatus == 0 || payment.IntStatus == 1)
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Routes by display type; any other type does nothing here.
        /// </summary>
        public void CallCATHandler(ReceiptPaymentModel receiptPaymentModel)
        {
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
        /// The popup is built from the paymentModel field, not from the argument, so it opens only
        /// while a row is selected. The amount is shown negated, together with the original sale
        /// date and approval number.
        /// </summary>
        public void CallCashCancelPopupShow(ReceiptPaymentModel receiptPaymentModel)
        {
            if(paymentModel != null)
            {
                UCPay_CashCancelReceiptPopup popup = new UCPay_CashCancelReceiptPopup(paymentModel);
                cup = new ControlPopup(null);
                popup.DataContext = DataContext;

                popup.ucCashSale.InputText = CommonUtil.PricetoCostText(paymentModel.Price * -1);

                popup.Originsaledate = paymentModel.Saledate;
                popup.Appprovenum = paymentModel.ConfirmNo;

                popup.Tag = this;

                cup.rootGrid.Children.Add(popup);
                cup.DataContext = this;

                // Both success and cancel close the host window, which ends the modal ShowDialog
                // below.
                popup.SuccessClicked += delegate (object s, EventArgs args)
                {
                    CancelCloseEventCall();
                };

                popup.CancelClicked += delegate (object s, EventArgs args)
                {
                    CancelCloseEventCall();
                };
                cup.ShowDialog();
            }
        }

        /// <summary>
        /// Same setup as the cash popup, with the card cancel control; the negated amount goes into
        /// its total field.
        /// </summary>
        public void CallCardCancelPopupShow(ReceiptPaymentModel receiptPaymentModel)
        {
            if(paymentModel != null)
            {
                UCPay_CardCancelPopup popup = new UCPay_CardCancelPopup(paymentModel);
                cup = new ControlPopup(null);
                popup.DataContext = DataContext;

                popup.ucTotalGetPrice.InputText = CommonUtil.PricetoCostText(paymentModel.Price * -1);

                popup.Originsaledate = paymentModel.Saledate;
                popup.Appprovenum = paymentModel.ConfirmNo;

                popup.Tag = this;

                cup.rootGrid.Children.Add(popup);
                cup.DataContext = this;

                popup.SuccessClicked += delegate (object s, EventArgs args)
                {
                    CancelCloseEventCall();
                };

                popup.CancelClicked += delegate (object s, EventArgs args)
                {
                    CancelCloseEventCall();
                };
                if (cup != null) cup.ShowDialog();
            }
        }

        /// <summary>
        /// Runs Util.init before each DLL cancel request.
        /// </summary>
        public void MakePosInfoInstance()
        {
            Util.init();
        }

        /// <summary>
        /// Packs the arguments into the object array that sendPayCancel unpacks: slot 0 is null and
        /// slot 1 is the row.
        /// </summary>
        public void CallTellezaSendPayCancel(ReceiptPaymentModel receiptPaymentModel)
        {
            MakePosInfoInstance();
            sendPayCancel(new object[] { null, receiptPaymentModel });
        }

        /// <summary>
        /// Sends the row's pay order number, approval number, sale date and price text to the DLL.
        /// It records the negative item only when the call succeeds, the response command is not
        /// "Y" and the check number equals the success code. Otherwise nothing is recorded.
        /// </summary>
        private void sendPayCancel(object param)
        {
            object[] tParams = param as object[];
            int nSendResult = (int)EN_ERRORCODE.SUCCESS;

            // 부분취소 위해 파라미터 값 세팅
            isRetryCancel = "N";
            string rev1 = tParams[0] as string;

            ReceiptPaymentModel tReceiptPaymentModel = tParams[1] as ReceiptPaymentModel;
            string payOrderSeq = tReceiptPaymentModel.Payorderseq;
            string confirmNo = tReceiptPaymentModel.ConfirmNo;
            string purchaseDate = tReceiptPaymentModel.Saledate;
            string price = tReceiptPaymentModel.PriceText;

            string resposeCommand, transactionId, totalPointBalance, applyPointBalance,
                    checkNumber, smsResult;

            nSendResult = DllHandler.Instance.SendPayCancelData(payOrderSeq, 
                                                confirmNo, purchaseDate, price,
                                                isRetryCancel, null,
                                                out resposeCommand, out transactionId, out totalPointBalance, out applyPointBalance,
                                                out checkNumber, out smsResult);


            if (nSendResult == (int)EN_ERRORCODE.SUCCESS && !"Y".Equals(resposeCommand) && RCNAME.SUCCESS.GetCode().Equals(checkNumber))
            {
                MakeMinusPayMent(tReceiptPaymentModel, tReceiptPaymentModel.Price, tReceiptPaymentModel.CardNo,
                           tReceiptPaymentModel.CardName, tReceiptPaymentModel.Installment,
                           tReceiptPaymentModel.ConfirmNo, tReceiptPaymentModel.Saledate, tReceiptPaymentModel.Paymentseq, "", "");
            }

        }

        /// <summary>
        /// Closes the popup host on the UI thread and clears the field, so repeated calls after the
        /// first do nothing.
        /// </summary>
        public void CancelCloseEventCall()
        {
            try
            {
                this.Dispatcher.Invoke(() => {
                    if (cup != null)
                    {
                        cup.Close();
                        cup = null;
                    }
                });
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());
            }
        }
        /// <summary>
        /// Warning popups owned by this control's window; each blocks until it is closed.
        /// </summary>
        public void ShowSelectError()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "결제 취소된 내역은\n 결제수단 변경이 불가능합니다.") { Owner = window };
            cp.ShowDialog();
        }
       
        public void ShowTempError()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "신용카드 내역은\n 현재 결제수단 변경이 불가능합니다.") { Owner = window };
            cp.ShowDialog();
        }

        public void ShowPaymentAlreadyFinishError()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "이미 결제 취소된 데이터입니다.\n 다른 결제 정보를 선택해주세요.") { Owner = window };
            cp.ShowDialog();
        }
        public void ShowFuncionStartError()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "정상 상태 결제데이터가 아닙니다.\n 올바른 결제 정보를 선택해주세요.") { Owner = window };
            cp.ShowDialog();
        }

        public void ShowPaymentDataNullError()
        {
            Window window = Window.GetWindow(this);
            CommonPopup cp = new CommonPopup("경고", "결제데이터가 선택되지 않았습니다.\n 진행이 불가능합니다.") { Owner = window };
            cp.ShowDialog();
        }

        /// <summary>
        /// Clears the target amount only while its text box has focus, then puts focus back on it.
        /// </summary>
        public void ClearEventCall()
        {

            if (ucTargetPrice.tbInput.IsFocused)
            {
                ucTargetPrice.tbInput.Text = "";
                ucTargetPrice.tbInput.Focus();
            }
        }

        /// <summary>
        /// Reports whether the target amount box has keyboard focus.
        /// </summary>
        public bool ReturnBoolValue()
        {
            if (ucTargetPrice.tbInput.IsFocused)
            {
                return true;
            }

            return false;
        }
    }
}
