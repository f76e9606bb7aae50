/*
 * Shows a modal message popup that also drives card and cash approvals and cancellations on the
 * configured CAT terminals, then reports the outcome through events. Each approval or cancel call
 * first rebuilds ActCatlist (via MakeActCatList) from the SQLite CAT list, with every CAT in use
 * starting at status 0. It then points the three PosMain handlers at this popup and sends the
 * request to CATs chosen by VANType and CATType. The handlers report back through the public
 * callbacks: the NextCat methods move on to the next status-0 CAT after a failure,
 * ChangeActCatList and CheckActCatList decide when all CATs have failed or are busy, and the
 * MakeNew/Update methods record the result, cancel the other pending CATs and close. For
 * cancellations, paymentdic keeps the original ReceiptPaymentModel under a string key so the
 * result callbacks can find it again. Closing is watched so that a cancel click before any CAT has
 * answered keeps the window open behind a loading popup.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;


namespace Veldevel.Views.Popups
{
    /// <summary>
    /// CommonRegistPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CommonRegistPopup : PopupBase
    {

        #region #.이벤트 핸들러(EventHandler)


        /// <summary>
        /// Raised on the dispatcher thread by MakeNewCashData, MakeNewCardData and
        /// MakeNewICCardData after the payment has been passed to App.OrderPage and the other
        /// pending CATs have been cancelled, just before the popup closes.
        /// </summary>
        public event EventHandler FunctionSucessed;
        /// <summary>
        /// Raised when every entry in ActCatlist has status -1. NextCatCashApproveCall and
        /// NextCatCashApproveCancelCall raise it after marking the reporting CAT, and
        /// CheckActCatList raises it when all its counted entries are failures. The popup closes
        /// right after.
        /// </summary>
        public event EventHandler FunctionConnectFail;
        /// <summary>
        /// Raised by CheckActCatList when every CAT has status -1 or 2 but at least one has 2, and
        /// by ShowTimeOutMessage. The popup closes right after.
        /// </summary>
        public event EventHandler FunctionTimeOutCall;
        /// <summary>
        /// Raised by MakeActCatList when, after loading the CAT list, no CAT is left to try. The
        /// calling approval method then sends nothing.
        /// </summary>
        public event EventHandler FunctionCATCountZero;

        /// <summary>
        /// Raised by ShowErrorMessage with a CATErrorEventArgs as the EventArgs argument.
        /// Subscribers that need ErrorMessage must cast the argument to that type.
        /// </summary>
        public event EventHandler FunctionGotError;

        #endregion

        #region #.속성

        /// <summary>
        /// Together with isOkCancel, this encodes which buttons the view shows. DisplayButtons sets
        /// both, and each setter raises OnPropertyChanged so the bound view updates at once.
        /// </summary>
        public bool isSingleButtonVisible
        {
            get { return _isSingleButtonVisible; }
            set
            {
                _isSingleButtonVisible = value;
                OnPropertyChanged("isSingleButtonVisible");
            }
        }
        private bool _isSingleButtonVisible = false;

        /// <summary>
        /// Set by DisplayButtons: true for OK and OKCancel, false for YesNo and for any other
        /// button type. Combined with isSingleButtonVisible, it gives four layouts.
        /// </summary>
        public bool isOkCancel
        {
            get { return _isOkCancel; }
            set
            {
                _isOkCancel = value;
                OnPropertyChanged("isOkCancel");
            }
        }
        private bool _isOkCancel = true;


        /// <summary>
        /// Filled by init from the constructor's caption argument. The setter notifies the view so
        /// a later change is shown too.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }
        private string _caption = "";


        /// <summary>
        /// The approval and cancel call methods copy this value into TextBlock_Message before they
        /// contact any CAT, so callers must set the waiting text here before calling them.
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                OnPropertyChanged("MessageText");
            }
        }
        private string _messageText = "";

        /// <summary>
        /// The full amount the caller expects to be paid. MakeNewCashData compares the approved
        /// price with it to decide whether ChargePrice goes along with the payment.
        /// </summary>
        public int PayPrice
        {
            set
            {
                _payprice = value;
            }
            get
            {
                return this._payprice;
            }
        }
        private int _payprice = 0;


        /// <summary>
        /// Extra amount passed to App.OrderPage.MakeOrderPayMentCash only when the approved cash
        /// price equals PayPrice. Otherwise 0 is passed instead.
        /// </summary>
        public int ChargePrice
        {
            set
            {
                _chargeprice = value;
            }
            get
            {
                return this._chargeprice;
            }
        }
        private int _chargeprice = 0;
        #endregion

        #region #.메시지박스 버튼 종류

        /// <summary>
        /// Starts as Cancel. The click handlers change it only for OKCancel and YesNo, so with an
        /// OK-only popup a click on either button leaves Cancel. The Enter or Space key is the path
        /// that sets OK for that layout.
        /// </summary>
        public MessageBoxResult Result { get; set; } = MessageBoxResult.Cancel;
        /// <summary>
        /// Stored by DisplayButtons and read by both click handlers and the key handler to map a
        /// click or key to a MessageBoxResult.
        /// </summary>
        MessageBoxButton _buttonType;

        #endregion

        #region #.생성자

        /// <summary>
        /// Set when the Closing handler has put up the loading popup, so that a later close knows
        /// to take it down again.
        /// </summary>
        private bool showloading = false;
        /// <summary>
        /// Set only by Button_Cancel_Click, right before it calls Close. The Closing handler clears
        /// it at the end of every pass, so only the close that the click starts sees it.
        /// </summary>
        private bool cancelclick = false;
        /// <summary>
        /// True only between the point where the Closing handler intercepts a close and the end of
        /// that same handler pass. It makes a re-entrant Closing raised during the dispatcher call
        /// return at once.
        /// </summary>
        private bool _isClosingHandled;

        /// <summary>
        /// Default layout: OK button, no image, empty caption and message. Like every constructor,
        /// it subscribes the Closing handler after init.
        /// </summary>
        public CommonRegistPopup()
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", "");
            Closing += CommonRegistPopup_Closing;
        }

        /// <summary>
        /// Holds the window open when the user cancels before any CAT has answered, and takes the
        /// loading popup down on the close that follows. Example: with two CATs both still at
        /// status 0, a cancel click makes ReturnCheckActCatList return false, so the close is
        /// cancelled and the loading popup appears. A later callback such as MakeNewCashData then
        /// calls Close with cancelclick already cleared, which takes the else branch and closes the
        /// loading popup.
        /// </summary>
        private void CommonRegistPopup_Closing(object sender, CancelEventArgs e)
        {
            if (_isClosingHandled)
            {
                return;
            }
            // ReturnCheckActCatList is false only while every CAT is still at status 0, or when
            // ActCatlist is empty. In that case the close is cancelled and the window waits for a
            // CAT callback to close it.
            if (cancelclick && !ReturnCheckActCatList())
            {
                _isClosingHandled = true;
                e.Cancel = true;
                showloading = true;
                try
                {
                    // Runs on the application dispatcher, with the main window cast to PosMain as
                    // owner. If this throws, the error is only logged and e.Cancel stays set, so
                    // the window remains open without a loading popup.
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        UiUtill.showLoadingPopup((PosMain)System.Windows.Application.Current.MainWindow);
                    }));
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex);
                }
            }
            else
            {
                try
                {
                    // Only a close that follows an earlier interception has a loading popup to
                    // remove. Plain closes skip the dispatcher call.
                    if (showloading)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            UiUtill.closeLoadingPopup();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex);
                }
            }

            // Both flags are cleared on every pass, including the intercepting one, so the next
            // Close is judged afresh and a second cancel click must set cancelclick again.
            _isClosingHandled = false;
            cancelclick = false;
        }

        /// <summary>
        /// constructor 1
        /// </summary>
        /// <param name="message"></param>
        public CommonRegistPopup(string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", message);
            Closing += CommonRegistPopup_Closing;
        }
        /// <summary>
        /// constructor 2
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonRegistPopup(string caption, string message)
        {
            // Writes the message straight into TextBlock_Message as well as passing it to init,
            // which sets only MessageText.
            InitializeComponent();
            this.TextBlock_Message.Text = message;
            init(MessageBoxButton.OK, MessageBoxImage.None, caption, message);
            Closing += CommonRegistPopup_Closing;
        }
        /// <summary>
        /// constructor 3
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <param name="button"></param>
        public CommonRegistPopup(string caption, string message, MessageBoxButton button)
        {
            InitializeComponent();
            init(button, MessageBoxImage.None, caption, message);
            Closing += CommonRegistPopup_Closing;
        }
        /// <summary>
        /// constructor 4
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonRegistPopup(string caption, string message, MessageBoxImage image)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, image, caption, message);
            Closing += CommonRegistPopup_Closing;
        }
        /// <summary>
        /// constructor 5
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <param name="image"></param>
        /// <param name="button"></param>
        public CommonRegistPopup(string caption, string message, Window parent, MessageBoxImage image, MessageBoxButton button)
        {
            InitializeComponent();
            // Setting Owner before the window is shown ties it to the parent window for modal
            // display.
            this.Owner = parent;
            this.TextBlock_Message.Text = message;
            init(button, image, caption, message);
            Closing += CommonRegistPopup_Closing;
        }


        /// <summary>
        /// MessageBox.Show 함수 호출
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string message, Window parent, Action afterClose = null)
        {
            // Builds a CommonPopup, not this class, titled with the entry assembly's name and
            // showing only an OK button. ShowDialog blocks until it closes, then afterClose runs
            // (when given) and that popup's Result is returned.
            CommonPopup messageBoxForm = new CommonPopup(
                Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.None, MessageBoxButton.OK);

            messageBoxForm.ShowDialog();
            //닫았을 때 실행 할 동작 추가	
            if (afterClose != null) afterClose();
            return messageBoxForm.Result;
        }

        /// <summary>
        /// MessageBox.Show 함수 호출
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string message, Window parent, MessageBoxImage image, MessageBoxButton button, Action afterClose = null)
        {
            // Same as the simpler Show overload, but the caller picks the image and the button
            // set.
            CommonPopup messageBoxForm = new CommonPopup(
                Assembly.GetEntryAssembly().GetName().Name, message, parent, image, button);
            messageBoxForm.ShowDialog();
            //닫았을 때 실행 할 동작 추가	
            if (afterClose != null) afterClose();
            return messageBoxForm.Result;
        }

        /// <summary>
        /// MessageBox.Show 함수 호출
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowSucc(string message, Window parent, Action afterClose = null)
        {
            // Uses MessageBoxImage.Asterisk, which DisplayImage turns into the system Information
            // icon.
            CommonPopup messageBoxForm = new CommonPopup(
                Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Asterisk, MessageBoxButton.OK);
            messageBoxForm.ShowDialog();
            //닫았을 때 실행 할 동작 추가	
            if (afterClose != null) afterClose();
            return messageBoxForm.Result;
        }

        /// <summary>
        /// MessageBox.Show 함수 호출
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowFail(string message, Window parent, Action afterClose = null)
        {
            // Uses MessageBoxImage.Hand, which DisplayImage turns into the system Hand icon.
            CommonPopup messageBoxForm = new CommonPopup(
                Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Hand, MessageBoxButton.OK);
            messageBoxForm.ShowDialog();
            //닫았을 때 실행 할 동작 추가	
            if (afterClose != null) afterClose();
            return messageBoxForm.Result;
        }
        
        #endregion


        #region #.공통 초기화

        private void init(MessageBoxButton button, MessageBoxImage image, string caption = "", string message = "")
        {
            // Makes this popup the binding source, so Caption, MessageText and the two button
            // flags reach the view through OnPropertyChanged.
            DataContext = this;
            this.MessageText = message;
            this.Caption = caption;

            // DisplayImage returns early for None without touching visibility, so hiding the image
            // is done only here.
            if (image == MessageBoxImage.None)
                Image_MessageBox.Visibility = Visibility.Collapsed;
            else
                Image_MessageBox.Visibility = Visibility.Visible;

            DisplayImage(image);
            DisplayButtons(button);
        }
        #endregion
        #region #.CAT 승인호출


        /// <summary>
        /// Sends a card approval to the CATs in ActCatlist. pricestring and taxstring pass through
        /// CommonUtil.ChangeEmptytoZero first, and only the niceCatHandler calls also receive
        /// paymenttype. Results come back through the public callbacks such as MakeNewCardData and
        /// MakeNewICCardData.
        /// </summary>
        public void CardApproveCall(string pricestring, string getstringvalue, string taxstring,int paymenttype)
        {
            TextBlock_Message.Text = MessageText; // '단말기에서 승인 중입니다.', '단말기에서 취소 중입니다.' 표시
            // When MakeActCatList returns false (no CAT in use, or an error while loading),
            // nothing is sent and the popup stays as it is.
            if (MakeActCatList())
            {
                // All three handlers are pointed at this popup, whichever ones end up used below.
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;
                // There is no break in this loop, so every CAT in ActCatlist whose VANType and
                // CATType are both 0 or 1 gets the request, whatever its status. Entries with
                // other type values are skipped.
                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (key.VANType == 0) //나이스
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCardApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, paymenttype);
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCardApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, paymenttype);
                        }

                    }
                    else if (key.VANType == 1)
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().smartRoCATHandler.CallMakeCardApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue);
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().smartRoVCATHandler.CallMakeCardApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike CardApproveCall, each branch breaks after sending. Only the first entry the
        /// enumeration yields with a recognised type pair is asked, and its status is not checked
        /// here. Moving on to another CAT is left to NextCatCashApproveCall.
        /// </summary>
        public void CashApproveCall(string pricestring, string getstringvalue, string taxstring, int numtype, object tag, bool makeflag)
        {
            TextBlock_Message.Text = MessageText;  // '단말기에서 승인 중입니다.', '단말기에서 취소 중입니다.' 표시
            if (MakeActCatList())
            {
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;
                foreach (CatItem key in ActCatlist.Keys)
                {

                    if (key.VANType == 0) //나이스
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                            break;
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                            break;
                        }
                    }
                    // This is a separate if rather than else-if. Because VANType cannot be both 0
                    // and 1, at most one of the two blocks runs for an entry.
                    if (key.VANType == 1)
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().smartRoCATHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                            break;
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().smartRoVCATHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Passes an empty string where CashApproveCall passes getstringvalue, so the number is not
        /// supplied by the caller. For VANType 1 with CATType 1, CallGetNumFromCustomerApprove is
        /// used instead. There is no break, so every matching CAT is asked.
        /// </summary>
        public void GetCashNumAndCashApproveCall(string pricestring, string taxstring, int numtype, object tag, bool makeflag)
        {
            TextBlock_Message.Text = MessageText; // '단말기에서 번호를 입력해주세요.', '단말기에서 승인 중입니다.' 표시


            if (MakeActCatList())
            {
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;
                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (key.VANType == 0) //나이스
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), "", numtype, tag, makeflag);
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), "", numtype, tag, makeflag);
                        }
                    }
                    if (key.VANType == 1)
                    {
                        if (key.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().smartRoCATHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), "", numtype, tag, makeflag);
                        }
                        else if (key.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().smartRoVCATHandler.CallGetNumFromCustomerApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), numtype, tag, makeflag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the original payment before contacting the CATs so that
        /// NextCatCashApproveCancelCall and MakeNewMinusCashData can find it again. They rebuild
        /// the same key from the approval number and the original sale date.
        /// </summary>
        public void GetCashNumAndCashApproveCancelCall(ReceiptPaymentModel receiptPaymentModel, string pricestring, string taxstring, int numtype, string originsaledate, string appprovenum, object tag, bool makeflag)
        {
            TextBlock_Message.Text = MessageText; // '단말기에서 번호를 입력해주세요.', '단말기에서 취소 중입니다.' 표시
            if (MakeActCatList())
            {
                // Example: ConfirmNo "A1 " and Saledate " B2" give the key "A1B2". A later call
                // with the same key keeps the first stored model, because Add runs only when the
                // key is missing.
                String key = receiptPaymentModel.ConfirmNo.Trim() + receiptPaymentModel.Saledate.Trim();
                if (!paymentdic.ContainsKey(key))
                {
                    paymentdic.Add(key, receiptPaymentModel);
                }
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;
                // No break and no status check, so every CAT with a handled type pair is asked.
                // VANType 0 with CATType 1 has no call in this method.
                foreach (CatItem catitem in ActCatlist.Keys)
                {
                        if (catitem.VANType == 0) //나이스
                        {
                            if (catitem.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().niceCatHandler.CallMakeCashApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), "", numtype, originsaledate, appprovenum, tag, makeflag);
                            }
                            else if (catitem.CATType == 1) //합체형(USB) CAT
                            {
                                
                            }
                        }
                        if (catitem.VANType == 1)
                        {
                            if (catitem.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().smartRoCATHandler.CallMakeCashApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), "", numtype, originsaledate, appprovenum, tag, makeflag);
                            }
                            else if (catitem.CATType == 1) //합체형(USB) CAT
                            {
                                PosMain.Instance().smartRoVCATHandler.CallGetNumFromCustomerCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), numtype, originsaledate, appprovenum, tag, makeflag);
                            }
                        }
                }
            }
            return;
        }     


        //"CARD" 경우에 파라메터들이 다르다.
        public void CardApproveCancelCall(ReceiptPaymentModel receiptPaymentModel, string pricestring, string getstringvalue, string taxstring, string originsaledate, string appprovenum, object tag)
        {
            TextBlock_Message.Text = MessageText; // '단말기에서 승인 중입니다.', '단말기에서 취소 중입니다.' 표시
            if (MakeActCatList())
            {
                String key;

                // With no card number, the key is ConfirmNo plus Saledate. Otherwise the card
                // number's first six characters are put in front. Example: CardNo "123456789",
                // ConfirmNo "A1 " and Saledate "B2" give "123456A1B2".
                if (receiptPaymentModel.CardNo == "")
                {
                    key = receiptPaymentModel.ConfirmNo.Trim() + receiptPaymentModel.Saledate.Trim();
                }
                else
                { 
                // Substring(0, 6) needs a card number of at least six characters. A shorter
                // non-empty one throws here, outside any try block.
                key = receiptPaymentModel.CardNo.Substring(0, 6) + receiptPaymentModel.ConfirmNo.Trim() + receiptPaymentModel.Saledate.Trim();
                }
                if (!paymentdic.ContainsKey(key))
                {
                    paymentdic.Add(key, receiptPaymentModel);
                }
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;
                foreach (CatItem catitem in ActCatlist.Keys)
                {
                        if (catitem.VANType == 0) //나이스
                        {
                            if (catitem.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().niceCatHandler.CallMakeCardApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, originsaledate, appprovenum, tag);
                            }
                            else if (catitem.CATType == 1) //합체형(USB) CAT
                            {
                                PosMain.Instance().niceCatHandler.CallMakeCardApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, originsaledate, appprovenum, tag);
                            }
                        }
                        if (catitem.VANType == 1)
                        {   
                            if (catitem.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().smartRoCATHandler.CallMakeCardApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, originsaledate, appprovenum, tag);
                            }
                            else if (catitem.CATType == 1) //합체형(USB) CAT
                            {
                                PosMain.Instance().smartRoVCATHandler.CallMakeCardApproveCancel(catitem, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, originsaledate, appprovenum, tag);
                            }
                        }
                }
            }
            return;
        }

        /// <summary>
        /// Cash cancel for the first CAT still at status 0 with a handled type pair. Each branch
        /// breaks after sending, and NextCatCashApproveCancelCall takes over if that CAT fails.
        /// </summary>
        public void CashApproveCancelCall(ReceiptPaymentModel receiptPaymentModel, string pricestring, string getstringvalue, string taxstring, int numtype, string originsaledate, string appprovenum, object tag, bool makeflag)
        {
            TextBlock_Message.Text = MessageText;  // '단말기에서 승인 중입니다.', '단말기에서 취소 중입니다.' 표시
            if (MakeActCatList())
            {
                String key = receiptPaymentModel.ConfirmNo.Trim() + receiptPaymentModel.Saledate.Trim();
                if (!paymentdic.ContainsKey(key))
                {
                    paymentdic.Add(key, receiptPaymentModel);
                }
                PosMain.Instance().smartRoCATHandler.Owner = this;
                PosMain.Instance().smartRoVCATHandler.Owner = this;
                PosMain.Instance().niceCatHandler.Owner = this;

                foreach (CatItem key2 in ActCatlist.Keys)
                {
                    // Skips CATs already marked failed (-1), successful (1) or busy (2), so a
                    // repeat call does not ask them again.
                    if(ActCatlist[key2] == 0)
                    { 
                    if (key2.VANType == 0) //나이스
                    {
                        if (key2.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApproveCancel(key2, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                            break;
                        }
                        else if (key2.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().niceCatHandler.CallMakeCashApproveCancel(key2, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                            break;
                        }
                    }
                    if (key2.VANType == 1)
                    {
                        if (key2.CATType == 0) //일체형 CAT
                        {
                            PosMain.Instance().smartRoCATHandler.CallMakeCashApproveCancel(key2, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                            break;
                        }
                        else if (key2.CATType == 1) //합체형(USB) CAT
                        {
                            PosMain.Instance().smartRoVCATHandler.CallMakeCashApproveCancel(key2, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                            break;
                        }
                    }
                    }

                }
            }
        }
        /// <summary>
        /// Called after a CAT fails a cash approval. It marks that CAT -1, closes with
        /// FunctionConnectFail when none are left, and otherwise sends the same request to the next
        /// CAT at status 0. Example: three CATs at {0,0,0}; the first reports failure, which gives
        /// {-1,0,0}, a count of 1 against 3, so the second CAT is asked.
        /// </summary>
        public void NextCatCashApproveCall(CatItem item, string pricestring, string taxstring, string getstringvalue, int numtype, object tag, bool makeflag)
        {
            try
            {
                // Everything runs synchronously on this popup's dispatcher, so ActCatlist changes,
                // the events and Close happen on the UI thread even when a handler calls in from
                // another thread.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    PosMain.Instance().smartRoCATHandler.Owner = this;
                    PosMain.Instance().smartRoVCATHandler.Owner = this;
                    PosMain.Instance().niceCatHandler.Owner = this;

                    int count = 0;

                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        // CATs are matched by CATName, and only the first match is marked.
                        if (key.CATName == item.CATName)
                        {
                            ActCatlist[key] = -1;
                            break;
                        }
                    }

                    // 연결 실패 여부 확인
                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        if (ActCatlist[key] == -1)
                        {
                            count++;
                        }
                    }

                    // 모든 CAT 연결 실패하면 끊기
                    if (count == ActCatlist.Count)
                    {
                        // Every CAT has now failed, so the caller is told and the popup closes.
                        // Nothing further is sent.
                        FunctionConnectFail?.Invoke(this, EventArgs.Empty);
                        this.Close();
                        return;
                    }

                    // 다음 CAT 현금승인 시도
                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        // Only the first status-0 entry with a handled type pair is asked. If no
                        // such entry exists, nothing is sent and the popup stays open.
                        if (ActCatlist[key] == 0)
                        {
                            if (key.VANType == 0) // 나이스
                            {
                                if (key.CATType == 0) // 일체형 CAT
                                {
                                    PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                                    break;
                                }
                                else if (key.CATType == 1) // 합체형(USB) CAT
                                {
                                    PosMain.Instance().niceCatHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                                    break;
                                }
                            }
                            if (key.VANType == 1)
                            {
                                if (key.CATType == 0) // 일체형 CAT
                                {
                                    PosMain.Instance().smartRoCATHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                                    break;
                                }
                                else if (key.CATType == 1) // 합체형(USB) CAT
                                {
                                    PosMain.Instance().smartRoVCATHandler.CallMakeCashApprove(key, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, tag, makeflag);
                                    break;
                                }
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("NextCatCashApproveCall Error!!" + ex.ToString());
            }
        }

        /// <summary>
        /// Same failure handling as NextCatCashApproveCall, but the retry is a cash cancel. That
        /// retry needs the ReceiptPaymentModel stored in paymentdic by CashApproveCancelCall or
        /// GetCashNumAndCashApproveCancelCall.
        /// </summary>
        public void NextCatCashApproveCancelCall(CatItem item, string pricestring, string getstringvalue, string taxstring, int numtype, string originsaledate, string appprovenum, object tag, bool makeflag)
        {
            try
            {

                this.Dispatcher.Invoke((Action)(() =>
                {
                    PosMain.Instance().smartRoCATHandler.Owner = this;
                    PosMain.Instance().smartRoVCATHandler.Owner = this;
                    PosMain.Instance().niceCatHandler.Owner = this;

                    int count = 0;

                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        if (key.CATName == item.CATName)
                        {
                            ActCatlist[key] = -1;
                            break;
                        }
                    }

                    //연결 실패 여부 확인
                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        if (ActCatlist[key] == -1)
                        {
                            count++;
                        }
                    }

                    //모든 CAT 연결 실패하면 끊기
                    if (count == ActCatlist.Count)
                    {
                        FunctionConnectFail?.Invoke(this, EventArgs.Empty);
                        this.Close();
                        return;
                    }

                    //다음 CAT 현금승인취소 시도
                    foreach (CatItem key in ActCatlist.Keys)
                    {
                        if (ActCatlist[key] == 0)
                        {
                            // Rebuilds the key from appprovenum and originsaledate. This matches
                            // the stored ConfirmNo plus Saledate key only when the caller passes
                            // those same values.
                            String key2 = appprovenum.Trim() + originsaledate.Trim();
                            // 키가 있는지 확인후
                            if (paymentdic.ContainsKey(key2))
                            {
                                // When the key is missing, no CAT is asked and the loop just runs
                                // through the remaining entries, so the popup stays open.
                                ReceiptPaymentModel receiptPaymentModel = paymentdic[key2];

                                if (key.VANType == 0) //나이스
                                {
                                    if (key.CATType == 0) //일체형 CAT
                                    {
                                        PosMain.Instance().niceCatHandler.CallMakeCashApproveCancel(key, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                                        break;
                                    }
                                    else if (key.CATType == 1) //합체형(USB) CAT
                                    {
                                        PosMain.Instance().niceCatHandler.CallMakeCashApproveCancel(key, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                                        break;
                                    }
                                }
                                if (key.VANType == 1)
                                {
                                    if (key.CATType == 0) //일체형 CAT
                                    {
                                        PosMain.Instance().smartRoCATHandler.CallMakeCashApproveCancel(key, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                                        break;
                                    }
                                    else if (key.CATType == 1) //합체형(USB) CAT
                                    {
                                        PosMain.Instance().smartRoVCATHandler.CallMakeCashApproveCancel(key, receiptPaymentModel, CommonUtil.ChangeEmptytoZero(pricestring), CommonUtil.ChangeEmptytoZero(taxstring), getstringvalue, numtype, originsaledate, appprovenum, tag, makeflag);
                                        break;
                                    }
                                }
                            }


                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("NextCatCashApproveCancelCall Error!!" + ex.ToString());
            }
        }

        /// <summary>
        /// Reloads PosMain.Instance().CATList from SQLite on every call and adds each CAT in use
        /// that ActCatlist does not already contain, with status 0. ContainsKey relies on CatItem's
        /// own equality. Existing entries keep their current status. If the query returns null, the
        /// method still returns true and ActCatlist keeps whatever it held.
        /// </summary>
        public bool MakeActCatList()
        {
            try
            {
                // CatList 가져오기 시도
                PosMain.Instance().CATList = SQLite.Instance().DaoCat.GetCATListData(null);

                // ActCatlist를 채우고 다음 승인 시도하기
                if (PosMain.Instance().CATList != null)
                {
                    // List에서 사용하는 CAT를 체크해서 ActCatlist에 넣기
                    foreach (CatItem item in PosMain.Instance().CATList)
                    {
                        // 사용하는 CAT라면 승인해볼 리스트에 추가하기
                        if (item.UseFlag == true && !ActCatlist.ContainsKey(item))
                        {
                            // A CAT with VANType 1 and CATType 1 is added only when
                            // smartRoVCATHandler reports it installed. Otherwise it is left out
                            // and never tried.
                            if (item.VANType == 1 && item.CATType == 1) //VCAT 인 경우 설치 되었는지 확인
                            {
                                if (PosMain.Instance().smartRoVCATHandler.CheckVCATInstalled())
                                {
                                    ActCatlist.Add(item, 0);
                                }
                            }
                            else
                            {
                                ActCatlist.Add(item, 0);
                            }

                        }
                    }

                    // Reached only when the CAT list loaded. An empty ActCatlist raises
                    // FunctionCATCountZero and makes the caller send nothing.
                    if (ActCatlist.Count == 0)
                    {
                        FunctionCATCountZero.Invoke(this, EventArgs.Empty);
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception here, including one from raising FunctionCATCountZero, is logged
                // and reported as false.
                MakeLog.consoleLog(ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sets the status of the CAT named peername, then lets CheckActCatList decide whether the
        /// popup should close. Statuses -1 and 2 are the ones CheckActCatList counts.
        /// </summary>
        public void ChangeActCatList(string peername, int status)
        {
            try
            {
                // 실패한 CAT는 다시 시도하지 않기
                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (key.CATName == peername)
                    {
                        ActCatlist[key] = status;
                        break;
                    }
                }
                CheckActCatList();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("ChangeActCatList Error!!" + ex.ToString());
            }
        }
        /// <summary>
        /// Marks the reporting CAT as 1. That keeps UserCancelAll from sending it a cancel and
        /// makes ReturnCheckActCatList true, so the Closing handler does not hold the window open.
        /// </summary>
        public void ChangeSuccessActCatList(string peername)
        {
            try
            {
                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (key.CATName == peername)
                    {
                        ActCatlist[key] = 1;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("ChangeSuccessActCatList Error!!" + ex.ToString());
            }
        }
        /// <summary>
        /// Returns true as soon as any CAT has a status other than 0, meaning at least one has
        /// failed, succeeded or been marked busy. An empty ActCatlist returns false.
        /// </summary>
        public bool ReturnCheckActCatList()
        {

            foreach (CatItem key in ActCatlist.Keys)
            {
                if (ActCatlist[key] != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes the popup once no CAT is left at status 0 or 1, meaning every entry is -1 or 2.
        /// If all are -1 it raises FunctionConnectFail; otherwise it raises FunctionTimeOutCall.
        /// </summary>
        public void CheckActCatList()
        {
            int connectfailcount;
            int count;

            try
            {
                int busycount = 0;
                connectfailcount = 0;

                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (ActCatlist[key] == -1)
                    {
                        connectfailcount++;
                    }
                    else if (ActCatlist[key] == 2)
                    {
                        busycount++;
                    }

                }

                // Example: two CATs at {-1, 2} give connectfailcount 1 and busycount 1, so count
                // is 2 and equals the total, which raises FunctionTimeOutCall. With {-1, 0}, count
                // is 1 and nothing happens. An empty ActCatlist gives 0 == 0 and 0 == 0, which
                // raises FunctionConnectFail.
                count = busycount + connectfailcount;
                if (count == ActCatlist.Count)
                {
                    // The events and Close run on the popup's dispatcher, because this method is
                    // reached from ChangeActCatList, which handlers may call from other threads.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        if (connectfailcount == count)
                        {
                            FunctionConnectFail?.Invoke(this, EventArgs.Empty);
                            this.Close();
                            return;
                        }
                        else
                        {
                            FunctionTimeOutCall?.Invoke(this, EventArgs.Empty);
                            this.Close();
                            return;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("CheckActCatList Error!!" + ex.ToString());
            }
        }


        #endregion
        private IntPtr Handleptr = IntPtr.Zero;
        public IntPtr GetHandle()
        {
            return Handleptr;
        }

        /// <summary>
        /// Raises FunctionTimeOutCall and closes on the UI thread. Pending CATs are not cancelled
        /// on this path, and an exception from the event is only logged.
        /// </summary>
        public void ShowTimeOutMessage()
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    FunctionTimeOutCall.Invoke(this, EventArgs.Empty);
                    this.Close();
                    return;
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Reports a CAT error: it cancels every CAT still at status 0, raises FunctionGotError
        /// with the message, then closes. All of this runs on the UI thread. A failure is logged
        /// and also sent through App.CallSentryMessageSend.
        /// </summary>
        public void ShowErrorMessage(string errormessage)
        {
            CATErrorEventArgs errorevnetargs = new CATErrorEventArgs();
            errorevnetargs.ErrorMessage = errormessage;
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UserCancelAll();
                    FunctionGotError.Invoke(this, errorevnetargs);
                    this.Close();
                    return;
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }

        }

        /// <summary>
        /// Passes a cash receipt result back to the UCPay_CashReceiptPopup given as tag and marks
        /// the reporting CAT successful. The popup cancels the other pending CATs and closes even
        /// when tag is null or of another type, and then the reporting CAT stays at status 0 and
        /// also receives UserCancel.
        /// </summary>
        public void UpdateCashData(string peername, object tag, string cardno, string approve, string saledate, string catid, string acquirecode)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (tag != null && tag is UCPay_CashReceiptPopup)
                    {
                        UCPay_CashReceiptPopup origincheckpaymethod = (UCPay_CashReceiptPopup)tag;
                        origincheckpaymethod.UpdateData(cardno, approve, saledate, catid, acquirecode);
                        // Marked successful before UserCancelAll so that this CAT is not sent a
                        // cancel along with the others still at status 0.
                        ChangeSuccessActCatList(peername);
                    }

                    UserCancelAll();
                    this.Close();

                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Records an approved cash payment in App.OrderPage, marks the CAT successful, cancels the
        /// other pending CATs, raises FunctionSucessed and closes. The steps run in that order on
        /// the UI thread.
        /// </summary>
        public void MakeNewCashData(string peername, int price, string cardno, string approve, string saledate, string catid, string acquirecode)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // 결제 실행하면 창 닫기
                    //팁결제 간혹 승인오류가 나면 전처리금 승인이 들어갈 수 있음. 모바일오더는  사후팁은 아직 없음.
                    if (price == PayPrice)
                    {
                        // Example: PayPrice 10000 and ChargePrice 500. An approved price of 10000
                        // records 10000 with 500, while an approved price of 3000 takes the else
                        // branch and records 3000 with 0.
                        App.OrderPage.MakeOrderPayMentCash(price, ChargePrice, cardno, approve, saledate, catid, acquirecode);
                        ChangeSuccessActCatList(peername);
                        UserCancelAll();
                        FunctionSucessed.Invoke(this, EventArgs.Empty);
                        this.Close();
                    }
                    else
                    {
                        App.OrderPage.MakeOrderPayMentCash(price, 0, cardno, approve, saledate, catid, acquirecode);
                        ChangeSuccessActCatList(peername);
                        UserCancelAll();
                        FunctionSucessed.Invoke(this, EventArgs.Empty);
                        this.Close();
                    }
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Records an approved card payment in App.OrderPage, then marks the CAT successful before
        /// UserCancelAll so that only the other pending CATs are cancelled, raises FunctionSucessed
        /// and closes. signdata defaults to an empty string.
        /// </summary>
        public void MakeNewCardData(string peername, int price, string cardno, string cardcpname, int installvalue, string approve, string saledate, string catid, string acquirecode, string signdata = "")
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // 결제 실행하면 창 닫기
                    //usb 페이북의 경우 서명데이터가 catid 에 들어옴
                    App.OrderPage.MakeOrderPayMentCard(price, cardno, cardcpname, installvalue, approve, saledate, catid, acquirecode, signdata); ;
                    ChangeSuccessActCatList(peername);
                    UserCancelAll();
                    FunctionSucessed.Invoke(this, EventArgs.Empty);
                    this.Close();

                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Same sequence as MakeNewCardData, but the payment is recorded through
        /// MakeOrderPayMentICCard.
        /// </summary>
        public void MakeNewICCardData(string peername, int price, string cardno, string cardcpname, int installvalue, string approve, string saledate, string catid, string acquirecode, string signdata = "")
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // 결제 실행하면 창 닫기
                    //usb 페이북의 경우 서명데이터가 catid 에 들어옴
                    App.OrderPage.MakeOrderPayMentICCard(price, cardno, cardcpname, installvalue, approve, saledate, catid, acquirecode, signdata);
                    ChangeSuccessActCatList(peername);
                    UserCancelAll();
                    FunctionSucessed.Invoke(this, EventArgs.Empty);
                    this.Close();

                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }
        /// <summary>
        /// Completes a cash cancellation. It finds the original payment under originapprove plus
        /// originsaledate, passes the result to the UCPay_CashCancelReceiptPopup held in the
        /// model's Tag, and closes. When the key is not in paymentdic, nothing happens and the
        /// popup stays open.
        /// </summary>
        public void MakeNewMinusCashData(string peername, int price, string cardno, string cardcpname, int installvalue, string originapprove, string originsaledate, string approve, string saledate, string catid, string acquirecode)
        {
            try
            {
                String key2 = originapprove.Trim() + originsaledate.Trim();
                if (paymentdic.ContainsKey(key2))
                {
                    ReceiptPaymentModel receiptPaymentModel = paymentdic[key2];

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // 취소 실행하면 창 닫기
                        if (receiptPaymentModel.Tag != null && receiptPaymentModel.Tag is UCPay_CashCancelReceiptPopup)
                        {
                            UCPay_CashCancelReceiptPopup origincheckpaymethod = (UCPay_CashCancelReceiptPopup)receiptPaymentModel.Tag;
                            origincheckpaymethod.SaveData(receiptPaymentModel, price, cardno, cardcpname, installvalue, approve, saledate, catid, acquirecode);
                            ChangeSuccessActCatList(peername);
                        }

                        UserCancelAll();

                        this.Close();

                    }));

                    // The entry is removed only after the synchronous dispatcher call has
                    // finished, so a second callback for the same key finds nothing and does
                    // nothing.
                    paymentdic.Remove(key2);
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Completes a card cancellation. It looks up the payment stored by CardApproveCancelCall,
        /// hands the result to the UCPay_CardCancelPopup held in the model's Tag, cancels the
        /// remaining pending CATs and closes. A missing key leaves the popup open.
        /// </summary>
        public void MakeNewMinusCardData(string peername, int price, string cardno, string cardcpname, int installvalue, string origapprdate, string approve, string saledate, string catid, string acquirecode, string signdata = "")
        {
            try
            {
                // Built as cardno's first six characters plus approve plus origapprdate. It
                // matches the stored key only when those equal the original CardNo prefix,
                // ConfirmNo and Saledate. A cardno shorter than six characters throws, and the
                // catch below logs it.
                String key2 = cardno.Substring(0, 6) + approve.Trim() + origapprdate.Trim();
                if (paymentdic.ContainsKey(key2))
                {
                    ReceiptPaymentModel receiptPaymentModel = paymentdic[key2];

                    // Removed before the UI work, so the entry is gone even if SaveData or Close
                    // then throws.
                    paymentdic.Remove(key2);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // 취소 실행하면 창 닫기
                        if (receiptPaymentModel.Tag != null)
                        {
                            if (receiptPaymentModel.Tag is UCPay_CardCancelPopup)
                            {
                                UCPay_CardCancelPopup origincheckpaymethod = (UCPay_CardCancelPopup)receiptPaymentModel.Tag;
                                origincheckpaymethod.SaveData(receiptPaymentModel, price, cardno, cardcpname, installvalue, approve, saledate, catid, acquirecode, signdata);
                                ChangeSuccessActCatList(peername);
                            }
                        }

                        UserCancelAll();

                        this.Close();

                    }));
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Sends UserCancel only to CATs still at status 0, routed by VANType and CATType the same
        /// way as the approval calls. Failed, successful and busy CATs are left alone. Exceptions
        /// are logged and stop the loop.
        /// </summary>
        public void UserCancelAll()
        {
            try
            {
                foreach (CatItem key in ActCatlist.Keys)
                {
                    if (ActCatlist[key] == 0)
                    {
                        if (key.VANType == 0) //나이스
                        {
                            if (key.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().niceCatHandler.UserCancel(key);
                            }
                            else if (key.CATType == 1) //합체형(USB) CAT
                            {
                                PosMain.Instance().niceCatHandler.UserCancel(key);
                            }
                        }

                        if (key.VANType == 1)
                        {
                            if (key.CATType == 0) //일체형 CAT
                            {
                                PosMain.Instance().smartRoCATHandler.UserCancel(key);
                            }
                            else if (key.CATType == 1) //합체형(USB) CAT
                            {
                                PosMain.Instance().smartRoVCATHandler.UserCancel(key);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            return;
        }
        /// <summary>
        /// Original payments waiting for a cancel result, keyed by ConfirmNo plus Saledate (with a
        /// six-character card prefix for card cancels). Entries are added by the cancel call
        /// methods and removed by MakeNewMinusCashData and MakeNewMinusCardData.
        /// </summary>
        Dictionary<String, ReceiptPaymentModel> paymentdic = new Dictionary<String, ReceiptPaymentModel>();
        /// <summary>
        /// Status of each CAT in use: 0 waiting or not yet tried, -1 failed, 1 succeeded, 2 counted
        /// as busy by CheckActCatList. Entries are added only by MakeActCatList and are not removed
        /// in this class, so statuses carry over between calls on the same popup.
        /// </summary>
        Dictionary<CatItem, int> ActCatlist = new Dictionary<CatItem, int>();
        #region #.초기화

        //타이틀바 닫기버튼 => 닫기 / 메시지박스 버튼 ""취소"" 버튼
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Maps the cancel click to No or Cancel only for YesNo and OKCancel. Any other button
            // type keeps the current Result, which starts as Cancel.
            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.No;
                    break;
            }
            // cancelclick must be set before Close so that the Closing handler sees it.
            // UserCancelAll runs first but does not change any status. If every CAT is still at 0,
            // the handler therefore holds the window open until a CAT answers.
            cancelclick = true;
            UserCancelAll();
            this.Close();
        }

        //메시지박스의 "확인" 또는 "예" 버튼
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // OK or Yes is set only for OKCancel and YesNo. With the OK-only layout, Result stays
            // Cancel.
            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.Yes;
                    break;
            }
            // Even the OK button cancels the CATs still at status 0 before closing. cancelclick
            // stays false, so the close is never held open.
            UserCancelAll();
            this.Close();
        }

        //키보드 키 입력 이벤트 처리
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled, so no key press reaches the popup's controls. Only
            // Enter, Space and Escape do anything.
            e.Handled = true;
            //엔터 키, 스페이스 키 => 왼쪽 버튼
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // Enter or Space picks the affirmative result for every layout, OK for OK-only
                // included. The key paths close without calling UserCancelAll or setting
                // cancelclick.
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        Result = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.YesNo:
                        Result = MessageBoxResult.Yes;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        Result = MessageBoxResult.Yes;
                        break;
                    default:
                        Result = MessageBoxResult.OK;
                        break;
                }
                this.Close();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape picks the negative result, No for YesNo and Cancel for all other layouts,
                // then closes the same way as Enter.
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        Result = MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    default:
                        Result = MessageBoxResult.Cancel;
                        break;
                }
                this.Close();
            }
        }

        //메시지 박스 버튼 종류
        private void DisplayButtons(MessageBoxButton button)
        {
            // The two flags jointly select the layout: OK gives a single button with OK wording,
            // OKCancel gives two OK and Cancel buttons, YesNo gives two Yes and No buttons, and
            // any other type gives a single button with isOkCancel false.
            _buttonType = button;
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    isSingleButtonVisible = false;
                    isOkCancel = true;
                    break;
                case MessageBoxButton.YesNo:
                    isSingleButtonVisible = false;
                    isOkCancel = false;
                    break;
                case MessageBoxButton.OK:
                    isSingleButtonVisible = true;
                    isOkCancel = true;
                    break;
                default:
                    isSingleButtonVisible = true;
                    isOkCancel = false;
                    break;
            }
        }

        //메시지박스 이미지
        private void DisplayImage(MessageBoxImage image)
        {
            //이미지 표시 하지 않는 경우
            if (image == MessageBoxImage.None)
                return;

            System.Drawing.Icon msgIcon;

            //아이콘 반환
            switch (image)
            {
                // Because MessageBoxImage.Warning, Error and Stop share values with Exclamation
                // and Hand, they land in the same cases. Information shares its value with
                // Asterisk, and that case and the default both give the Information icon.
                case MessageBoxImage.Exclamation:
                    msgIcon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    msgIcon = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Asterisk:
                    msgIcon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    msgIcon = SystemIcons.Question;
                    break;
                default:
                    msgIcon = SystemIcons.Information;
                    break;
            }

            // The System.Drawing icon is converted with ToImageSource before WPF can show it, and
            // the image is made visible again in case init had collapsed it.
            Image_MessageBox.Source = msgIcon.ToImageSource();
            Image_MessageBox.Visibility = Visibility.Visible;
        }
        #endregion

    }
}
