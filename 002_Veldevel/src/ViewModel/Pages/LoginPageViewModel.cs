/*
 * Backs the login page. The constructor loads settings, reads the stored registration flag and
 * fixed code, and sends an app-info request to the server. That request's callback stores the
 * returned key and session, and may open update popups on the UI thread. Four command properties
 * are exposed for binding (login, opening, password reset and close); each is created on first
 * read. Login checks registration and that a password arrived through IHavePassword, and
 * PasswordInVM holds the resulting plain string. IsRegistered and ShopType read shared state on
 * Util.PosInfo and PosMain; the DEBUG symbol defined here applies to this file only.
 */
#define DEBUG

using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Security;
using System.Collections.Specialized;

using Veldevel.Common;
using Veldevel.EVTELIN.Common;
using Veldevel.Globalization;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using Veldevel.Views.Pages;

using EVTELIN.Common.Utility;
using static Veldevel.Common.MakeLog;
using static Veldevel.ServerAPI.ServerAPIHandler;
using static Veldevel.ServerAPI.ServerAPIClass;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Diagnostics.Contracts;
using Newtonsoft.Json.Linq;


namespace Veldevel.ViewModel.Pages
{
    public class LoginPageViewModel : ViewModelBase    // Login 
    {
        /// <summary>
        /// Does none of the setup in the other constructor: no settings are loaded, no flags are
        /// read and no server request is sent.
        /// </summary>
        public LoginPageViewModel() : base(null, null) { }
        public LoginPageViewModel(Window parent, Page host) : base(parent, host)
        {            

            // --------------------------------
            // first, load program settings
            //
            Util.init();
            
            // Only the exact stored value "Y" counts as registered; any other value, including an
            // empty one, leaves the flag false.
            Util.PosInfo.IsRegistered = ConfigUtil.LoadConfig(CONFIG_KEY.isRegistered) == "Y" ? true : false;

            // Starts empty, so the request is still built when the setting is absent.
            string appkeyid = ""; // 미디에이터 3.0전용 등록키(이 앱이 실행중인 pos의 id, db에서 관리됨)

            try {

                NameValueCollection appSettings = ConfigurationManager.AppSettings;
                // A missing appKeyId setting becomes "" instead of null; the callback relies on
                // that emptiness to decide whether to persist the server's key.
                appkeyid = appSettings["appKeyId"] ?? "";

                Init_Req req = new Init_Req(appkeyid);
                // The fixed code is kept in the field and also mirrored into the shared PosInfo.
                fixedCode = ConfigUtil.LoadConfig(CONFIG_KEY.fixedCode);
                Util.PosInfo.FixedCode = fixedCode;


                // --------------------------------
                // 3.1이상 버전부터 쓰이는 초기 로딩
                //
                ServerSendCallAsync<ReqAppInfo_Res>(SERVERAPIName.API_REQ_APPINFO, req
                                                    , (ReqAppInfo_Res res) => {

                                                        // success to init
                                                        if(isSuccess(res.resultCode))
                                                        {
                                                            // Reached only when isSuccess accepts resultCode; on
                                                            // any other result the callback does nothing, so
                                                            // APPKEYID and SessionID keep their previous values.
                                                            ServerAPIHandler.APPKEYID = res.appKeyID;
                                                            // The server's key is written to config only when
                                                            // app settings supplied none, so a configured key is
                                                            // never overwritten here.
                                                            if (string.IsNullOrEmpty(appkeyid)) {
                                                                ConfigUtil.SaveConfig(CONFIG_KEY.appKeyID, res.appKeyID);
                                                            }
                                                            Util.PosInfo.SessionID = res.sessionID;


                                                            // System Update
                                                            if ("Y".Equals(res.isSystem))
                                                            {
                                                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                                                {                                                    
                                                                }));
                                                                // A system flag returns early, skipping the
                                                                // mandatory, optional-update and reopen checks that
                                                                // follow.
                                                                return;
                                                            }


                                                            // Mandatory Update
                                                            if ("Y".Equals(res.isMandatory))
                                                            {
                                                                // UI work goes through Dispatcher.Invoke, which is
                                                                // synchronous, so the callback waits here until the
                                                                // modal dialog is closed.
                                                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                                                {                                                    
                                                                    new Veldevel.Views.Popups.NeedUpdatePopup(null).ShowDialog();                                                                    
                                                                }));
                                                            } 

                                                            // Update check
                                                            else if ("Y".Equals(res.isUpdate))
                                                            {
                                                                // Mandatory takes precedence: the optional update
                                                                // popup appears only when isMandatory is not "Y".
                                                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                                                {                                                    
                                                                    new Veldevel.Views.Popups.CheckUpdatePopup(null).ShowDialog();                                                                    
                                                                }));                                                                                                                                
                                                            }                                                        

