/*
 * Sends form-encoded POST requests to the server on a thread-pool thread and routes each reply
 * back to the caller and the main window. SendCallAsync validates the request object and fills its
 * app key and device fields. It flattens the object with ToNameValueCollection, adds a session
 * cookie and user agent, and posts to GetApiTargetUri plus the resource path keyed by the APIName.
 * The reply is first read as Common_Res and judged by isSuccess, with failures shown as popups
 * through the UI dispatcher, and the same JSON is then deserialized again as T for the caller. The
 * app key is shared through ServerAPIHandler.APPKEYID, and result codes come from the
 * Api_ResultCode resources via GetCode.
 */
using Newtonsoft.Json;
using static Veldevel.ServerAPI.ServerAPIClass;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Resources;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using EVTELIN.ApiModel.Res;
using Veldevel;
using System.Windows;
using System.Windows.Threading;
using Veldevel.Globalization;
using Newtonsoft.Json.Linq;

namespace EVTELIN.Common
{
    public sealed class APICaller
    {
        #region Singleton
        /// <summary>
        /// Created once when the type is initialized; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static readonly APICaller instance = new APICaller();
        private APICaller() { }

        public static APICaller Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// api call time out
        /// </summary>
        private static int timeOut = 30000;

        /// <summary>
        /// server resource
        /// </summary>
        private static readonly ResourceManager apiSource = Veldevel.Resources.Api_Resources.ResourceManager;


        /// <summary>
        /// server resource
        /// </summary>
        public static readonly ResourceManager resultCode = Veldevel.Resources.Api_ResultCode.ResourceManager;


        // 앱 키는 서버가 준 것 하나: ServerAPIHandler.APPKEYID (API_REQ_APPINFO, API_LOGIN 응답에서 채운다)
        public static string APPKEYID
        {
            // Reads and writes go straight to ServerAPIHandler.APPKEYID, so this class and the
            // server API handler always see the same key.
            get => global::Veldevel.ServerAPI.ServerAPIHandler.APPKEYID;
            set => global::Veldevel.ServerAPI.ServerAPIHandler.APPKEYID = value;
        }

        #endregion

