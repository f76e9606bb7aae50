/*
 * Defines data objects for WPF binding. Amount strings are cut to their integer part and combined
 * into display text, some of it chosen by the global membership type in Util.PosInfo. Selectable
 * items raise change notifications through ViewModelBase, and commands are built lazily from
 * delegates that must be assigned before the command is first read. PrinterItem mirrors its bool
 * switches into 0/1 fields used for JSON and calls back into an owning UCPrinterSetting page,
 * which also disables its button for about one second after a use-flag change.
 */
using log4net;
using Newtonsoft.Json;
using EVTELIN.Common;
using EVTELIN.Common.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace EVTELIN.Items
{
    /// <summary>
    /// A customer's order-history row; its amount strings may carry a decimal part that the getters
    /// drop.
    /// </summary>
    public class CustOrderListItem
    {
        private string _saveAmt;
        private string _useAmt;
        private string _payReqAmt;
        public string orderSeq { get; set; }
        public string orderDate { get; set; }
        public string finCd { get; set; }
        public string finName { get; set; }
        public long amount { get; set; }
        public string isCancel { get; set; }
        public string isCancelable { get; set; }
        public string mmbsType { get; set; }
        /// <summary>
        /// The getter keeps only the text before the first '.', e.g. "1500.00" reads as "1500" and
        /// "1500" stays unchanged; null stays null, so the checks below treat it as absent.
        /// </summary>
        public string saveAmt
        {
            get
            {
                return _saveAmt == null ? null : _saveAmt.Split('.').First();
            }
            set
            {
                _saveAmt = value;
            }
        }
        public string useAmt
        {
            get
            {
                return _useAmt == null ? null : _useAmt.Split('.').First();
            }
            set
            {
                _useAmt = value;
            }
        }
        public string couponUseCnt { get; set; }
        public string installment { get; set; }
        public string orderState { get; set; }

        /// <summary>
        /// Chosen by the global Util.PosInfo.MmbsType, not by this row's mmbsType. For "P", saveAmt
        /// "1200.0" and useAmt "300" give "+" + InsertComma("1200") + "/-" + InsertComma("300");
        /// for "S" the used part is the coupon count between CAPTION_COUPON and
        /// CAPTION_STAMPSTRING. Values that are "0" or empty are left out, and any other type
        /// yields an empty string.
        /// </summary>
        public string UseOrStackAmount
        {
            get
            {
                string result = "";

                if ("P".Equals(EVTELIN.Common.Utility.Util.PosInfo.MmbsType))
                {
                    if (!"0".Equals(this.saveAmt) && !string.IsNullOrEmpty(this.saveAmt))
                    {
                        result = "+" + Util.InsertComma(this.saveAmt);
                    }

                    if (!"0".Equals(this.useAmt) && !string.IsNullOrEmpty(this.useAmt))
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            // The slash is added only when a saved part already exists, so a
                            // use-only row starts with "-" and no separator.
                            result += "/";
                        }
                        
                        result = result + "-" + Util.InsertComma(this.useAmt);
                    }
                }
                else if ("S".Equals(EVTELIN.Common.Utility.Util.PosInfo.MmbsType))
                {
                    if (!"0".Equals(this.saveAmt) && !string.IsNullOrEmpty(this.saveAmt))
                    {
                        result = "+" + Util.InsertComma(this.saveAmt);
                    }

                    if (!"0".Equals(this.couponUseCnt) && !string.IsNullOrEmpty(this.couponUseCnt))
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            result += "/";
                        }

                        result = result + "-" + Veldevel.Globalization.Message.CAPTION_COUPON + Util.InsertComma(this.couponUseCnt) + Veldevel.Globalization.Message.CAPTION_STAMPSTRING;
                    }
                }

                return result;
            }
            // The setter discards any value; the text is recomputed on every read.
            private set { }
        }

        public bool IsUsed
        {
            get
            {
                // A row counts as used when saveAmt or couponUseCnt holds any text, even "0";
                // useAmt is not consulted.
                return !string.IsNullOrEmpty(this.saveAmt) || !string.IsNullOrEmpty(this.couponUseCnt)
                     ? true
                     : false;
            }
        }

        public string CancelStatus
        {
            get
            {
                // isCancelable is checked first, so a row with both flags "Y" reports "CC";
                // comparisons are exact and case-sensitive, so "y" or null fall through to "NC".
                if ("Y".Equals(isCancelable)) {
                    return "CC";    //부분 취소 가능
                } else if ("Y".Equals(isCancel)) {
                    return "CD";    //부분 취소한 경우
                } else {
                    return "NC";    //부분 취소 불가능
                }
            }
            private set { }
        }

        public bool CanPrint
        {
            get
            {
                // Printing is blocked only when isCancelable is exactly "Y"; null or any other
                // value allows it.
                return "Y".Equals(isCancelable) ? false : true;
            }
            private set
            {
            }
        }

        public string payReqAmt
        {
            get
            {
                // Same decimal cut as saveAmt but without comma insertion, unlike
                // OrderListItem.payReqAmt.
                return _payReqAmt == null ? null : _payReqAmt.Split('.').First();
            }
            set
            {
                _payReqAmt = value;
            }
        }
    }

    public class DateItem
    {
        public string Value { get; set; }
        public string DateString { get; set; }
    }

    public class DateTypeItem
    {
        public string Value { get; set; }
        public string DateType { get; set; }
        public string DateTypeString { get; set; }
    }

    public class FixedCodeItem
    {
        public string Value { get; set; }
        public string fixedCode { get; set; }
    }

    class InstallmentItem
    {
        public string Installment { get; set; }
        public string Value { get; set; }
    }

    public class MerchantItem : Veldevel.ViewModel.ViewModelBase
    {
        public long id { get; set; }
        public string name { get; set; }
        public string address { get; set; }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        public string MerchantName
        {
            // MerchantName and name share one value; only assigning through MerchantName raises a
            // notification, so setting name directly leaves bound text unrefreshed, and the same
            // holds for address and MerchantAddr.
            get { return name; }
            set {
                name = value;
                OnPropertyChanged("MerchantName"); 
            }
        }
        public string MerchantAddr
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged("MerchantAddr");
            }
        }
    }

    public class MmbsStatItem
    {
        public string statDate { get; set; }
        public long saveCnt { get; set; }
        public long useCnt { get; set; }
        public long saveAmt { get; set; }
        public long useAmt { get; set; }
        public int couponUseCnt { get; set; }
    }

    public class NoticeItem
    {
        public string noticeSeq { get; set; }
        public string noticeTitle { get; set; }
        public string regDate { get; set; }
    }

    /// <summary>
    /// Unlike CustOrderListItem, amount is a trimmed string here and UsedOrStackAmount is a plain
    /// stored value, not computed.
    /// </summary>
    public class OrderListItem
    {

        private string _amount;
        private string _useAmt;
        private string _saveAmt;
        private string _payReqAmt;
        public string orderDate_Seq { get; set; }
        public string orderSeq { get; set; }

        public string orderDate { get; set; }
        public string finCd { get; set; }
        public string finName { get; set; }
        /// <summary>
        /// Read-only alias that always returns finName.
        /// </summary>
        public string cardsaName {get {
            return finName;
        } }
        public string orderState { get; set; }
        public string amount
        {
            get
            {
                return _amount == null ? null : _amount.Split('.').First();
            }
            set 
            {
                _amount = value;
            }
        }
        public string isCancel { get; set; }
        public string mmbsType { get; set; }
        public string isCancelable { get; set; }
        public string saveAmt
        {
            get
            {
                return _saveAmt == null ? null : _saveAmt.Split('.').First();
            }
            set
            {
                _saveAmt = value;
            }
        }
        public string useAmt
        {
            get
            {
                return _useAmt == null ? null : _useAmt.Split('.').First();
            }
            set
            {
                _useAmt = value;
            }
        }
        public string couponUseCnt { get; set; }
        public string UsedOrStackAmount { get; set; }
        public string installment { get; set; }

        public string payReqAmt
        {
            get
            {
                // Cuts at the first '.' and then hands the text, or null, to Util.InsertComma, so
                // this getter returns display-formatted text.
                return Util.InsertComma(_payReqAmt == null ? null : _payReqAmt.Split('.').First());
            }
            set
            {
                _payReqAmt = value;
            }
        }

        public string payTransSerial { get; set; }
    }


    public class PayTypeItem : Veldevel.ViewModel.ViewModelBase
    {
        public string code { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public int count { get; set; }


        public string PayTypeCount
        {
            get
            {
                return count.ToString();
            }
        }

        public Action<object> ShowInfo;
        private ICommand _ShowInfoCommand;
        public ICommand ShowInfoCommand
        {
            get
            {
                // Created on first read from whatever ShowInfo holds at that moment and then
                // cached; assigning ShowInfo later has no effect, so set it before any binding
                // reads the command.
                return _ShowInfoCommand ?? (_ShowInfoCommand = new Veldevel.Common.RelayCommand(ShowInfo));
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }

    public class PosMappingItem
    {
        public string posSeq { get; set; }
        public string fixedCode { get; set; }
    }

    public class PrinterItem : INotifyPropertyChanged
    {
        #region MyRegion
        /// <summary>
        /// One timer per item, reused by every TimerStart call to restore ButtonEnableFlag.
        /// </summary>
        private readonly DispatcherTimer ButtonStatetimer = new DispatcherTimer();
        #endregion
        [JsonProperty("printerseq")]
        public int PrinterSeq { get; set; }


        [JsonProperty("printername")]
        public string PrinterName { get; set; }

        [JsonProperty("printerport")]
        public string PrinterPort { get; set; }

        [JsonProperty("baudrate")]
        public string BaudRate { get; set; }

        /// <summary>
        /// The JSON name printreceipt maps to this private int; the PrintReceipt setter keeps it at
        /// 1 or 0, but filling it from JSON leaves the bool unchanged, so PrintReceipt reads false
        /// until it is assigned.
        /// </summary>
        [JsonProperty("printreceipt")]
        private int _printreceiptint;
        private bool _PrintReceipt;
        public int PrintReceiptInt
        {
            get { return _printreceiptint; }
        }
        public bool PrintReceipt
        {
            get { return this._PrintReceipt; }
            set
            {
                _PrintReceipt = value;
                if (_PrintReceipt)
                {
                    _printreceiptint = 1;
                }
                else
                    _printreceiptint = 0;
            }
        }
        public string PrintReceiptString
        {
            get
            {
                // Korean yes/no display text taken from the bool, not from the int field.
                return PrintReceipt ? "예" : "아니오";
            }
        }

        /// <summary>
        /// Same pairing as printreceipt: the PrintOrderSheet setter writes 1 or 0 here for the
        /// printorder JSON field.
        /// </summary>
        [JsonProperty("printorder")]
        private int _printorderint;
        private bool _PrintOrderSheet;
        public int PrintOrderInt
        {
            get { return _printorderint; }
        }
        public bool PrintOrderSheet
        {
            get { return this._PrintOrderSheet; }
            set
            {
                _PrintOrderSheet = value;
                if (_PrintOrderSheet)
                {
                    _printorderint = 1;
                }
                else
                    _printorderint = 0;
            }
        }
        public string PrintOrderSheetString
        {
            get
            {
                return PrintOrderSheet ? "예" : "아니오";
            }
        }

        [JsonProperty("printertype")]
        public int PrinterType { get; set; }
        
        public string PrinterCommand { get; set; }

        public string RadioGroupName { get; set; }

        private ICommand _EditPrinterCommand;

        public ICommand EditPrinterCommand
        {
            get
            {
                // Built once on first read and bound to this item's EditPrinter.
                return _EditPrinterCommand
               ?? (_EditPrinterCommand = new Veldevel.Common.RelayCommand2(EditPrinter));
            }

        }

        /// <summary>
        /// _UseFlag starts true while this int starts at 0, so UseFlagInt and the useflag JSON
        /// field read 0 until UseFlag is first assigned.
        /// </summary>
        [JsonProperty("useflag")]
        private int _useflagint;
        private bool _UseFlag = true;

        public int UseFlagInt
        {
            get { return _useflagint; }
        }
        public bool UseFlag
        {
            get { return _UseFlag; }
            set
            {
                // Order of steps: the int is updated, then UpdateUseFlag reports PrinterSeq and
                // the new flag to the owner page and disables the button, and only then are
                // bindings notified.
                this._UseFlag = value;
                if (_UseFlag)
                {
                    _useflagint = 1;
                }
                else
                    _useflagint = 0;
                this.UpdateUseFlag();
                OnPropertyChanged("UseFlag");
            }

        }

        private bool _ButtonEnableFlag = true;
        public bool ButtonEnableFlag
        {
            get { return _ButtonEnableFlag; }
            set
            {
                _ButtonEnableFlag = value;
                OnPropertyChanged("ButtonEnableFlag");
            }

        }
        /// <summary>
        /// DeleteFlag writes 1 or 0 here for the deleteflag JSON field; unlike UseFlag, changing it
        /// does not contact the owner page.
        /// </summary>
        [JsonProperty("deleteflag")]
        private int _deleteflagint;
        private bool _DeleteFlag;
        public int DeleteFlagInt
        {
            get { return _deleteflagint; }
        }
        public bool DeleteFlag
        {
            get { return _DeleteFlag; }
            set
            {
                this._DeleteFlag = value;
                if (_DeleteFlag)
                {
                    _deleteflagint = 1;
                }
                else
                    _deleteflagint = 0;
                OnPropertyChanged("DeleteFlag");
            }
        }

        [JsonProperty("add_date")]
        public string Add_date
        {
            get;
            set;
        }

        [JsonProperty("mod_date")]
        public string Mod_date
        {
            get;
            set;
        }

        /// <summary>
        /// EditPrinter and UpdateUseFlag act only when this is a UCPrinterSetting and do nothing
        /// otherwise.
        /// </summary>
        public object Owner
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public void EditPrinter()
        {
            var owner = this.Owner as Veldevel.Views.Pages.Configs.UCPrinterSetting;
            if (owner != null)
            {
                // Passes both the sequence number and this item to the owner's edit popup.
                owner.EditPrinterPopup(PrinterSeq, this);
            }
        }

        public void UpdateUseFlag()
        {
            var owner = this.Owner as Veldevel.Views.Pages.Configs.UCPrinterSetting;
            if (owner != null)
            {
                owner.UpdateUseFlag(PrinterSeq, UseFlag);
                // The button is disabled only after the owner has been told, and only when an
                // owner exists.
                TimerStart();
            }
        }
        public void TimerStart()
        {
            

            // Disables the button now and schedules a re-enable about one second later on the
            // dispatcher of the thread that created the item.
            this.ButtonEnableFlag = false;
            this.ButtonStatetimer.Interval = TimeSpan.FromSeconds(1);
            this.ButtonStatetimer.Tick += this.ButtonStatetimer_Tick;
            this.ButtonStatetimer.Start();
        }

        private void ButtonStatetimer_Tick(object sender, EventArgs e)
        {
            // Unsubscribing and stopping on the first tick makes the timer fire once per start.
            this.ButtonEnableFlag = true;
            this.ButtonStatetimer.Tick -= this.ButtonStatetimer_Tick;
            this.ButtonStatetimer.Stop();
        }
    }

    public class SalesListItem
    {
        private string _salesAmt;
        public string salesDate { get; set; }
        public string salesAmt
        {
            get
            {
                // The getter splits the stored text directly, so salesAmt must be assigned before
                // it is read; e.g. "98000.0" reads as "98000".
                return _salesAmt.Split('.').First();
            }
            set
            {
                _salesAmt = value;
            }
        }
        public string salesCnt { get; set; }
    }

    public class SearchCustomerItem
    {
        public string custSeq { get; set; }
        public string custName { get; set; }
        public string custTelNo { get; set; }
    }

    public class TermItem : Veldevel.ViewModel.ViewModelBase
    {
        public string type { get; set; }
        public string title { get; set; }
        /// <summary>
        /// TermsTitle and IsEssential are read-only views of title and mandatory and raise no
        /// change notifications of their own.
        /// </summary>
        public string TermsTitle
        {
            get { return title; }
        }
        public int sorting { get; set; }
        public bool mandatory { get; set; }
        public bool IsEssential
        {
            get { return mandatory; }
        }

        public void ForceChecked(bool isChecked)
        {
            // Changes the check state and notifies bindings without calling OnChecked, unlike the
            // IsChecked setter.
            this._IsChecked = isChecked;

            this.OnPropertyChanged("IsChecked");

        }

        public Action<object> ShowMore { get; set; }
        public Action OnChecked { get; set; }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // The new value is stored before OnChecked runs, so the callback sees it; the
                // callback fires on every assignment, even when the value does not change.
                _IsChecked = value;

                if (this.OnChecked != null)
                {
                    this.OnChecked();
                };

                this.OnPropertyChanged("IsChecked");
            }
        }

        private ICommand _ShowMoreCommand;
        public ICommand ShowMoreCommand
        {
            get
            {
                // Built and cached like PayTypeItem.ShowInfoCommand, so ShowMore must be assigned
                // before the command is first read.
                return _ShowMoreCommand ?? (_ShowMoreCommand = new Veldevel.Common.RelayCommand(ShowMore));
            }
        }
    }
}