                                                            // Reopening check
                                                            if(res.needReopen == true) {
                                                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                                                                }));
                                                            }                                                                                               
                                                        }

                                                    }, null, true, true);
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown synchronously while reading config, building the
                // request or issuing the call; each is logged, sent to App.CallSentryMessageSend,
                // and shown as a network error box.
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                    MessageBox.Show(Message.ERROR_CONNECTNETWORK);                    
                })); 

            }

        } // Login


        /// <summary>로그인 버튼 호출 시 동작</summary>
        private void LoginCommand(object parameter)
        {

            //check reg number
            if(IsRegistered == false)
            {
                // An unregistered POS stops here before the password is read; the popup's empty
                // callback adds no further action.
                CommonPopup.Show(Message.ERROR_NOTBEOPENED, window, MessageBoxImage.None, MessageBoxButton.OK, () => { });
                return;
            }

            // The "as" cast yields null for a missing parameter or any other type; in that case
            // PasswordInVM keeps whatever value it already held when the check below runs.
            IHavePassword passwordContainer = parameter as IHavePassword;// 넘어온 password
            if(passwordContainer != null)            
                PasswordInVM = EncUtill.ConvertToUnsecureString(passwordContainer.Password);
            else
                MakeLog.consoleLog("passwordContainer is null");


            // Both null and empty passwords are rejected with a failure popup.
            if (string.IsNullOrEmpty(PasswordInVM))
            {
                CommonPopup.ShowFail(Message.CAPTION_PASSWORD_REQUIRED, window, null);
                return;
            }

        } // LoginCommand

        /// <summary>개설하기 버튼 커맨드</summary>
        private void OpeningCommand()
        {
            // Each call navigates to a new RegistPage instance.
            page.NavigationService.Navigate(new RegistPage());
        } // OpeningCommand        

        /// <summary>Exit 버튼 호출 시 동작</summary>
        private void CloseProgram()
        {
            try {
                // If MainWindow is not a PosMain, or is null, the resulting exception is only
                // logged and the program keeps running.
                PosMain main = (PosMain)System.Windows.Application.Current.MainWindow;
                main.KillProgram();
                
            }
            catch(Exception ex) {
                Util.consoleLog(ex);
            }
        } // CloseProgram 


        /// <summary>비밀번호 찾기 버튼 호출 시 동작</summary>
        private void PasswordReset()
        {

            // Reads the same source as the IsRegistered property.
            if(Util.PosInfo.IsRegistered == false) {
                PosMain main = (PosMain)System.Windows.Application.Current.MainWindow;
                main.showErrorPopup(Message.ERROR_NOTBEOPENED,"");
                return;
            }


            try {
                
                PosMain main = (PosMain)System.Windows.Application.Current.MainWindow;
                // A registered POS only sees a message pointing the user to an administrator;
                // nothing is reset here.
                main.showErrorPopup("비밀번호 초기화를 위해\r\n관리자에게 문의해주세요.\r\n\r\n고객센터 : 02-0000-0000", "");
                
            }
            catch(Exception ex) {
                Util.consoleLog(ex);
            }
        }







        #region Fields
        /// <summary>
        /// Each command field stays null until its property is first read, then caches that one
        /// instance for later reads.
        /// </summary>
        ICommand _loginCmd = null;
        ICommand _openingCmd = null;
        ICommand _FindPasswordCommand = null;
        ICommand _CloseCommand = null;

        /// <summary>
        /// Assigned only in the constructor, from config.
        /// </summary>
        String fixedCode;
        String _passwordInVm;
        #endregion


        #region Commands        
        public ICommand CommandLogin
        {
            get
            {
                // LoginCommand takes the command parameter (the password container), unlike the
                // parameterless handlers wrapped in RelayCommand2 below.
                return _loginCmd ?? (_loginCmd = new RelayCommand(LoginCommand));
            }
        }

        public ICommand CommandOpening
        {
            get
            {
                return _openingCmd ?? (_openingCmd = new RelayCommand2(OpeningCommand));
            }
        }

        public ICommand FindPasswordCommand
        {
            get
            {
                return _FindPasswordCommand ?? (_FindPasswordCommand = new RelayCommand2(PasswordReset));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _CloseCommand ?? (_CloseCommand = new RelayCommand2(CloseProgram));
            }
        }
        #endregion

        public String PasswordInVM {
            set { 
                // Raises PropertyChanged on every set, even when the value is unchanged.
                this._passwordInVm = value;
                this.OnPropertyChanged("PasswordInVM");
            }
            get {return this._passwordInVm; }
        }
        

        // 일반매장 (TPOS) = 0 /식자재 (TPIS = 1) /강판(TPKS) = 2
        public int ShopType {
            // Read live from PosMain on each access; this class raises no change notification for
            // it.
            get { return PosMain.Instance().system.Shoptype; }
        }


        public bool IsRegistered {
            // This class raises no change notification for it, so bindings see a new value only
            // when they re-read the property.
            get { return Util.PosInfo.IsRegistered; }
        }
    }//class

}//namespace