        #region Mehtods
        /// <summary>
        /// Api Call
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <param name="apiCallBack"></param>
        public static void SendCallAsync<T>(APIName name, ComnVO args, Action<T> apiCallBack, /* optional 에러시 호출 */ Action<Common_Res> errCallback = null /* optional Ui Loader를 사용할 경우 false로 설정 */, bool showLoading = true, /* optional 실패 응답을 팝업으로 알릴지 */ bool showAlert = true)
        {
            // 밸리데이션 체크

            if (!ValidationUtil.checkValidate(args))
            {
                // Invalid arguments end the call here: no request is sent, no popup appears and
                // neither callback runs, so a caller must not wait for a callback in this case.
                return;
            }
            

            // Everything below runs on a thread-pool thread, and SendCallAsync returns at once; UI
            // work is marshalled through Application.Current.Dispatcher, while errCallback and
            // apiCallBack are invoked on this worker thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(state =>
            {
                // Fixing the UI culture of this pooled thread makes the resource lookups made
                // here, such as Message.ERROR_SERVERCONNECTIONFAILED, resolve for ko-KR.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");

                Common_Res responseResult;

                // Declared outside the try so that the code after the catch can deserialize the
                // same body a second time as T.
                string responseResultJson = string.Empty;

                try
                {
                    // appKeyId 설정
                    if (name != APIName.API_REQ_APPINFO)
                    {
                        Util.consoleLog("current APPKEYID ::: " + (string.IsNullOrEmpty(APPKEYID) ? "(empty)" : "(set)"));
                        // Every call except API_REQ_APPINFO carries the shared key, which is
                        // logged as empty when unset; API_REQ_APPINFO keeps whatever appKeyID and
                        // deviceID the caller set.
                        args.appKeyID = APPKEYID;
                        args.deviceID = "dummy";
                    }

                    if (
                        name == APIName.API_LOGIN ||
                        name == APIName.API_QR_OPEN ||
                        name == APIName.API_QR_REOPEN
                    )
                    {
                        // For these three calls the device id set just above is replaced by
                        // Util.PosInfo.DeviceID encrypted through
                        // EncUtill.getRSAEncStringByChilkat; a null PosInfo throws here and takes
                        // the catch path.
                        args.deviceID = EncUtill.getRSAEncStringByChilkat(Util.PosInfo.DeviceID);
                    }

                    // The non-null properties of the runtime type become form fields, so a
                    // subclass of ComnVO also sends its own fields.
                    NameValueCollection parameters = args.ToNameValueCollection<ComnVO>();

                    // A new client is made per call with the shared timeOut value, so headers
                    // never carry over between requests.
                    var webClient = new PaitenceWebClient(timeOut);
                    if (Util.PosInfo != null)
                    {
                        // The SESSION cookie is attached only when PosInfo exists; a null
                        // SessionID is sent as an empty value.
                        var cookie = new Cookie(
                        "SESSION",
                        Util.PosInfo.SessionID ?? "");
                        cookie.Path = "/fixedtagAppPos/";
                        cookie.Secure = true;
                        cookie.HttpOnly = true;
                        webClient.Headers.Add(HttpRequestHeader.Cookie, cookie.ToString());
                    }


                    webClient.Headers.Add(HttpRequestHeader.UserAgent, Util.UserAgent);

                    
                    // The URL is the Target_Run base from Api_Resources plus the resource string
                    // keyed by the enum name, e.g. APIName.API_LOGIN looks up the key API_LOGIN.
                    string targetUrl = GetApiTargetUri() + apiSource.GetString(name.ToString());
                    // Blocks this worker thread until the server answers; network and HTTP error
                    // statuses throw into the catch block.
                    byte[] responseValue = webClient.UploadValues(targetUrl, "POST", parameters);

                    responseResultJson = Encoding.UTF8.GetString(responseValue);

                    // Parsed first as Common_Res to read resultCode, resultMsg and cause; invalid
                    // JSON throws, and a body that yields null fails on the next line, so both end
                    // in the catch.
                    responseResult = JsonConvert.DeserializeObject<Common_Res>(responseResultJson);

                    if (!isSuccess(responseResult.resultCode))
                    {
                        if (!string.IsNullOrEmpty(responseResult.resultCode) && responseResult.cause != null)
                        {
                            // The cause text is appended before any popup, so every popup and
                            // errCallback below sees the combined message.
                            responseResult.resultMsg = responseResult.resultMsg + Util.getCauseMsgStr(responseResult.cause.code, responseResult.cause.message);
                        }
                        
                        if (!string.IsNullOrEmpty(responseResult.fieldName))
                        {
                            Util.consoleLog("Req Param Error : fieldName = " + responseResult.fieldName);
                        }

                        if (!string.IsNullOrEmpty(responseResult.fieldValue))
                        {
                            Util.consoleLog("Req Param Error : fieldValue = " + responseResult.fieldValue);
                        }

                        // Login-required and duplicate-login codes take priority over the other
                        // failure branches: their popup appears regardless of showAlert and its
                        // callback is Util.RestartForLogout.
                        if (RCNAME.LOGIN_REQUIRED.GetCode().Equals(responseResult.resultCode) || RCNAME.LOGIND_DUPLICATED.GetCode().Equals(responseResult.resultCode))
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).showErrorPopup(responseResult.resultMsg, responseResult.resultCode, Util.RestartForLogout);

                            }));
                        }
                        else if (name == APIName.API_REQ_APPINFO)
                        {
                            // A failed API_REQ_APPINFO shows a popup whose confirm action calls
                            // KillProgram on the main window, whatever showAlert is.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).showErrorPopup(responseResult.resultMsg, responseResult.resultCode, (confirm) =>
                                {
                                    ((PosMain)Application.Current.MainWindow).KillProgram();
                                });

                            }));
                        }
                        else if (showAlert)
                        {
                            // Other failures show a popup only when showAlert is true;
                            // Dispatcher.Invoke waits for the UI thread to run this before the
                            // worker continues.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).showErrorPopup(responseResult.resultMsg, responseResult.resultCode);

                            }));
                        }
                        // The code does not return after errCallback, so a failed response also
                        // closes the loading popup below and is handed to apiCallBack as T.
                        errCallback?.Invoke(responseResult);
                    }
                    else
                    {
                        // A successful call other than API_LOGOUT starts the main window's alive
                        // process; a successful logout stops it and the external DLL timer
                        // instead.
                        if (name != APIName.API_LOGOUT)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).startAlive();
                            }));
                        }
                        else if (name == APIName.API_LOGOUT)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).stopAlive();
                                // 외부 DLL 구동 중지
                                ((PosMain)Application.Current.MainWindow).DllExtTimerStop();
                            }));

                        }
                    }

                }
                catch (Exception ex)
                {
                    Util.consoleLog("Exception in sendcall ::: ");
                    Util.consoleLog(ex);


                    // Any exception in the try block, from connection, parsing or UI calls,
                    // becomes a response with code "1" and the connection-failure message.
                    responseResult = new Common_Res()
                    {
                        resultCode = "1",
                        resultMsg = Message.ERROR_SERVERCONNECTIONFAILED
                    };

                    // The built response and the full exception text are passed to
                    // Veldevel.App.CallSentryMessageSend.
                    Veldevel.App.CallSentryMessageSend(responseResult, ex.ToString());

                    // This popup ignores showAlert and always appears; the loading popup is closed
                    // first when showLoading is true.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (showLoading)
                        {
                            UiUtill.closeLoadingPopup();
                        }

                       ((PosMain)Application.Current.MainWindow).showErrorPopup(responseResult.resultMsg, responseResult.resultCode);
                        
                    }));
                    errCallback?.Invoke(responseResult);
                    // After an exception apiCallBack is never called; only errCallback hears about
                    // it.
                    return;
                }

                // Reached after both successful and server-reported failed responses.
                if (showLoading)
                {
                    UiUtill.closeLoadingPopup();
                }

                // The raw body is deserialized again as the caller's T, so T must match this API's
                // reply; the callback runs on the worker thread, so WPF updates inside it need the
                // dispatcher.
                apiCallBack?.Invoke(JsonConvert.DeserializeObject<T>(responseResultJson));
            }));
        }

        public static string GetApiTargetUri()
        {
            // The literal is overwritten by the enum name, which is the same text; the resource
            // entry under that key is used as the URL prefix for every call.
            var targetTargetName = "Target_Run";

            targetTargetName = TargetServer.Target_Run.ToString();

            return apiSource.GetString(targetTargetName);
        }

        /// <summary>
        /// Api Response가 성공인지 아닌지 체크한다.
        /// </summary>
        /// <param name="resultCode"></param>
        /// <returns></returns>
        public static bool isSuccess(string resultCode)
        {
            // Compares against the SUCCESS entry of the Api_ResultCode resources; a null or
            // different code gives false.
            return RCNAME.SUCCESS.GetCode().Equals(resultCode);
        }

        #endregion
    }
}
