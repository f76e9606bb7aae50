/*
 * Drives a multi-step POS registration wizard in WPF. One view model is set as the DataContext of
 * each step page and moves through one of two fixed page arrays by index. A merchant and business
 * number check decides whether the first-time list or the re-registration list is used. Later
 * steps either open the POS with the server (DoRegister) or reopen it (ReqPasswordAuth, DoReOpen).
 * Server calls are asynchronous with callbacks, and navigation from a callback is pushed onto the
 * UI dispatcher. A successful registration wipes local SQLite data, saves the fixed code and
 * registered flag, writes merchant info and uploads system data, and leaving the wizard replaces
 * the main page with a new LoginPage.
 */
using log4net;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Globalization;
using Veldevel.EVTELIN.Common;
using Veldevel.ServerAPI;
using static Veldevel.ServerAPI.ServerAPIClass;
using Veldevel.ViewModel.User;
using Veldevel.Views.Pages;
using Veldevel.Views.Pages.Regist;
using Veldevel.Views.Popups;
using EVTELIN.Common;
using EVTELIN.Common.Utility;
using EVTELIN.ApiModel.Register.Req;
using EVTELIN.ApiModel.Register.Res;
using EVTELIN.Items;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Veldevel.ViewModel.Pages
{
    public class RegistPageViewModel : PageViewModelBase
    {
        

        /// <summary>
        /// During navigation CurrentSubPage holds the page being left, and its NavigationService
        /// performs the move. Setting the same page again raises no change notification.
        /// </summary>
        private Page _currentSubPage;
        public Page CurrentSubPage
        {
            get => _currentSubPage;
            set
            {
                if (_currentSubPage == value)
                    return;

                _currentSubPage = value;
                OnPropertyChanged("CurrentSubPage");
            }
        }
        /// <summary>
        /// TargetPage is the page being shown. Every step method copies it into CurrentSubPage
        /// before choosing the next one, so it must not be null once a constructor has run.
        /// </summary>
        private Page _targetPage = null;
        public Page TargetPage
        {
            get => _targetPage;
            set
            {
                if (_targetPage == value)
                    return;

                _targetPage = value;
                OnPropertyChanged("TargetPage");
            }
        }

        /// <summary>
        /// Static, so these two page objects are shared by both step arrays and by every instance
        /// of this view model. Each instance reassigns their DataContext when it navigates to them.
        /// </summary>
        private static readonly RegPage_StartPage registerInfo_View = new RegPage_StartPage();

        private static readonly Terms registerTerms_View = new Terms();

        /// <summary>
        /// Sent as posName in the open request built by DoRegister.
        /// </summary>
        private string _PosName = null;
        public string PosName
        {
            get => _PosName;
            set
            {
                _PosName = value;
                OnPropertyChanged("PosName");
            }
        }

        public object pageobj { get; set; }

        private string strSonarTemp { get; set; } = string.Empty;

        /// <summary>
        /// First-time registration steps: index 0 start, 1 terms, 2 merchant check, 3 password, 4
        /// finish. SendNextView past index 4 goes to the login page.
        /// </summary>
        private readonly Page[] RegisterViewList = { registerInfo_View, registerTerms_View, new RegPage_MerchantnoConfirm(), new RegPage_MakePW(false), new RegPage_FinishConfirm() };
        /// <summary>
        /// Re-registration steps, chosen when the server reports the merchant as already opened.
        /// They add a download step at index 4, so the finish page sits at index 5.
        /// </summary>
        private readonly Page[] RegisterAgainViewList = { registerInfo_View, registerTerms_View, new RegPage_MerchantnoConfirm(), new RegPage_MakePW(true), new RegPage_PosInfoDownload(), new RegPage_FinishConfirm() };

        private readonly bool IsPaswordReset = false;

        /// <summary>
        /// Starts on the first page and loads the terms. Dispatcher.Invoke runs SettingTermdata
        /// synchronously when the constructor is already on the UI thread.
        /// </summary>
        public RegistPageViewModel(UIElement modalParent) : base(modalParent)
        {
            _currentViewIndex = 0;
            viewList = RegisterViewList;
            CurrentSubPage = viewList[_currentViewIndex];
            CurrentSubPage.DataContext = this;
            this.TargetPage = CurrentSubPage;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SettingTermdata();
            }));
        }
        /// <summary>
        /// Same setup, but it records the reset flag that forces IsRegisterMode to false. The
        /// first-time step list is used here too until the merchant check swaps it.
        /// </summary>
        public RegistPageViewModel(UIElement modalParent, bool isPaswordReset) : base(modalParent)
        {
            IsPaswordReset = isPaswordReset;
            _currentViewIndex = 0;
            viewList = RegisterViewList;
            CurrentSubPage = viewList[_currentViewIndex];
            CurrentSubPage.DataContext = this;
            this.TargetPage = CurrentSubPage;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SettingTermdata();
            }));
        }

        public bool IsRegisterMode
        {
            // Worked: index 0 or 1 gives false, 2 to 4 gives true, and 5 gives false. With
            // IsPaswordReset set the result is false at every index. The setter ignores its value
            // and only raises the notification, so bindings re-read this getter.
            get => (IsPaswordReset) ? false : (currentViewIndex > 1 && currentViewIndex != 5) ? true : false;

            set
            {
                OnPropertyChanged("IsRegisterMode");
            }
        }

        //커스텀 팝업 설정 관련
        private ContentControl _popupOpenCtrl = null;
        public ContentControl PopupOpenControl
        {
            get => _popupOpenCtrl;
            set
            {
                _popupOpenCtrl = value;
                OnPropertyChanged("PopupOpenControl");
            }
        }
        private bool _popupOpenVis = false;
        public bool PopupOpenVisibility
        {
            get => _popupOpenVis;
            set
            {
                _popupOpenVis = value;
                OnPropertyChanged("PopupOpenVisibility");
            }
        }

        private Page _RegisterView = null;
        public Page RegisterView
        {
            get
            {
                return _RegisterView;
            }

            set
            {
                _RegisterView = value;
                OnPropertyChanged("RegisterView");
            }
        }


        /// <summary>
        /// Position in viewList of the page held by TargetPage.
        /// </summary>
        private int _currentViewIndex = 0;
        private int currentViewIndex
        {
            get
            {
                return _currentViewIndex;
            }

            set
            {
                _currentViewIndex = value;
                OnPropertyChanged("currentViewIndex");
            }
        }

        /// <summary>
        /// Either RegisterViewList or RegisterAgainViewList. It is replaced by the merchant check
        /// and by SettingMerchantNoConfirmView.
        /// </summary>
        private Page[] viewList;

        private string _Bizno = string.Empty;
        public string Bizno
        {
            get
            {
                // Strips hyphens and outer spaces on read: "123-45-67890 " gives "1234567890". The
                // raw text stays in the field for binding.
                return _Bizno.Replace("-", string.Empty).Trim(); 
            }

            set
            {
                _Bizno = value;
                OnPropertyChanged("Bizno");
            }
        }

        private string _Telno = string.Empty;
        public string Telno
        {
            get
            {
                return _Telno.Replace("-", string.Empty).Trim();
            }

            set
            {
                _Telno = value;
                OnPropertyChanged("Telno");
            }
        }

        /// <summary>
        /// Set from the merchant check result. When true, the upload commands other than
        /// UploadStoreCodeCommand do nothing.
        /// </summary>
        private bool IsOpened = false;
        /// <summary>
        /// Set when the server marks an opened merchant as legacyPcpos. It makes ReqPasswordAuth
        /// log in with the password instead of calling the reopen API.
        /// </summary>
        private bool ReOpenFromLegacy = false;
        private string LegacyPassword = string.Empty;

        private string _PosPassWord1 = null;
        private string _PosPassWord2 = null;
        public string PosPassWord1
        {
            get => _PosPassWord1;
            set
            {
                _PosPassWord1 = value;
                OnPropertyChanged("PosPassWord1");
            }
        }
        public string PosPassWord2
        {
            get => _PosPassWord2;
            set
            {
                _PosPassWord2 = value;
                OnPropertyChanged("PosPassWord2");
            }
        }

        private Merchant _TargetMerchant = null;
        public Merchant TargetMerchant
        {
            get
            {
                return _TargetMerchant;
            }
            set
            {
                _TargetMerchant = value;
                OnPropertyChanged("TargetMerchant");
            }
        }
        private string _MerchantCount = string.Empty;
        public string MerchantCount
        {
            get
            {
                return _MerchantCount;
            }
            set
            {
                _MerchantCount = value;
                OnPropertyChanged("MerchantCount");
            }
        }
        /// <summary>
        /// Filled from the merchant check. The matching public properties normalise these on read.
        /// </summary>
        private string _TargetFixedCode = string.Empty;
        private string _TargetMerchantNo = string.Empty;
        private string _TargetBusinessNo = string.Empty;
        private string _TargetStoreCode = string.Empty;


        private List<MerchantItem> _MerchantList = null;
        public List<MerchantItem> MerchantList
        {
            get => _MerchantList;
            set
            {
                _MerchantList = value;
                OnPropertyChanged("MerchantList");
            }
        }

        /// <summary>
        /// Each command is created on first read and cached in its field.
        /// </summary>
        private ICommand _CheckAllCommand;
        public ICommand CheckAllCommand => _CheckAllCommand ?? (_CheckAllCommand = new RelayCommand2(CheckAll));

        private ICommand _RequestMerchantNoCommand;
        public ICommand RequestMerchantNoCommand => _RequestMerchantNoCommand ?? (_RequestMerchantNoCommand = new RelayCommand2(SettingMerchantNoRequestView));

        private ICommand _DoneMerchantNoCommand;
        public ICommand DoneMerchantNoCommand => _DoneMerchantNoCommand ?? (_DoneMerchantNoCommand = new RelayCommand2(SettingMerchantNoConfirmView));

        /// <summary>
        /// Backing value for IsCheckAll. CheckAll pushes whatever value this holds when the command
        /// runs.
        /// </summary>
        private bool checkAll = false;

        private void CheckAll()
        {
            // Does nothing until the terms list has arrived from the server.
            if (TermsList == null)
                return;

            foreach (var term in TermsList)
            {
                term.ForceChecked(checkAll);
            }
        }

        /// <summary>
        /// Called by each term when its check changes. IsCheckAll becomes true only when every term
        /// is checked, so an empty list also yields true; the first unchecked term ends the scan.
        /// </summary>
        private void ObserveCheckAll()
        {
            if (TermsList == null)
                return;

            foreach (var term in TermsList)
            {
                if (!term.IsChecked)
                {
                    IsCheckAll = false;
                    return;
                }
            }
            IsCheckAll = true;
        }

        private List<TermItem> _TermsList = null;
        public List<TermItem> TermsList
        {
            get => _TermsList;
            set
            {
                _TermsList = value;
                OnPropertyChanged("TermsList");
            }
        }

        public bool IsCheckAll
        {
            get => checkAll;
            set
            {
                checkAll = value;
                OnPropertyChanged("IsCheckAll");
            }
        }

        private ICommand _StartRegistrationCommand;
        public ICommand StartRegistrationCommand => _StartRegistrationCommand ?? (_StartRegistrationCommand = new RelayCommand2(SendNextView));

        private ICommand _BackToLoginCommand;
        public ICommand BackToLoginCommand => _BackToLoginCommand ?? (_BackToLoginCommand = new RelayCommand2(NavigateLoginPage));

        private ICommand _RegisterToStep1Command;
        public ICommand RegisterToStep1Command => _RegisterToStep1Command ?? (_RegisterToStep1Command = new RelayCommand2(SendTermCommand));

        /// <summary>
        /// Blocks moving past the terms step while any essential term is unchecked. The popup names
        /// only the first such term found, and the step is not advanced.
        /// </summary>
        public void SendTermCommand()
        {
            if (TermsList == null)
                return;

            foreach (var term in TermsList)
            {
                if (term.IsEssential && !term.IsChecked)
                {
                    ((PosMain)App.Current.MainWindow).showErrorPopup(string.Format(Veldevel.Globalization.Message.MESSAGE_CHECKAGREE, term.title), "");
                    return;
                }
            }

            SendNextView();
        }

        private ICommand _RegisterToStep1CommandRe;
        public ICommand RegisterToStep1CommandRe => _RegisterToStep1CommandRe ?? (_RegisterToStep1CommandRe = new RelayCommand2(SendTermReCommand));

        /// <summary>
        /// Advances without checking the terms.
        /// </summary>
        public void SendTermReCommand()
        {
            SendNextView();
        }

        private ICommand _BackCallCommand;
        public ICommand BackCallCommand => _BackCallCommand ?? (_BackCallCommand = new RelayCommand2(SendPreviousView));

        /// <summary>
        /// Spaces are removed here and hyphens by the property getters, so "12 34-5" is read back
        /// as "12345". The normalised merchant number is also written to the shared POS system
        /// object before the server check.
        /// </summary>
        public void SendkMerchantNoBusinessNoCommand(Object merchantNo, Object businessNo)
        {
            TargetMerchantNo = merchantNo.ToString().Replace(" ", "");
            TargetBusinessNo = businessNo.ToString().Replace(" ", "");

            PosMain.Instance().system.Companynum = TargetMerchantNo;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CheckMerchantNoBusinessNo();
            }));
        }

        /// <summary>
        /// Treats authTxId and authValue of the request as the two password entries. They must be
        /// equal and exactly 4 characters long: "1234" and "1234" pass, while "1234" and "1243", or
        /// "123" and "123", fail. On success the value fills both PosPassWord fields and is handed
        /// to DoRegister.
        /// </summary>
        public void SavePasswordCommand(Object parameter)
        {
            // The parameter must be a PasswordSmsAuth_Req with a non-null authTxId.
            PasswordSmsAuth_Req passwordSmsAuth_Req = parameter as PasswordSmsAuth_Req;
            string correctAuth = passwordSmsAuth_Req.authTxId;
            string enteredAuth = passwordSmsAuth_Req.authValue;

            if (correctAuth == enteredAuth && correctAuth.Length == 4)
            {
                PosPassWord1 = correctAuth;
                PosPassWord2 = enteredAuth;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DoRegister(PosPassWord1);
                }));
            }
            else
            {
                // On a mismatch the keypad on the password page is cleared so both entries start
                // again, and an error popup is shown.
                if (CurrentSubPage is RegPage_MakePW)
                    (CurrentSubPage as RegPage_MakePW).KeyPadClear();

                ((PosMain)App.Current.MainWindow).showErrorPopup(string.Format(Message.MESSAGE_VALID_password + "를 다시 확인 해 주세요."), "");
            }
        }

        private ICommand _PasswordAuthCommand;
        public ICommand PasswordAuthCommand => _PasswordAuthCommand ?? (_PasswordAuthCommand = new RelayCommand(ReqPasswordAuth));

        private void ReqPasswordAuth(Object parameter)
        {
            // The password is RSA-encrypted before sending. When the parameter is not an
            // IHavePassword, the empty string is sent.
            IHavePassword passwordBox = parameter as IHavePassword;
            string password = string.Empty;
            if (passwordBox != null)
                password = EncUtill.getRSAEncStringByChilkat(EncUtill.ConvertToUnsecureString(passwordBox.Password));

            // Legacy reopen logs in with the fixed code and encrypted password. On success the
            // encrypted value is kept in LegacyPassword and the wizard exits to the login page.
            if (ReOpenFromLegacy)
            {
                APICaller.SendCallAsync<global::EVTELIN.ApiModel.Res.Common_Res>
                    (APIName.API_LOGIN, new global::EVTELIN.ApiModel.Req.Login_Req()
                    {
                        fixedCode = TargetFixedCode,
                        loginType = "A",
                        password = password,
                        deviceOS = "3"
                    },
                    (global::EVTELIN.ApiModel.Res.Common_Res res) =>
                    {
                        if (res.isSuccess())
                        {
                            LegacyPassword = password;
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                NavigateLoginPage();
                            }));
                        }
                    },
                    showAlert:true);
            }
            else
            {
                // Otherwise the POS is reopened through the QR reopen API, using the merchant from
                // the check step. On success the step index moves forward and the wizard exits to
                // the login page.
                APICaller.SendCallAsync<global::EVTELIN.ApiModel.Res.Common_Res>
                    (APIName.API_QR_REOPEN, new global::EVTELIN.ApiModel.Register.Req.QrReopen_Req() { 
                        fixedCode = TargetFixedCode,
                        merchantNo = TargetMerchant.no,
                        password = password
                    },
                    (global::EVTELIN.ApiModel.Res.Common_Res res) =>
                    {
                        if (res.isSuccess())
                        {
                            _currentViewIndex++;
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                NavigateLoginPage();
                            }));
                        }
                    }, showAlert: true);
            }
            

        }

        internal override void Close()
        {
            
        }

        private ICommand _FindPasswordCommand;
        public ICommand FindPasswordCommand => _FindPasswordCommand ?? (_FindPasswordCommand = new RelayCommand2(FindPassword));

        /// <summary>
        /// Only shows a fixed message popup. Any exception while showing it is logged rather than
        /// rethrown.
        /// </summary>
        private void FindPassword()
        {
            try
            {
                strSonarTemp = string.Empty;
                ((PosMain)App.Current.MainWindow).showErrorPopup("비밀번호 초기화를 위해\r\n관리자에게 문의해주세요.\r\n\r\n고객센터 : 02-0000-0000", "");
            }
            catch (Exception ec)
            {
                Util.consoleLog(ec);
            }
        }

        /// <summary>
        /// The code typed from the SMS, read trimmed by DoReOpen.
        /// </summary>
        private string _EnteredAuthValue = string.Empty;
        public string EnteredAuthValue
        {
            get
            {
                return _EnteredAuthValue.Trim();
            }

            set
            {
                _EnteredAuthValue = value;
                OnPropertyChanged("EnteredAuthValue");
            }
        }
        private string _AuthTimeCounter = null;
        public string AuthTimeCounter
        {
            get => _AuthTimeCounter;
            set
            {
                _AuthTimeCounter = value;
                OnPropertyChanged("AuthTimeCounter");
            }
        }

        /// <summary>
        /// Transaction id returned by the SMS send call. DoReOpen sends it together with the
        /// entered code.
        /// </summary>
        string authId = string.Empty;
        private ICommand _SendAuthCommand;
        public ICommand SendAuthCommand => _SendAuthCommand ?? (_SendAuthCommand = new RelayCommand2(SendReqAuth));
        /// <summary>
        /// Requests an SMS code for the checked merchant. On success it resets the label to 5:00
        /// and restarts the countdown on the UI thread. The old timer is stopped first because
        /// AuthTimerStart builds a new one, and the old one would otherwise keep ticking.
        /// </summary>
        private void SendReqAuth()
        {
            APICaller.SendCallAsync<PasswordSmsSend_Res>
                (APIName.API_PASSWORD_SEND, new PasswordSmsSend_Req() { merchantNo = TargetMerchant.no }, (PasswordSmsSend_Res res) => {
                    if (res.isSuccess())
                    {
                        authId = res.authTxId;
                        AuthTimeCounter = "5:00";
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            timer.Stop();
                            AuthTimerStart();
                        }));
                    }
                }, showAlert:true);

        }

        private DispatcherTimer timer = new DispatcherTimer();
        private readonly Stopwatch stopWatch = new Stopwatch();
        /// <summary>
        /// Countdown length used by Auth_Tick, matching the "5:00" label set in SendReqAuth.
        /// </summary>
        private TimeSpan TimerCount = System.TimeSpan.FromMinutes(5);

        private ICommand _SendReopenDoneCommand;
        public ICommand SendReopenDoneCommand => _SendReopenDoneCommand ?? (_SendReopenDoneCommand = new RelayCommand(DoReOpen));

        /// <summary>
        /// Creates a fresh DispatcherTimer that ticks every 100 ms. The stopwatch is restarted so
        /// the remaining time counts from this call.
        /// </summary>
        private void AuthTimerStart()
        {
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = System.TimeSpan.FromMilliseconds(100);
            timer.Tick += Auth_Tick;
            timer.IsEnabled = true;
            stopWatch.Restart();
            timer.Start();
        }

        /// <summary>
        /// Remaining time is TimerCount minus the stopwatch, so after 1:30.4 has elapsed the label
        /// shows "3:29" (seconds truncate). Once the remainder is zero or negative, the label is
        /// pinned at "0:00" and both stopwatch and timer stop, so no negative time is shown.
        /// </summary>
        private void Auth_Tick(object source, EventArgs e)
        {
            if (stopWatch.IsRunning)
            {
                TimeSpan remain = TimerCount.Subtract(stopWatch.Elapsed);
                AuthTimeCounter = String.Format("{0:0}:{1:00}", remain.Minutes, remain.Seconds);
                if (TimeSpan.Zero.CompareTo(remain) >= 0)
                {
                    AuthTimeCounter = String.Format("{0:0}:{1:00}", TimeSpan.Zero.Minutes, TimeSpan.Zero.Seconds);
                    stopWatch.Stop();
                    timer.Stop();
                }
            }
        }
        /// <summary>
        /// Applies the same 4-character equality check as SavePasswordCommand, failing with a plain
        /// message box. The server call then sends authId and EnteredAuthValue. On success it
        /// stores the registration in config, rebuilds system data with the merchant info, uploads
        /// it and moves to the next step on the UI thread.
        /// </summary>
        public void DoReOpen(Object parameter)
        {
            PasswordSmsAuth_Req passwordSmsAuth_Req = parameter as PasswordSmsAuth_Req;
            string correctAuth = passwordSmsAuth_Req.authTxId;
            string enteredAuth = passwordSmsAuth_Req.authValue;

            if (!(correctAuth == enteredAuth && correctAuth.Length == 4))
            {
                MessageBox.Show("Error");
                return;
            }

            ServerAPIHandler.ServerSendCallAsync<global::EVTELIN.ApiModel.Res.Common_Res>
                (ServerAPIHandler.SERVERAPIName.API_QR_REOPEN, new ServerAPIClass.QrReopen_Req() { 
                    fixedCode = TargetFixedCode,
                    merchantNo = TargetMerchant.no,
                    authTxId = authId,
                    authValue = EnteredAuthValue
                },
                (global::EVTELIN.ApiModel.Res.Common_Res res) =>
                {
                    if (res.isSuccess())
                    {
                        ConfigUtil.SaveConfig(CONFIG_KEY.fixedCode, TargetFixedCode);
                        ConfigUtil.SaveConfig(CONFIG_KEY.isRegistered, "Y");
                        Util.PosInfo.FixedCode = TargetFixedCode;
                        Util.PosInfo.IsRegistered = true;

                        // Order matters: the system table is wiped and reinitialised before
                        // SetMerchantInfo writes into it. The in-memory system object is then
                        // reloaded from the database before it is uploaded.
                        ClearPOSSystemData();
                        SQLite.Instance().DaoSystem.SetMerchantInfo(TargetBusinessNo, TargetMerchantNo, TargetFixedCode, TargetMerchant.name, TargetBusinessNo, TargetMerchant.ownerName);
                        PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
                        ServerAPIHandler.UploadPOSSystem();

                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            SendNextView();
                        }));
                    }
                }, showAlert:true, showErrorAlert:true);
        }

        public string TargetFixedCode
        {
            // Read trimmed. The value comes from the merchant check response.
            get => _TargetFixedCode.Trim();
            set
            {
                _TargetFixedCode = value;
                OnPropertyChanged("TargetFixedCode");
            }
        }

        public string TargetMerchantNo
        {
            // Read without hyphens and outer spaces, as Bizno is.
            get => _TargetMerchantNo.Replace("-", "").Trim();
            set
            {
                _TargetMerchantNo = value;
                OnPropertyChanged("TargetMerchantNo");
            }
        }
        public string TargetBusinessNo
        {
            get => _TargetBusinessNo.Replace("-", "").Trim();
            set
            {
                _TargetBusinessNo = value;
                OnPropertyChanged("TargetBusinessNo");
            }
        }

        public string TargetStoreCode
        {
            get => _TargetStoreCode;
            set
            {
                _TargetStoreCode = value;
                OnPropertyChanged("TargetStoreCode");
            }
        }

        private List<PayTypeItem> _PayTypeList;
        public List<PayTypeItem> PayTypeList
        {
            get => _PayTypeList;
            set
            {
                _PayTypeList = value;
                OnPropertyChanged("PayTypeList");
            }
        }


        /// <summary>
        /// Asks the server whether the merchant number and business number belong together. On
        /// success it keeps the fixed code, merchant and store code, then picks the step list. An
        /// already opened merchant gets the re-registration list, plus the legacy flag when
        /// reported; a new one gets the first-time list and a cleared database. SendNextView then
        /// moves from the check page at index 2 to the password page at index 3 in either list.
        /// </summary>
        private void CheckMerchantNoBusinessNo()
        {
            ServerAPIHandler.ServerSendCallAsync<QrCheck_Res>
                (ServerAPIHandler.SERVERAPIName.API_MERCHANTNOBUSINESSNO_CHECK, new MerchantNoBusinessNoCheck_Req() { merchantNo = TargetMerchantNo.Trim(), businessNumber = TargetBusinessNo.Trim() }, (QrCheck_Res res) => {
                    if (res.isSuccess()) {
                        TargetFixedCode = res.fixedCode;
                        TargetMerchant = res.merchant;
                        IsOpened = res.opened;
                        TargetStoreCode = res.merchant.affSeq;
                        if (res.opened)
                        {
                            viewList = RegisterAgainViewList; //재등록 화면 설정
                            if (res.legacyPcpos)
                            {
                                ReOpenFromLegacy = true;
                            }
                        }
                        else
                        {
                            viewList = RegisterViewList;
                            ClearDB();
                        }
                        SendNextView();
                }
                else
                {
                    // On failure the check page clears its inputs using the response.
                    if (CurrentSubPage is RegPage_MerchantnoConfirm)
                        (CurrentSubPage as RegPage_MerchantnoConfirm).ClearData(res);
                }
            }, showAlert: true);
        }

        /// <summary>
        /// Drops and reinitialises only the system table, then downloads system data from the
        /// server. ClearDB below wipes the whole database instead.
        /// </summary>
        public void ClearPOSSystemData()
        {
            strSonarTemp = string.Empty;
            SQLite.Instance().DaoSystem.deleteTable();
            SQLite.Instance().initSystem();

            ServerAPIHandler.DownloadPOSSystem();
        }
        public void ClearDB()
        {
            strSonarTemp = string.Empty;
            SQLite.Instance().DBClear();
            SQLite.Instance().init();
        }

        /// <summary>
        /// Moves one step forward in the current list and navigates there.
        /// </summary>
        private void SettingMerchantNoRequestView()
        {
            CurrentSubPage = TargetPage;
            _currentViewIndex = _currentViewIndex + 1;
            TargetPage = viewList[_currentViewIndex];
            TargetPage.DataContext = this;
            NavigatePage();
        }
        /// <summary>
        /// Jumps straight to the merchant check page at index 2 of the first-time list, whatever
        /// list or index was active.
        /// </summary>
        private void SettingMerchantNoConfirmView()
        {
            CurrentSubPage = TargetPage;
            viewList = RegisterViewList;
            _currentViewIndex = 2;
            TargetPage = viewList[_currentViewIndex];
            TargetPage.DataContext = this;
            NavigatePage();
        }
        /// <summary>
        /// Every step change first makes the shown page the CurrentSubPage. It then points
        /// TargetPage at the new step and sets that page's DataContext to this view model before
        /// navigating. Past the last index the wizard ends at the login page: from index 4 of the
        /// first-time list, or index 5 of the re-registration list.
        /// </summary>
        private void SendNextView()
        {
            CurrentSubPage = TargetPage;
            if (_currentViewIndex + 1 < viewList.Length)
            {
                _currentViewIndex = _currentViewIndex + 1;
                TargetPage = viewList[_currentViewIndex];
                TargetPage.DataContext = this;
                NavigatePage();
            }
            else
            {
                NavigateLoginPage();
            }
        }
        /// <summary>
        /// Going back from index 1 leaves the wizard for the login page instead of showing the
        /// start page. For example, index 3 goes to 2, while index 1 goes to login.
        /// </summary>
        private void SendPreviousView()
        {
            CurrentSubPage = TargetPage;
            if (_currentViewIndex - 1 > 0)
            {
                _currentViewIndex = _currentViewIndex - 1;
                TargetPage = viewList[_currentViewIndex];
                TargetPage.DataContext = this;
                NavigatePage(); 
            }
            else
            {
                NavigateLoginPage();
            }
        }
        private void NavigatePage()
        {
            // Navigation is issued from the page being left, through its NavigationService.
            CurrentSubPage.NavigationService.Navigate(TargetPage);
        }
        private void NavigateLoginPage()
        {
            strSonarTemp = string.Empty;
            // Leaves the wizard by replacing the main view model's current page with a new
            // LoginPage.
            App.MainViewModel.CurrentPage = new LoginPage();
        }

        /// <summary>
        /// Loads the terms list and wires each term's ShowMore and OnChecked callbacks to this view
        /// model. If the call does not succeed, TermsList stays null, which makes CheckAll,
        /// SendTermCommand and DoRegister return early.
        /// </summary>
        private void SettingTermdata()
        {
            IsRegisterMode = false;
            ServerAPIHandler.ServerSendCallAsync<TermsList_Res>
                (ServerAPIHandler.SERVERAPIName.API_GET_TERMSLIST, new ComnVO(), (TermsList_Res res) => {
                    if (res.isSuccess())
                    {
                        TermsList = res.termsList;

                        foreach (TermItem t in TermsList)
                        {
                            t.ShowMore = ShowTermsDetail;
                            t.OnChecked = ObserveCheckAll;
                        }
                    }

                }, showAlert: false);
        }

        
        /// <summary>
        /// The title comes from the last term whose type matches. The dialog loads the terms page
        /// from the pay server address with the type as id. Pressing OK marks every matching term
        /// checked, and both buttons close the modal popup.
        /// </summary>
        private void ShowTermsDetail(Object type)
        {
            string typeStr = type as string;
            if (TermsList != null)
            {
                string title = string.Empty;
                foreach (var term in TermsList)
                {
                    if (typeStr == term.type)
                    {
                        title = term.TermsTitle;
                    }
                }

                Popup_TermsDetail termsDetail = new Popup_TermsDetail(ServerAPIHandler.GetPayTargetUri() + "/api/terms?id=" + typeStr);
                termsDetail.lbTitle.Text = title;
                ControlPopup cup = new ControlPopup(null);
                cup.rootGrid.Children.Add(termsDetail);
                termsDetail.OkClicked += (s, args) =>
                {
                    if (TermsList != null)
                    {
                        foreach (var term in TermsList)
                        {
                            if (typeStr == term.type)
                            {
                                term.IsChecked = true;
                            }
                        }
                    }
                    cup.Close();
                };
                termsDetail.CancelClicked += (s, args) =>
                {
                    cup.Close();
                };
                cup.ShowDialog();
            }
        }
        
        /// <summary>
        /// Builds the agreed-terms array at the list's full length, leaving null where a term is
        /// unchecked: three terms with the second unchecked give {type1, null, type3}. After a
        /// successful open it wipes and reinitialises the database, stores the password hash for
        /// user 00000, saves registration config, rebuilds system data and moves on.
        /// </summary>
        private void DoRegister(string password1)
        {
            if (TermsList == null)
                return;

            string[] terms = new string[TermsList.Count];
            for (int i = 0; i < TermsList.Count; i++)
            {
                if (TermsList[i].IsChecked)
                    terms[i] = TermsList[i].type;
            }

            ServerAPIHandler.ServerSendCallAsync<global::EVTELIN.ApiModel.Res.Common_Res>
                (ServerAPIHandler.SERVERAPIName.API_QR_OPEN, new QrOpen_Req() { fixedCode = TargetFixedCode, merchantNo = TargetMerchant.no, posName = PosName, posType = "08", terms = terms }, (global::EVTELIN.ApiModel.Res.Common_Res res) => {
                    if (res.isSuccess())
                    {
                        SQLite.Instance().DBClear();
                        SQLite.Instance().init();
                        // The user record is looked up after the reinit. If none is found, no
                        // password is stored and TempUserModel keeps its previous value.
                        List<Database.Model.User> userAdmin = SQLite.Instance().DaoUser.GetEnableUserInfoByUserNO("00000");
                        if (userAdmin.Count > 0)
                        {
                            // Only the SHA-512 hash of the password is stored locally and
                            // uploaded.
                            userAdmin[0].Password = EncUtill.getSha512(password1);
                            UserModel UM = new UserModel();
                            UM.UserName = userAdmin[0].Name;
                            UM.UserPw = userAdmin[0].Password;
                            UM.UseFlag = userAdmin[0].Useflag;
                            UM.UserType = UserType.Supervisor;
                            UM.UserID = userAdmin[0].UserId;
                            UM.UserNo = userAdmin[0].Userno;
                            SQLite.Instance().DaoUser.UdateUserInfo(UM);

                            ServerAPIHandler.UploadPOSUserPart(userAdmin);
                            PosMain.Instance().TempUserModel = UM;
                        }
                        ConfigUtil.SaveConfig(CONFIG_KEY.fixedCode, TargetFixedCode);

                        ConfigUtil.SaveConfig(CONFIG_KEY.isRegistered, "Y");
                        Util.PosInfo.FixedCode = TargetFixedCode;
                        Util.PosInfo.IsRegistered = true;

                        ClearPOSSystemData();
                        SQLite.Instance().DaoSystem.SetMerchantInfo(TargetBusinessNo, TargetMerchantNo, TargetFixedCode, TargetMerchant.name, TargetBusinessNo, TargetMerchant.ownerName);
                        PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
                        ServerAPIHandler.UploadPOSSystem();

                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            SendNextView();
                        }));
                    }
                }, showAlert: true, showErrorAlert : true);

        }
        /// <summary>
        /// Uploads system data only for a merchant that was not already opened. UploadTableCommand
        /// and UploadPrintFormCommand follow the same rule.
        /// </summary>
        public void UploadSystemCommand()
        {
            if (!IsOpened)
            {
                ServerAPIHandler.UploadPOSSystem();
            }
        }
        public void UploadStoreCodeCommand()
        {
            // Runs regardless of IsOpened and uses the fixed code held in the POS system object.
            ServerAPIHandler.UploadStoreCode(TargetBusinessNo, TargetMerchant.name, TargetStoreCode, PosMain.Instance().system.Fixedcode);
        }
        public void UploadTableCommand()
        {
            if (!IsOpened)
            {
                ServerAPIHandler.UploadPOSTable();
            }
        }
        public void UploadPrintFormCommand()
        {
            if (!IsOpened)
            {
                // The print forms are reloaded from the database into the shared list before
                // uploading.
                PosMain.Instance().PrintformList = SQLite.Instance().DaoPrintForm.GetPrintFormsInfoAll();
                ServerAPIHandler.UploadPOSPrintForm();
            }
        }
        
        private ICommand _StepSendDoneCommand;
        public ICommand StepSendDoneCommand => _StepSendDoneCommand ?? (_StepSendDoneCommand = new RelayCommand2(SendDoneCommand));
        public void SendDoneCommand()
        {
            // Marshals the step advance onto the UI dispatcher so this can be called from outside
            // the UI thread.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SendNextView();
            }));
        }

        public void AddQueue(string stringvalue)
        {
            // Forwards the text only when pageobj holds the download page. Any other value,
            // including null, drops it.
            if (pageobj is Veldevel.Views.Pages.Regist.RegPage_PosInfoDownload)
            {
                (pageobj as Veldevel.Views.Pages.Regist.RegPage_PosInfoDownload).AddQueue(stringvalue);
            }
        }
    }
}
