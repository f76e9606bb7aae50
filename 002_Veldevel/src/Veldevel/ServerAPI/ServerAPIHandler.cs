/*
 * Sends JSON requests from the POS to a remote server and moves local SQLite data up to it or down
 * from it. Most server calls go through ServerSendCallAsync, which fills the device and key
 * fields, builds the URL from resource strings keyed by enum names, posts through
 * callServerWebRequest and then, on the WPF dispatcher, checks the result code, drives the main
 * window's alive calls or error popups and hands the deserialized reply to the caller's callback.
 * Upload methods read tables through Database.SQLite.Instance() and mostly send them from a
 * BackgroundWorker, while download methods write the reply lists back through the same DAOs. Order
 * and extern order uploads instead queue rows in a local upload table and notify a separate
 * uploader process with WM_COPYDATA. Shared state is the static APPKEYID, the 30 second timeout
 * and PosMain.Instance(), whose system record supplies the company number for each non-pay
 * request.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.DeliveryAPI;
using Veldevel.GolfAPI;
using Veldevel.Properties;
using Veldevel.Resources;
using Veldevel.ViewModel.Pages;
using MPOSUploader.API;
using UploadSendApi = MPOSUploader.API.WinApi;
using Newtonsoft.Json;
using EVTELIN.Common;
using EVTELIN.Common.DllApi;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using static Veldevel.ServerAPI.ServerAPIClass;
using static EVTELIN.Common.Extensions;
using static EVTELIN.Common.Utility.Util;

namespace Veldevel.ServerAPI
{
    /// <summary>
    /// Holds no instance state: every field and method is static, so APPKEYID and timeOut are
    /// shared by every thread that makes requests.
    /// </summary>
    public class ServerAPIHandler
    {
        public enum RequestMethod
        {
            GET,
            POST

        };
        /// <summary>
        /// Member names double as keys into Api_Resources. GetApiTargetUri looks up
        /// TargetServer.Target_Run.ToString() to get the base address, so renaming a member changes
        /// which resource string is read.
        /// </summary>
        public enum TargetServer
        {
            Target_Dev,
            Target_Test,
            Target_Run,

            Target_Dev_Pay,
            Target_Test_Pay,
            Target_Run_Pay


        };
        public static readonly TargetServer mode = TargetServer.Target_Dev;
        /// <summary>
        /// Each member's name is also a resource key, because GetApiTargetUri appends
        /// apiSource.GetString(name.ToString()) to the base address. A new member needs a matching
        /// entry in Api_Resources, and a rename breaks the lookup. For example, API_LOGIN resolves
        /// to the Target_Run string followed by the API_LOGIN string. Members also select branches
        /// in ServerSendCallAsync, such as which pay calls get the encrypted device ID.
        /// </summary>
        public enum SERVERAPIName
        {
            API_POS_VERSIONGET, // 최신 클라이언트 버전 위치 정보 조회
            API_POS_PROGRAMGET, // 최신 클라이언트 바이너리 데이터 다운로드
            API_POS_PROGRAMCHECK, // 최신 클라이언트 데이터 존재여부 조회 

            API_TERMS_GET,
            API_COMPANY_SERACH,
            API_PASSWORD_CLEAR,
            API_POS_DATAGET,
            API_UPLOAD_POSSYSTEM,
            API_UPLOAD_POSUSER,
            API_UPLOAD_POSTABLE,
            API_UPLOAD_POSPRINTER,
            API_UPLOAD_POSCAT,
            API_UPLOAD_POSPRINTFORM,
            API_UPLOAD_POSCARDCPNAME,
            API_UPLOAD_POSPRODUCT,
            API_UPLOAD_POSSALE,
            API_UPLOAD_POSORDER,
            API_UPLOAD_POSDEPOSIT,
            API_UPLOAD_POSORDERWAIT,
            API_UPLOAD_POSINOUTCASH,
            API_UPLOAD_GOLFSTOREINFO,
            API_DOWNLOAD_POSSYSTEM,
            API_DOWNLOAD_POSUSER,
            API_DOWNLOAD_POSTABLE,
            API_DOWNLOAD_POSPRINTFORM,
            API_DOWNLOAD_POSCARDCPNAME,
            API_DOWNLOAD_POSPRODUCT,
            API_DOWNLOAD_POSSALE,
            API_DOWNLOAD_POSDEPOSIT,
            API_DOWNLOAD_POSORDER,
            API_DOWNLOAD_POSORDERWAIT,
            API_DOWNLOAD_POSINOUTCASH,
            API_DOWNLOAD_POSPRINTER,
            API_DOWNLOAD_POSCAT,

            //신규추가 결제 연동.
            API_REQ_APPINFO,
            API_GET_TERMSLIST,
            API_QR_CHECK,
            API_MERCHANTNOBUSINESSNO_CHECK,
            API_LOGIN,
            API_QR_OPEN,
            API_QR_REOPEN,

            API_UPLOAD_POSCATEGORYTABLE,
            API_UPLOAD_POSPRODUCTTABLE,
            API_UPLOAD_POSOPTIONTABLE,
            API_UPLOAD_POSOPTIONDETIALTABLE,
            API_UPLOAD_POSPRODUCTOPTIONLINKTABLE,
            API_REQ_ORDERINFO,

            API_GET_NOTICELIST,
            API_GET_NOTICE,
            API_LOGOUT,
            API_CHANGE_SALESTATUS,
            API_RESET_PASSWORD,

            API_UPLOAD_STORECODE,
            API_CHECK_USERPASSWORD,
            API_UPLOAD_POSOTHERPAY,
            API_DOWNLOAD_POSOTHERPAY,
            API_DOWNLOAD_POSPATTERN,
            API_UPLOAD_POSEXTERNORDER,
            API_DOWNLOAD_POSEXTERNORDER,

            API_REQ_ORDERDELIVERY,
            API_REQ_RECEIPTDETAIL,
            API_DOWNLOAD_GOLFSTOREINFO
     
        };

        /// <summary>
        /// Milliseconds, applied as HttpWebRequest.Timeout in both request methods. A server that
        /// does not answer within 30 seconds ends in a WebException with status Timeout, which
        /// GetCodeFromWebExceptionStatus maps to WES014.
        /// </summary>
        private static int timeOut = 30000;
        /// <summary>
        /// Resource table that holds both base addresses and endpoint paths. GetString returns null
        /// for a missing key, and string concatenation treats that null as empty, so a missing
        /// endpoint entry yields just the base address rather than an exception.
        /// </summary>
        public static readonly System.Resources.ResourceManager apiSource = Veldevel.Resources.Api_Resources.ResourceManager;

        private static string _APPKEYID = string.Empty;
        /// <summary>
        /// Sent as appKeyID with every non-pay request and with every pay request except
        /// API_REQ_APPINFO. It starts as an empty string, so calls made before it is assigned carry
        /// an empty key.
        /// </summary>
        public static string APPKEYID
        {
            set => _APPKEYID = value;
            get => _APPKEYID;
        }
        /// <summary>
        /// Header shape in which every field is a nullable string, so properties missing from the
        /// JSON stay null after deserialization.
        /// </summary>
        public class DAPIHeader
        {
            public string? version { get; set; }
            public string? traceNo { get; set; }
            public string? serviceCode { get; set; }
            public string? partnerCode { get; set; }
            public string? brandCode { get; set; }
            public string? resultCode { get; set; }
            public string? resultMessage { get; set; }
        }
        /// <summary>
        /// Posts stringdata as a UTF-8 JSON body to targeturl and returns the response body as
        /// text. Request failures come back as return values rather than exceptions. A WebException
        /// becomes a serialized RESSA whose resultCode comes from the HTTP status or the exception
        /// status. Any other exception leaves the return value empty. A 400 from a URL containing
        /// "parkgolf" returns that server's own body. paySend adds the session cookie and
        /// suppresses the AddData call on failure.
        /// </summary>
        public static string callServerWebRequest(string stringdata, string targeturl, bool paySend)
        {
            string result = string.Empty;
            // Target and body joined by '&'. It is used only as the context string for error
            // reports, so the full request payload appears in them.
            string errlogstring = targeturl + "&" + stringdata;
            try
            {
                HttpWebRequest request = WebRequest.Create(targeturl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeOut;
                request.Accept = "application/json";

                // Endpoints whose URL contains "parkgolf" get an x-api-key header. The same
                // substring test decides the 400 pass-through in the catch block below, so the two
                // checks must change together.
                if (targeturl.Contains("parkgolf"))
                {
                    request.Headers.Add("x-api-key", "YOUR_API_KEY");
                }

                // Pay requests carry the session as a SESSION cookie built from PosInfo.SessionID,
                // with an empty value when that ID is null. The cookie is added as a raw Cookie
                // header rather than through a CookieContainer.
                if (paySend)
                {

                    Cookie cok = new Cookie("SESSION", PosInfo.SessionID ?? "");
                    cok.Path = "/fixedtagAppPos/";
                    cok.Secure = true;
                    cok.HttpOnly = true;

                    // Logs only the cookie's name, not the session value.
                    consoleLog("COOKIE VAL ::: " + cok.Name);


                    request.Headers.Add(HttpRequestHeader.Cookie, cok.ToString());
                }

                request.UserAgent = Util.UserAgent;

                // Encoded as UTF-8 to match the application/json content type. The using block
                // closes the request stream, which completes the upload before GetResponse is
                // called.
                byte[] bytes = Encoding.UTF8.GetBytes(stringdata);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                // GetResponse throws a WebException for error status codes, so only successful
                // bodies are read here. Error bodies are read in the catch block, and only in the
                // parkgolf 400 case.
                using (WebResponse shops_response = request.GetResponse())
                {
                    using (Stream s = shops_response.GetResponseStream())
                    {
                        // Without an encoding argument, StreamReader decodes as UTF-8 unless a
                        // byte order mark says otherwise.
                        using (StreamReader sReader = new StreamReader(s))
                            result = sReader.ReadToEnd();
                    }
                }
            }
            catch (WebException wex)
            {
                // Handles both HTTP error statuses, where wex.Response is set, and transport
                // failures such as DNS or connect errors, where it is null. Each yields a RESSA
                // with codes from its own family: HS for statuses and WES for transport.
                consoleLog("WebException in sendcall ::: ");
                consoleLog(wex);

                string resultCode = "";
                var errorResponse = wex.Response as System.Net.HttpWebResponse;
                if (errorResponse != null)
                {
                    // Example: a 503 from the server gives resultCode HS007. That is not the
                    // success code, so ServerSendCallAsync handles it through its error path.
                    resultCode = GetCodeFromHttpStatusCode(errorResponse.StatusCode);
                    // 요청받은 경우인데 에러로처리하면 안됨.
                    if (targeturl.Contains("parkgolf") && errorResponse.StatusCode == HttpStatusCode.BadRequest)
                    {
                        // A 400 from a parkgolf URL carries a body the caller must read. It is
                        // returned as-is, without the error report or AddData, and the caller
                        // deserializes that body instead of a RESSA built here.
                        using (Stream s = errorResponse.GetResponseStream())
                        {
                            using (StreamReader sReader = new StreamReader(s))
                                result = sReader.ReadToEnd();
                        }
                        return result;    
                    }
                        
                }
                else
                {
                    // No response object means the request never got an HTTP answer. For example,
                    // a Timeout status maps to WES014 and a ConnectFailure to WES002.
                    resultCode = GetCodeFromWebExceptionStatus(wex.Status);
                }
                // The error is returned as JSON in the same shape as a server reply, so
                // ServerSendCallAsync parses it with the same code. resultMsg carries the
                // exception message.
                RESSA errResult = new RESSA();
                errResult.resultCode = resultCode;
                errResult.resultMsg = wex.Message;
                // Every WebException that reaches this point is reported through
                // App.CallSentryMessageSend, with the URL-and-body string and the full exception
                // text.
                App.CallSentryMessageSend(errlogstring, wex.ToString());
                // Non-pay requests also pass the URL-and-body string to
                // PosMain.Instance().AddData, unless the URL contains the second marker tested
                // here.
                if (!paySend && !targeturl.Contains("chat-gpt"))
                    PosMain.Instance().AddData(errlogstring);


                return JsonConvert.SerializeObject(errResult);
            }
            catch (Exception exx)
            {
                // Any non-web failure, such as a malformed URL in WebRequest.Create, is reported
                // but leaves result empty. ServerSendCallAsync then gets no RESSA it can parse and
                // falls into its generic 00001 branch.
                consoleLog(exx.ToString());
                App.CallSentryMessageSend(errlogstring, exx.ToString());
            }

            return result;
        }

        /// <summary>
        /// Same POST as callServerWebRequest, but with no API key header, no session cookie and no
        /// pass-through for 400 replies. Every WebException is reported and handed to AddData. It
        /// uses the same 30 second timeout and returns the body, a serialized RESSA or an empty
        /// string.
        /// </summary>
        public static string recallServerWebRequest(string stringdata, string targeturl)
        {
            string result = string.Empty;
            string errlogstring = targeturl + "&" + stringdata;
            try
            {
                HttpWebRequest request = WebRequest.Create(targeturl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeOut;
                request.Accept = "application/json";
                        
                request.UserAgent = Util.UserAgent;

                byte[] bytes = Encoding.UTF8.GetBytes(stringdata);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }

                using (WebResponse shops_response = request.GetResponse())
                {
                    using (Stream s = shops_response.GetResponseStream())
                    {
                        using (StreamReader sReader = new StreamReader(s))
                            result = sReader.ReadToEnd();
                    }
                }
            }
            catch (WebException wex)
            {
                consoleLog("WebException in sendcall ::: ");
                consoleLog(wex);

                string resultCode = "";
                var errorResponse = wex.Response as System.Net.HttpWebResponse;
                if (errorResponse != null)
                {
                    resultCode = GetCodeFromHttpStatusCode(errorResponse.StatusCode);
                }
                else
                {
                    resultCode = GetCodeFromWebExceptionStatus(wex.Status);
                }
                RESSA errResult = new RESSA();
                errResult.resultCode = resultCode;
                errResult.resultMsg = wex.Message;
                App.CallSentryMessageSend(errlogstring, wex.ToString());
                // Unlike callServerWebRequest, there is no pay or URL condition here, so every
                // WebException from this method reaches AddData.
                PosMain.Instance().AddData(errlogstring);

                return JsonConvert.SerializeObject(errResult);
            }
            catch (Exception exx)
            {
                consoleLog(exx.ToString());
                App.CallSentryMessageSend(errlogstring, exx.ToString());
            }

            return result;
        }

        public static void DSendCallAsync<T>(ServerAPIEnum.DAPIRequestPD name, DAPICS args, Action<T>? apiCallBack, Action<DAPICS>? errCallback = null, bool showLoading = true)
        {
            string returnstring = string.Empty;

            // Returns without doing anything when ValidationUtil.checkValidate rejects args.
            if (!ValidationUtil.checkValidate(args)) return;
            var res = args.ToNameValueCollection();

            string paramstring = JsonConvert.SerializeObject(args);


            if (apiCallBack != null)
            {
                apiCallBack(JsonConvert.DeserializeObject<T>(returnstring));
            }
        }


        /// <summary>
        /// Despite its name, runs synchronously on the calling thread. callServerWebRequest blocks
        /// for the HTTP exchange, and Dispatcher.Invoke blocks until the UI thread has handled the
        /// reply, so apiCallBack has normally run before this method returns. That lets callers
        /// such as CheckUserPassword read values their callback stored. When called from the UI
        /// thread, the HTTP wait blocks the UI for up to the 30 second timeout. The callback gets
        /// the raw response deserialized as T, whether or not the server reported success.
        /// </summary>
        public static void ServerSendCallAsync<T>(ServerAPIHandler.SERVERAPIName name,
                                              REQSA args,
                                              Action<T>? apiCallBack,
                                              Action<ServerAPIClass.RESSA>? errCallback = null, bool showLoading = true, bool paySend = false, bool showAlert = false, bool showErrorAlert = false)
        {
            try
            {
                string paramstring = "";

                // Sets the calling thread's UI culture to ko-KR on every call. This changes
                // culture-sensitive resource lookups on that thread for everything it does
                // afterwards, not only during this request.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");
                try
                {
                
                    // Pay requests take the key from APPKEYID and send an empty deviceID. Four
                    // session-opening calls overwrite that deviceID with the encrypted device ID:
                    // login, QR open, QR reopen and password reset. API_REQ_APPINFO keeps whatever
                    // appKeyID and deviceID the caller put in args.
                    if (paySend)
                    {
                        if (name != SERVERAPIName.API_REQ_APPINFO)
                        {
                            consoleLog("current APPKEYID ::: " + APPKEYID);
                            args.appKeyID = APPKEYID;
                            args.deviceID = ""; //empty key 보내지 않는 조건 
                        }

                        //app 실행 후 최초 한번만 primarykey 있음.
                        if ((name == SERVERAPIName.API_LOGIN) || (name == SERVERAPIName.API_QR_OPEN)
                        || (name == SERVERAPIName.API_QR_REOPEN) || (name == SERVERAPIName.API_RESET_PASSWORD))
                        {
                            args.deviceID = EncUtill.getRSAEncStringByChilkat(PosInfo.DeviceID);

                        }
                    }
                    else
                    {
                        // Non-pay requests carry the encrypted device ID, the current APPKEYID and
                        // the company number of PosMain.Instance().system. If that system record
                        // is null, the NullReferenceException is caught below and returned to the
                        // callback as a 00001 result.
                        args.deviceID = EncUtill.getRSAEncStringByChilkat(PosInfo.DeviceID);
                        args.appKeyID = APPKEYID;
                        args.companynum = PosMain.Instance().system.Companynum;
                    }

                    // Resolves against the Target_Run base address through GetApiTargetUri.
                    string urlString = GetApiTargetUri(name);

                    // Serialized after the fields above are filled, so the body includes the
                    // device, key and company values.
                    paramstring = JsonConvert.SerializeObject(args);
                    string response = callServerWebRequest(paramstring, urlString, paySend);

                    // All reply handling runs inside this Invoke on the UI thread, including the
                    // caller's callback. Callbacks may therefore touch WPF objects, but any DAO
                    // work they do also runs on the UI thread. A background worker that calls this
                    // method waits here until the UI thread has finished.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                        // Deserialized first as the base RESSA, only to read resultCode and the
                        // message fields. A null here comes from an empty response, which
                        // callServerWebRequest returns after a non-web exception, or from a body
                        // of null.
                        RESSA result = JsonConvert.DeserializeObject<ServerAPIClass.RESSA>(response);

                        if (result != null)
                        {

                            // A successful reply to any call except logout calls startAlive on the
                            // main window, so each successful request calls it again. A successful
                            // logout instead calls stopAlive and then DllExtTimerStop. Both inner
                            // Invoke calls complete before the code continues.
                            if (isSuccess(result.resultCode))
                            {
                                if (name != SERVERAPIName.API_LOGOUT)
                                {
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        ((PosMain)Application.Current.MainWindow).startAlive();
                                    }));
                                }
                                else if (name == SERVERAPIName.API_LOGOUT)
                                {
                                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                    {
                                        ((PosMain)Application.Current.MainWindow).stopAlive();
                                        ((PosMain)Application.Current.MainWindow).DllExtTimerStop();
                                    }));
                                }
                            }
                            else
                            {
                                // Failed replies are logged with the URL, request body and raw
                                // response before any popup, so the console holds the full
                                // exchange.
                                consoleLog("urlString :: " + urlString);
                                consoleLog("paramString :: " + paramstring);
                                consoleLog("responseTemp :: " + response);

                                // Pay failures always show a popup, chosen below. Non-pay failures
                                // show one only when showAlert is true. Otherwise the failure
                                // reaches the caller only through the resultCode its callback
                                // receives.
                                if (paySend)
                                {
                                    // When the pay server sends a cause object, its code and
                                    // message are appended to resultMsg through
                                    // Util.getCauseMsgStr before the popup. The callback's T is
                                    // parsed from the original response, so it does not see this
                                    // appended text.
                                    if (!string.IsNullOrEmpty(result.resultCode) && result.cause != null)
                                    {
                                        result.resultMsg = result.resultMsg + Util.getCauseMsgStr(result.cause.code, result.cause.message);

                                    }

                                    // A login-required or duplicated-login code shows the error
                                    // with Util.RestartForLogout as the close handler, so
                                    // dismissing the popup runs that routine. This check comes
                                    // before the APPINFO test, so these two codes take this path
                                    // even for API_REQ_APPINFO.
                                    if (RCNAME.LOGIN_REQUIRED.GetCode().Equals(result.resultCode)
                                        || RCNAME.LOGIND_DUPLICATED.GetCode().Equals(result.resultCode))
                                    {

                                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            ((PosMain)Application.Current.MainWindow).showErrorPopup(result.resultMsg, result.resultCode, Util.RestartForLogout);

                                        }));
                                    }
                                    else
                                    {
                                        // A failed API_REQ_APPINFO shows the error and calls
                                        // KillProgram when the popup is closed. Any other failing
                                        // pay call just shows the popup.
                                        if (name == SERVERAPIName.API_REQ_APPINFO)
                                        {
                                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                            {
                                                ((PosMain)Application.Current.MainWindow).showErrorPopup(result.resultMsg, result.resultCode, new Veldevel.Common.EventHandlers.PopupCloseHandler((test) => {
                                                    ((PosMain)Application.Current.MainWindow).KillProgram();
                                                }));

                                            }));
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                            {
                                                ((PosMain)Application.Current.MainWindow).showErrorPopup(result.resultMsg, result.resultCode);

                                            }));
                                        }

                                    }
                                }
                                else if (showAlert)
                                {
                                    ((PosMain)Application.Current.MainWindow).showErrorPopup(result.resultMsg, result.resultCode);
                                }
                            }
                    
                            // Reached for success and failure alike, and the same response text is
                            // parsed as T, so callers must check resultCode themselves. A null
                            // apiCallBack is allowed.
                            T returnValue = JsonConvert.DeserializeObject<T>(response);

                            apiCallBack?.Invoke(returnValue);

                        }
                        else
                        {
                            // The reply was empty or literally null. A generic 00001 error popup
                            // is shown whatever showAlert is, and the same error is fed to the
                            // callback.
                            consoleLog("urlString :: " + urlString);
                            consoleLog("paramString :: " + paramstring);
                            consoleLog("responseTemp :: " + response);

                            RESSA errResult = new RESSA();
                            errResult.resultCode = "00001";
                            errResult.resultMsg = "ErrorOccured";

                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ((PosMain)Application.Current.MainWindow).showErrorPopup(errResult.resultMsg, errResult.resultCode);

                            }));

                            // Round-trips the RESSA through JSON to get a T with the same
                            // resultCode and resultMsg. This works as long as T has those
                            // properties; every other member of T stays at its default.
                            T returnValue = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(errResult));

                            apiCallBack?.Invoke(returnValue);
                        }
                        
                    }));     
                }
                catch (Exception ex)
                {
                    // Catches failures raised while filling args, building the URL, posting, or
                    // doing the dispatcher work.
                    consoleLog("param :: " + paramstring);
                    consoleLog("Errormessage :: " + ex.Message);
                    // resultMsg holds the full exception text, not a user message. The popup below
                    // uses a fixed connection-failure message instead.
                    RESSA errResult = new RESSA { resultCode = "00001", resultMsg = ex.ToString() };

                    App.CallSentryMessageSend(errResult, ex.ToString());
                    // Shows the popup only when showErrorAlert is set. No helper in this class
                    // passes it, so their failures here surface only through logs, the error
                    // report and the callback.
                    if (showErrorAlert)
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ((PosMain)Application.Current.MainWindow).showErrorPopup(Veldevel.Globalization.Message.ERROR_SERVERCONNECTIONFAILED, errResult.resultCode)));


                    T returnValue = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(errResult));

                    apiCallBack?.Invoke(returnValue);
                }
                finally
                {
                    // Runs after every path through the inner try, including errors. It only
                    // closes a loading popup; opening one is left to the caller.
                    if (showLoading)
                    {
                        UiUtill.closeLoadingPopup();
                    }
                }
            }
            catch (Exception ex)
            {
                // Outer guard for anything the inner handlers or the finally block throw, such as
                // a failed culture switch or a failing closeLoadingPopup. It reports with the enum
                // value as context and still gives the callback a 00001 result.
                consoleLog("ServerSendCallAsync Error :: " + ex.ToString());
                App.CallSentryMessageSend(name, ex.ToString());

                RESSA errResult = new RESSA { resultCode = "00001", resultMsg = ex.ToString() };

                T returnValue = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(errResult));

                apiCallBack?.Invoke(returnValue);
            }

            return;
        }

        public static string GetApiTargetTestUri(SERVERAPIName name)
        {
            // 테스트|개발 서버 주소
            string uri = TargetServer.Target_Dev.ToString();
            // Same concatenation as GetApiTargetUri, but against the Target_Dev base entry. For
            // example, API_LOGIN gives GetString("Target_Dev") + GetString("API_LOGIN").
            return apiSource.GetString(uri) + apiSource.GetString(name.ToString());
        }

        /// <summary>
        /// Returns the base address plus the endpoint path, both read from Api_Resources. For
        /// API_POS_VERSIONGET it is GetString("Target_Run") + GetString("API_POS_VERSIONGET"). The
        /// base is picked here by a fixed enum member.
        /// </summary>
        public static string GetApiTargetUri(SERVERAPIName name)
        {
            string url = "";

            url = TargetServer.Target_Run.ToString();

            return apiSource.GetString(url) + apiSource.GetString(name.ToString());
        }

        /// <summary>
        /// Returns only the Target_Run base address, for callers that append their own path.
        /// </summary>
        public static string GetApiTargetUri()
        {
            string url = "";

            url = TargetServer.Target_Run.ToString();

            return apiSource.GetString(url);
        }

        /// <summary>
        /// Returns the base address of the pay server from the Target_Run_Pay resource, with no
        /// endpoint part.
        /// </summary>
        public static string GetPayTargetUri()
        {
            string url = "";

            url = TargetServer.Target_Run_Pay.ToString();

            return apiSource.GetString(url);
        }

        /// <summary>
        /// Runs thirteen table uploads in a fixed order and joins their returned strings.
        /// UploadPOSSystem finishes its request before returning. The others start a
        /// BackgroundWorker and return once it is started, so their part of the joined string is
        /// normally just the label. Their requests may still be running, and overlapping one
        /// another, when this method returns.
        /// </summary>
        public static string UploadDBDataAll()
        {
            string? returnstring = string.Empty;

            try
            {
                returnstring += UploadPOSSystem();
                returnstring += UploadPOSUser();
                returnstring += UploadPOSTable();
                returnstring += UploadPOSPrinter();
                returnstring += UploadPOSCAT();
                returnstring += UploadPOSPrintForm();
                returnstring += UploadPOSCardCpname();
                returnstring += UploadPOSProduct();
                returnstring += UploadPOSSale();
                returnstring += UploadPOSOrder();
                returnstring += UploadPOSDeposit();
                returnstring += UploadPOSOrderWait();
                returnstring += UploadPOSInoutcash();
            }
            catch (Exception ex)
            {
                // Any exception replaces everything collected so far with just its message.
                returnstring = ex.Message;
                App.CallSentryMessageSend("UploadDBDataAll", ex.ToString());
            }

            return returnstring;
        }





        /// <summary>
        /// Sends the in-memory system record, wrapped in a one-item list, on the calling thread.
        /// Because ServerSendCallAsync runs the callback before returning, the returned string
        /// already ends with the server's resultMsg.
        /// </summary>
        public static string UploadPOSSystem()
        {
            string returnstring = "POSSystem Upload : ";
            List<POSSystem> syslist = new List<POSSystem>();
            syslist.Add(PosMain.Instance().system);
            SV_REQ_08 reqdata = new SV_REQ_08();

            reqdata.SystemList = syslist;

            ServerSendCallAsync<SV_RES_08>(SERVERAPIName.API_UPLOAD_POSSYSTEM, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }
        /// <summary>
        /// Uploads every user row read from SQLite. The read and the request run on a
        /// BackgroundWorker thread, while the reply callback runs on the UI thread through the
        /// dispatcher.
        /// </summary>
        public static string UploadPOSUser()
        {
            string returnstring = "POSUser Upload : ";
            try
            {
                // The worker is only referenced by its DoWork closure. An exception thrown inside
                // DoWork is captured by BackgroundWorker for RunWorkerCompleted, which nothing
                // subscribes to here, so this method's catch only sees failures while the worker
                // is being created or started.
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    var users = Database.SQLite.Instance().DaoUser.GetAllUserInfo();


                    SV_REQ_09 reqdata = new SV_REQ_09();


                    reqdata.UserList = users;

                    ServerSendCallAsync<SV_RES_09>(SERVERAPIName.API_UPLOAD_POSUSER, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    },null, true);

                };

                // Returns right after starting the worker, so returnstring is normally still the
                // label. The callback appends to the captured variable later.
                BackgW.RunWorkerAsync();
            }

            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSUser", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Sends every user row read from SQLite, the same payload as UploadPOSUser, through the
        /// same worker pattern. Failures are reported under this method's name.
        /// </summary>
        public static string UploadPOSUserPart(List<Database.Model.User> users)
        {
            string returnstring = "POSUser Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    var allusers = Database.SQLite.Instance().DaoUser.GetAllUserInfo();

                    SV_REQ_09 reqdata = new SV_REQ_09();


                    reqdata.UserList = allusers;

                    ServerSendCallAsync<SV_RES_09>(SERVERAPIName.API_UPLOAD_POSUSER, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);
                };

                BackgW.RunWorkerAsync();
            }

            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSUserPart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Sends the four section and table lists, regular and golf, read from SQLite, in one
        /// API_UPLOAD_POSTABLE request so the server receives them together.
        /// </summary>
        public static string UploadPOSTable()
        {
            string returnstring = "POSTable Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_10 reqdata = new SV_REQ_10();

                    reqdata.SectionList = Database.SQLite.Instance().DaoSection.GetAllSectionAreaInfo();
                    reqdata.GolfSectionList = Database.SQLite.Instance().DaoGolfSection.GetAllSectionAreaInfo();
                    reqdata.TableList = Database.SQLite.Instance().DaoTable.GetAllTableInfo();
                    reqdata.GolfTableList = Database.SQLite.Instance().DaoGolfTable.GetAllTableInfo();

                    ServerSendCallAsync<SV_RES_10>(SERVERAPIName.API_UPLOAD_POSTABLE, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);
                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSTable", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Same request as UploadPOSTable, but each list comes from the DAOs' Part queries given
        /// starttime. starttime is passed through unchanged, in whatever format those queries
        /// expect.
        /// </summary>
        public static string UploadPOSTablePart(string starttime)
        {
            string returnstring = "POSTable Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_10 reqdata = new SV_REQ_10();

                    reqdata.SectionList = Database.SQLite.Instance().DaoSection.GetUploadSectionAreaInfoPart(starttime);
                    reqdata.GolfSectionList = Database.SQLite.Instance().DaoGolfSection.GetUploadSectionAreaInfoPart(starttime);
                    reqdata.TableList = Database.SQLite.Instance().DaoTable.GetUploadTableInfoPart(starttime);
                    reqdata.GolfTableList = Database.SQLite.Instance().DaoGolfTable.GetUploadTableInfoPart(starttime);

                    ServerSendCallAsync<SV_RES_10>(SERVERAPIName.API_UPLOAD_POSTABLE, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);
                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSTablePart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Reads the printer list inside the worker and uploads it under API_UPLOAD_POSPRINTER.
        /// </summary>
        public static string UploadPOSPrinter()
        {
            string returnstring = "POSPrinter Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object ?obj, DoWorkEventArgs e) =>
                {
                    List<Printer> printerList = Database.SQLite.Instance().DaoPrinter.GetPrinterListData();
                    SV_REQ_11 reqdata = new SV_REQ_11();

                    reqdata.PrinterList = printerList;

                    ServerSendCallAsync<SV_RES_11>(SERVERAPIName.API_UPLOAD_POSPRINTER, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSPrinter", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Uploads the caller's printer list as given. The list is read on the worker thread, so
        /// the caller should leave it unchanged until the request has been sent.
        /// </summary>
        public static string UploadPOSPrinterPart(List<Database.Model.Printer> item)
        {
            string returnstring = "POSPrinter Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_11 reqdata = new SV_REQ_11();

                    reqdata.PrinterList = item;

                    ServerSendCallAsync<SV_RES_11>(SERVERAPIName.API_UPLOAD_POSPRINTER, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSPrinterPart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Uploads the given CAT list as it is, on a worker, using the same request type as
        /// UploadPOSCAT.
        /// </summary>
        public static string UploadPOSCATPart(List<Database.Model.CAT> item)
        {
            string returnstring = "POSCAT Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_12 reqdata = new SV_REQ_12();

                    reqdata.CatList = item;

                    ServerSendCallAsync<SV_RES_12>(SERVERAPIName.API_UPLOAD_POSCAT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);
                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSCATPart", ex.ToString());
            }

            return returnstring;
        }
        
        /// <summary>
        /// Reads every CAT row from SQLite on the worker and uploads them.
        /// </summary>
        public static string UploadPOSCAT()
        {
            string returnstring = "POSCAT Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    List<Database.Model.CAT> catList = Database.SQLite.Instance().DaoCat.GetCATList();
                    SV_REQ_12 reqdata = new SV_REQ_12();

                    reqdata.CatList = catList;

                    ServerSendCallAsync<SV_RES_12>(SERVERAPIName.API_UPLOAD_POSCAT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSCAT", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Sends PosMain.Instance().PrintformList, the in-memory list, instead of reading print
        /// forms from SQLite. The list is read on the worker thread.
        /// </summary>
        public static string UploadPOSPrintForm()
        {
            string returnstring = "POSPrintForm UPload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_13 reqdata = new SV_REQ_13();

                    reqdata.PrintformList = PosMain.Instance().PrintformList;

                    ServerSendCallAsync<SV_RES_13>(SERVERAPIName.API_UPLOAD_POSPRINTFORM, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSPrintForm", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Uploads card company names read through DaoCardCPName, on a worker.
        /// </summary>
        public static string UploadPOSCardCpname()
        {
            string returnstring = "POSCardCpname Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_14 reqdata = new SV_REQ_14();

                    reqdata.CardnameList = Database.SQLite.Instance().DaoCardCPName.GetCardCpNames();

                    ServerSendCallAsync<SV_RES_14>(SERVERAPIName.API_UPLOAD_POSCARDCPNAME, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSCardCpname", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Sends categories, products, options, product-option links and option details together in
        /// one API_UPLOAD_POSPRODUCT request. The delete-sequence lists of SV_REQ_15 are left unset
        /// here, unlike in ChangedUploadProductAll.
        /// </summary>
        public static string UploadPOSProduct()
        {
            string returnstring = "POSProduct Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_15 reqdata = new SV_REQ_15();

                    reqdata.CategoryList = Database.SQLite.Instance().DaoCategory.GetAllCategoryInfo();
                    reqdata.ProductList = Database.SQLite.Instance().DaoProduct.GetAllProductInfo();
                    reqdata.OptionList = Database.SQLite.Instance().DaoOption.GetAllTableOptionInfo();
                    reqdata.ProductoptionlinkList = Database.SQLite.Instance().DaoProductOptionLink.GetAllProductOptionLinkInfo();
                    reqdata.OptiondetailList = Database.SQLite.Instance().DaoOptionDetail.GetOptionDetailList();

                    ServerSendCallAsync<SV_RES_15>(SERVERAPIName.API_UPLOAD_POSPRODUCT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSProduct", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Uploads the given sale list as it is, on a worker.
        /// </summary>
        public static string UploadPOSSalePart(List<PosSale> possale)
        {
            string returnstring = "POSSale Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_16 reqdata = new SV_REQ_16();

                    reqdata.PossaleList = possale;

                    ServerSendCallAsync<SV_RES_16>(SERVERAPIName.API_UPLOAD_POSSALE, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSSalePart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Wraps the single sale in a new list on the calling thread before starting the worker,
        /// then sends it like the list overload.
        /// </summary>
        public static string UploadPOSSalePart(PosSale possale) {
            string returnstring = "POSSale Upload : ";
            var temppossales = new List<Database.Model.PosSale>();

            temppossales.Add(possale);
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_16 reqdata = new SV_REQ_16();

                    reqdata.PossaleList = temppossales;

                    ServerSendCallAsync<SV_RES_16>(SERVERAPIName.API_UPLOAD_POSSALE, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSSalePart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Reads every sale row from SQLite on the worker and uploads all of them.
        /// </summary>
        public static string UploadPOSSale()
        {
            string returnstring = "POSSale Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_16 reqdata = new SV_REQ_16();

                    reqdata.PossaleList = Database.SQLite.Instance().DaoPosSale.GetAllPosSaleInfo();

                    ServerSendCallAsync<SV_RES_16>(SERVERAPIName.API_UPLOAD_POSSALE, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSSale", ex.ToString());
            }

            return returnstring;
        } 

        /// <summary>
        /// Gathers the order table and its five child tables (products, options, option details,
        /// payments and print rows). It sends them in one API_UPLOAD_POSORDER request, so the
        /// server gets parents and children together.
        /// </summary>
        public static string UploadPOSOrder()
        {
            string returnstring = "POSOrder Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_17 reqdata = new SV_REQ_17();

                    reqdata.OrderList = Database.SQLite.Instance().DaoOrder.GetOrderListAll();
                    reqdata.OrderproductList = Database.SQLite.Instance().DaoOrderProduct.GetReceiptProdcuctListAll();
                    reqdata.OrderoptionList = Database.SQLite.Instance().DaoOrderOption.GetReceiptOptionListAll();
                    reqdata.OrderoptiondetailList = Database.SQLite.Instance().DaoOrderOptionDetail.GetReceiptOptionDetailListAll();
                    reqdata.OrderpaymentList = Database.SQLite.Instance().DaoOrderPayment.GetOrderPaymentListAll();
                    reqdata.OrderprintrowList = Database.SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowListAll();
                    
                    ServerSendCallAsync<SV_RES_17>(SERVERAPIName.API_UPLOAD_POSORDER, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); 
                App.CallSentryMessageSend("UploadPOSOrder", ex.ToString());
            }

            return returnstring;
        }
        

        /// <summary>
        /// Does not call the server directly. It queues each order's code in the local upload table
        /// and, when the uploader process's hidden message window is found, notifies that process
        /// with a WM_COPYDATA message. All of this runs on a worker thread.
        /// </summary>
        public static string UploadPOSOrderPart(List<Order> orders, List<Database.Model.OrderProduct> orderProducts, List<Database.Model.OrderOption> orderOptions, List<Database.Model.OrderOptionDetail> orderOptionDetails, List<Database.Model.OrderPayment> orderPayments, List<Database.Model.OrderPrintRow> orderPrintRows)
        {
            string returnstring = "POSOrder Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    // Called before the window lookup; the lookup result alone decides whether a
                    // message is sent.
                    PosMain.Instance().CheckUploaderAlive();

                    IntPtr hwnd = CommonUtil.GetMessageWindowHandleByProcessName("MPOSUploader", "HiddenMessageWindow");
                    // A zero handle means no such window was found. The rows are still queued
                    // below; only the notification is skipped.
                    bool isClient = hwnd != IntPtr.Zero;

                    // The company number is read again for each order from the same
                    // PosMain.Instance().system record.
                    foreach (var order in orders)
                    {
                        string companynum = PosMain.Instance().system.Companynum;
                        string ordercode = order.Ordercode;
                        // One row per order, with an empty extern sequence and data type 0.
                        // UploadPOSExternOrder writes data type 1 rows to the same table.
                        Database.SQLite.Instance().DaoUploadData.InsertUploadData(companynum, ordercode, string.Empty, 0);
                    }

                    if (isClient)
                    {
                        // Only the last order's code is sent, with data type 0 and the company
                        // number. For example, for orders A, B and C the message names C while all
                        // three rows are already queued. With an empty orders list and the window
                        // present, Last() throws inside DoWork, where this method's catch does not
                        // see it.
                        string jsonstring = JsonConvert.SerializeObject(new MessageClass()
                        {
                            companynum = PosMain.Instance().system.Companynum,
                            ordercode = orders.Last().Ordercode,
                            datatype = 0,
                        });

                        // Terminated with '\0' and sized from the UTF-8 bytes, so cbData counts
                        // the terminator too. Example: a 40-byte JSON string gives cbData 41.
                        byte[] sarr = Encoding.UTF8.GetBytes(jsonstring + '\0');
                        // Copied to unmanaged memory because COPYDATASTRUCT.lpData must point to
                        // memory that does not move during the send.
                        IntPtr unmanagedPointer = Marshal.AllocHGlobal(sarr.Length);
                        Marshal.Copy(sarr, 0, unmanagedPointer, sarr.Length);

                        var cds = new UploadSendApi.COPYDATASTRUCT();
                        cds.dwData = IntPtr.Zero;
                        cds.cbData = sarr.Length;
                        cds.lpData = unmanagedPointer;

                        // SendMessage returns only after the target window has processed the
                        // message, and WM_COPYDATA has the system copy the data into the receiving
                        // process. That is why the buffer can be freed on the next line.
                        UploadSendApi.SendMessage(hwnd, UploadSendApi.WM_COPYDATA, IntPtr.Zero, ref cds);

                        Marshal.FreeHGlobal(unmanagedPointer);
                    }
                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSOrderPart", ex.ToString());
            }

            return returnstring;
        }
        /// <summary>
        /// Reads all deposits from SQLite on a worker and uploads them.
        /// </summary>
        public static string UploadPOSDeposit()
        {
            string returnstring = "POSDeposit Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_18 reqdata = new SV_REQ_18();

                    reqdata.DepositList = Database.SQLite.Instance().DaoDeposit.GetDepositDataAll();

                    ServerSendCallAsync<SV_RES_18>(SERVERAPIName.API_UPLOAD_POSDEPOSIT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSDeposit", ex.ToString());
            }

            return returnstring;
        }
        /// <summary>
        /// Uploads the given deposit list as it is, on a worker.
        /// </summary>
        public static string UploadPOSDepositPart(List<Database.Model.Deposit> deposits)
        {
            string returnstring = "POSDeposit Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_18 reqdata = new SV_REQ_18();

                    reqdata.DepositList = deposits;

                    ServerSendCallAsync<SV_RES_18>(SERVERAPIName.API_UPLOAD_POSDEPOSIT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSDepositPart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Reads all order-wait rows from SQLite on a worker and uploads them.
        /// </summary>
        public static string UploadPOSOrderWait()
        {
            string returnstring = "POSOrderWait Upload : ";

            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_19 reqdata = new SV_REQ_19();

                    reqdata.OrderwaitList = Database.SQLite.Instance().DaoOrderWait.GetOrderWaitAll();

                    ServerSendCallAsync<SV_RES_19>(SERVERAPIName.API_UPLOAD_POSORDERWAIT, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSOrderWait", ex.ToString());
            }

            return returnstring;
        }
        /// <summary>
        /// Reads all cash in/out rows from SQLite on a worker and uploads them.
        /// </summary>
        public static string UploadPOSInoutcash()
        {
            string returnstring = "POSInoutcash Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_20 reqdata = new SV_REQ_20();

                    reqdata.InoutcashList = Database.SQLite.Instance().DaoInOutCash.GetInOutCashAll();
                    ServerSendCallAsync<SV_RES_20>(SERVERAPIName.API_UPLOAD_POSINOUTCASH, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSInoutcash", ex.ToString());
            }

            return returnstring;
        }
        /// <summary>
        /// Uploads the given cash in/out list as it is, on a worker.
        /// </summary>
        public static string UploadPOSInoutcashPart(List<InoutCash> inoutcash)
        {
            string returnstring = "POSInoutcash Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_20 reqdata = new SV_REQ_20();

                    reqdata.InoutcashList = inoutcash;

                    ServerSendCallAsync<SV_RES_20>(SERVERAPIName.API_UPLOAD_POSINOUTCASH, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSInoutcashPart", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Uploads the given golf store list under API_UPLOAD_GOLFSTOREINFO, on a worker.
        /// </summary>
        public static string UploadGolfStoreInfo(List<GolfStoreInfo> golfStoreInfos)
        {
            string returnstring = "GolfStoreInfo Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    SV_REQ_21 reqdata = new SV_REQ_21();

                    reqdata.GolfStoreList = golfStoreInfos;

                    ServerSendCallAsync<SV_RES_21>(SERVERAPIName.API_UPLOAD_GOLFSTOREINFO, reqdata, res =>
                    {
                        returnstring += res.resultMsg;
                    }, null, true);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadGolfStoreInfo", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// Runs fifteen downloads one after another on the calling thread and queues each returned
        /// string on the registration page's view model. Each download has written its reply to
        /// SQLite before the next one starts, because ServerSendCallAsync returns after the
        /// callback. sender must be a RegistPageViewModel. If it is not, the first download still
        /// runs, then the call on the null receiver throws and the catch ends the sequence with its
        /// message as the result.
        /// </summary>
        public static string DBDataDownloadAll(object sender)
        {
            string returnstring = "";

            try
            {
                (sender as RegistPageViewModel).AddQueue(DownloadPOSSystem());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSUser());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSTable());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSPrintForm());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSProduct());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSSale());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSDeposit());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSOrder(null, null));
                (sender as RegistPageViewModel).AddQueue(DownloadPOSInoutcash());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSPrinter());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSCAT());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSOtherpay());
                (sender as RegistPageViewModel).AddQueue(DownloadPOSParsePattern(""));
                (sender as RegistPageViewModel).AddQueue(DownloadExternOrder());
                (sender as RegistPageViewModel).AddQueue(DownloadGolfStoreInfo());

                // Runs after DownloadPOSUser has written the downloaded users, so the saved
                // TempUserModel is written over that data. Skipped when no model was saved.
                if (PosMain.Instance().TempUserModel != null)
                {
                    //재시작 하기 위해 변경한 사용자 정보 복구
                    Database.SQLite.Instance().DaoUser.UdateUserInfo(PosMain.Instance().TempUserModel);
                }
            }
            catch (Exception ex)
            {
                returnstring = ex.Message;
                App.CallSentryMessageSend("DBDataDownloadAll", ex.ToString());
            }
            
            return returnstring;
        }

        /// <summary>
        /// Downloads in sequence and joins the result strings instead of queuing them. Its list
        /// differs from DBDataDownloadAll: it includes card company names, leaves out extern orders
        /// and golf store info, and does not restore TempUserModel.
        /// </summary>
        public static string DBDataDownloadAllButton()
        {
            string returnstring = "";

            try
            {
                returnstring += DownloadPOSSystem();
                returnstring += DownloadPOSUser();
                returnstring += DownloadPOSTable();
                returnstring += DownloadPOSPrintForm();
                returnstring += DownloadPOSCardCpname();
                returnstring += DownloadPOSProduct();
                returnstring += DownloadPOSSale();
                returnstring += DownloadPOSDeposit();
                returnstring += DownloadPOSOrder(null, null);
                returnstring += DownloadPOSInoutcash();
                returnstring += DownloadPOSPrinter();
                returnstring += DownloadPOSCAT();
                returnstring += DownloadPOSOtherpay();
                returnstring += DownloadPOSParsePattern("");
            }
            catch (Exception ex)
            {
                returnstring = ex.Message;
                App.CallSentryMessageSend("DBDataDownloadAllButton", ex.ToString());
            }

            return returnstring;
        }

        /// <summary>
        /// POS시스템 정보 다운로드
        /// </summary>
        /// <returns>리턴스트링</returns>
        public static string DownloadPOSSystem()
        {
            // Each server system record is written through SetPOSSystemInfo, then
            // PosMain.Instance().system is reloaded from SQLite, so later non-pay requests send
            // the downloaded company number. A null list leaves both the table and the in-memory
            // record untouched.
            string returnstring = "POSSystem Download : ";

            SV_REQ_22 reqdata = new SV_REQ_22();

            ServerSendCallAsync<SV_RES_22>(SERVERAPIName.API_DOWNLOAD_POSSYSTEM, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.SystemList != null)
                {
                    foreach (POSSystem syslist in res.SystemList)
                        Database.SQLite.Instance().DaoSystem.SetPOSSystemInfo(syslist);

                    PosMain.Instance().system = Database.SQLite.Instance().DaoSystem.GetPOSSystemInfo();

                }
            }, null, true);

            return returnstring;

        }

        /// <summary>
        /// Writes each golf store record from the reply one at a time. A null list writes nothing.
        /// </summary>
        public static string DownloadGolfStoreInfo()
        {
            string returnstring = "GolfStoreInfo Download : ";

            ServerAPIClass.golfStoreInfo_Req reqdata = new ServerAPIClass.golfStoreInfo_Req();

            ServerSendCallAsync<ServerAPIClass.golfStoreInfo_Res>(SERVERAPIName.API_DOWNLOAD_GOLFSTOREINFO, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.golfStoreList != null)
                {
                    foreach (var item in res.golfStoreList)
                        Database.SQLite.Instance().DaoGolfStore.SetGolfStoreInfo(item);
                }
            }, null, true);

            return returnstring;

        }
        /// <summary>
        /// 사용자 정보 다운로드
        /// </summary>
        /// <returns>리턴스트링</returns>
        public static string DownloadPOSUser()
        {
            // A null or empty user list skips SetUserListInfo, so local users stay as they were.
            // In DBDataDownloadAll this runs before TempUserModel is restored.
            string returnstring = "POSUser Download : ";

            SV_REQ_23 reqdata = new SV_REQ_23();
            
            ServerSendCallAsync<SV_RES_23>(SERVERAPIName.API_DOWNLOAD_POSUSER, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.UserList != null && res.UserList.Count > 0)
                {
                    Database.SQLite.Instance().DaoUser.SetUserListInfo(res.UserList);
                }
            }, null, true);

            return returnstring;
        }

        /// <summary>
        /// Sends the same user download request but only records resultMsg; the returned users are
        /// not written to SQLite.
        /// </summary>
        public static string DownloadPOSUserPart()
        {
            string returnstring = "POSUser Download : ";

            SV_REQ_23 reqdata = new SV_REQ_23();

            ServerSendCallAsync<SV_RES_23>(SERVERAPIName.API_DOWNLOAD_POSUSER, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
            }, null, true);

            return returnstring;
        }
        /// <summary>
        /// 테이블 정보 다운로드
        /// </summary>
        /// <returns>리턴스트링</returns>
        public static string DownloadPOSTable()
        {
            // Each of the four lists is stored only when it has entries. For example, a reply with
            // sections but no golf tables updates the section table and leaves the golf table rows
            // as they were.
            string returnstring = "POSTable Download : ";

            SV_REQ_24 reqdata = new SV_REQ_24();

            ServerSendCallAsync<SV_RES_24>(SERVERAPIName.API_DOWNLOAD_POSTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.SectionList != null && res.SectionList.Count > 0)
                {
                    Database.SQLite.Instance().DaoSection.SetSectionListInfo(res.SectionList);
                }
                if (res.GolfSectionList != null && res.GolfSectionList.Count > 0)
                {
                    Database.SQLite.Instance().DaoGolfSection.SetSectionListInfo(res.GolfSectionList);
                }
                if (res.TableList != null && res.TableList.Count > 0)
                {
                    Database.SQLite.Instance().DaoTable.SetTableListInfo(res.TableList);
                }
                if (res.GolfTableList != null && res.GolfTableList.Count > 0)
                {
                    Database.SQLite.Instance().DaoGolfTable.SetTableListInfo(res.GolfTableList);
                }
            }, null, true);

            return returnstring;
        }

        /// <summary>
        /// Stores print forms only when the reply list has entries.
        /// </summary>
        public static string DownloadPOSPrintForm()
        {
            string returnstring = "POSPrintForm UPload : ";
            SV_REQ_25 reqdata = new SV_REQ_25();

            ServerSendCallAsync<SV_RES_25>(SERVERAPIName.API_DOWNLOAD_POSPRINTFORM, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.PrintformList != null && res.PrintformList.Count > 0)
                {
                    Database.SQLite.Instance().DaoPrintForm.SetPrintFormListInfo(res.PrintformList);
                }
            }, null, true);

            return returnstring;
        }

        /// <summary>
        /// Stores card company names only when the reply list has entries.
        /// </summary>
        public static string DownloadPOSCardCpname()
        {
            string returnstring = "POSCardCpname Download : ";

            SV_REQ_26 reqdata = new SV_REQ_26();

            ServerSendCallAsync<SV_RES_26>(SERVERAPIName.API_DOWNLOAD_POSCARDCPNAME, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.CardcpnameList != null && res.CardcpnameList.Count > 0)
                {
                    Database.SQLite.Instance().DaoCardCPName.SetCardCpNameListInfo(res.CardcpnameList);
                }
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Writes categories, products, options, option details and product-option links in that
        /// order, each only when its list has entries.
        /// </summary>
        public static string DownloadPOSProduct()
        {
            string returnstring = "POSProduct Download : ";

            SV_REQ_27 reqdata = new SV_REQ_27();

            ServerSendCallAsync<SV_RES_27>(SERVERAPIName.API_DOWNLOAD_POSPRODUCT, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.CategoryList != null && res.CategoryList.Count > 0)
                {
                    Database.SQLite.Instance().DaoCategory.SetCategoryListInfo(res.CategoryList);
                }
                if (res.ProductList != null && res.ProductList.Count > 0)
                {
                    Database.SQLite.Instance().DaoProduct.SetProductListInfo(res.ProductList);
                }
                if (res.OptionList != null && res.OptionList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOption.SetOptionListInfo(res.OptionList);
                }
                if (res.OptiondetailList != null && res.OptiondetailList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOptionDetail.SetOrderOptionDetailListInfo(res.OptiondetailList);
                }
                if (res.ProductoptionlinkList != null && res.ProductoptionlinkList.Count > 0)
                {
                    Database.SQLite.Instance().DaoProductOptionLink.SetProductOptionLinkListInfo(res.ProductoptionlinkList);
                }
            }, null, true);

            return returnstring;
        }

        /// <summary>
        /// Stores sales only when the reply list has entries.
        /// </summary>
        public static string DownloadPOSSale()
        {
            string returnstring = "POSSale Download : ";

            SV_REQ_28 reqdata = new SV_REQ_28();

            ServerSendCallAsync<SV_RES_28>(SERVERAPIName.API_DOWNLOAD_POSSALE, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.PossaleList != null && res.PossaleList.Count > 0)
                {
                    Database.SQLite.Instance().DaoPosSale.SetPosSaleListInfo(res.PossaleList);
                }
            }, null, true);
            return returnstring;
        }

        public static string DownloadPOSDeposit()
        {
            string returnstring = "POSDeposit Download : ";

            SV_REQ_29 reqdata = new SV_REQ_29();
            ServerSendCallAsync<SV_RES_29>(SERVERAPIName.API_DOWNLOAD_POSDEPOSIT, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                // Writes deposits one row at a time. An empty list writes nothing, and a null list
                // skips the loop.
                if (res.DepositList != null)
                {
                    foreach (Deposit depositlist in res.DepositList)
                        Database.SQLite.Instance().DaoDeposit.SetDepositInfo(depositlist);
                }
            }, null, true);
            return returnstring;
        }


        /// <summary>
        /// Sends the date range as given; DBDataDownloadAll and DBDataDownloadAllButton pass null
        /// for both. The six order lists are then stored in the order shown, orders first, each
        /// only when it has entries.
        /// </summary>
        public static string DownloadPOSOrder(string startdatestring, string enddatestring)
        {
            SV_REQ_30 reqdata = new SV_REQ_30();
            reqdata.startdate = startdatestring;
            reqdata.enddate = enddatestring;
            string returnstring = "POSOrder Download : ";

            ServerSendCallAsync<SV_RES_30>(SERVERAPIName.API_DOWNLOAD_POSORDER, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.OrderList != null && res.OrderList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrder.SetOrderListInfo(res.OrderList);
                }
                if (res.OrderproductList != null && res.OrderproductList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderProduct.SetOrderProductListInfo(res.OrderproductList);
                }
                if (res.OrderoptionList != null && res.OrderoptionList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderOption.SetOrderOptionListInfo(res.OrderoptionList);
                }
                if (res.OrderoptiondetailList != null && res.OrderoptiondetailList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderOptionDetail.SetOrderOptionDetailListInfo(res.OrderoptiondetailList);
                }
                if (res.OrderprintrowList != null && res.OrderprintrowList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderPrintRow.SetOrderPrintRowListInfo(res.OrderprintrowList);
                }
                if (res.OrderpaymentList != null && res.OrderpaymentList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderPayment.SetOrderPaymentListInfo(res.OrderpaymentList);
                }
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Stores order-wait rows only when the reply list has entries.
        /// </summary>
        public static string DownloadPOSOrderWait()
        {
            string returnstring = "POSOrderWait Download : ";

            SV_REQ_31 reqdata = new SV_REQ_31();

            ServerSendCallAsync<SV_RES_31>(SERVERAPIName.API_DOWNLOAD_POSORDERWAIT, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.OrderwaitList != null && res.OrderwaitList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOrderWait.SetOrderWaitListInfo(res.OrderwaitList);
                }
            }, null, true);

            return returnstring;
        }
        /// <summary>
        /// Writes each cash in/out row individually. A null list writes nothing.
        /// </summary>
        public static string DownloadPOSInoutcash()
        {
            string returnstring = "POSInoutcash Download : ";

            SV_REQ_32 reqdata = new SV_REQ_32();

            ServerSendCallAsync<SV_RES_32>(SERVERAPIName.API_DOWNLOAD_POSINOUTCASH, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.InoutcashList != null)
                {
                    foreach (InoutCash inoutcashlist in res.InoutcashList)
                        Database.SQLite.Instance().DaoInOutCash.SetInOutCashInfo(inoutcashlist);
                }
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Writes each printer from the reply individually. A null list writes nothing.
        /// </summary>
        public static string DownloadPOSPrinter()
        {
            string returnstring = "POSPrinter Download : ";

            SV_REQ_33 reqdata = new SV_REQ_33();

            ServerSendCallAsync<SV_RES_33>(SERVERAPIName.API_DOWNLOAD_POSPRINTER, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
               
                if (res.PrinterList != null)
                {
                    foreach (Printer pl in res.PrinterList)
                        Database.SQLite.Instance().DaoPrinter.SetPrinterInfo(pl);
                }
            }, null, true);

            return returnstring;
        }

        /// <summary>
        /// Writes each CAT entry from the reply individually. A null list writes nothing.
        /// </summary>
        public static string DownloadPOSCAT()
        {
            string returnstring = "POSCAT Download : ";

            SV_REQ_34 reqdata = new SV_REQ_34();

            ServerSendCallAsync<SV_RES_34>(SERVERAPIName.API_DOWNLOAD_POSCAT, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.CatList != null)
                {
                    foreach (var cat in res.CatList)
                        Database.SQLite.Instance().DaoCat.SetCATInfo(cat);
                }
            }, null, true);

            return returnstring;

        }


        //옵션상품
        #region

        public static string UploadPOSCategoryTable(List<Database.Model.Category> categories)
        {
            // Calls ServerSendCallAsync on the caller's thread. Unlike the BackgroundWorker
            // uploads, the returned string already includes resultMsg, and a call from the UI
            // thread blocks it for the whole request.
            string returnstring = "POSCategoryTable Upload : ";
            SV_REQ_38 reqdata = new SV_REQ_38();
            reqdata.CategoryList = categories;
            ServerSendCallAsync<SV_RES_38>(SERVERAPIName.API_UPLOAD_POSCATEGORYTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Same direct, blocking pattern as UploadPOSCategoryTable, for the product table.
        /// </summary>
        public static string UploadPOSProductTable(List<Database.Model.Product> products)
        {
            string returnstring = "POSProductTable Upload : ";
            SV_REQ_39 reqdata = new SV_REQ_39();
            reqdata.ProductList = products;
            ServerSendCallAsync<SV_RES_39>(SERVERAPIName.API_UPLOAD_POSPRODUCTTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Sends the sequence numbers to delete together with the option rows in one
        /// API_UPLOAD_POSOPTIONTABLE request. Either list may be null; DeleteProductAllTableManual
        /// passes null rows.
        /// </summary>
        public static string UploadPOSOptionTable(List<int> deleteoptiondetailseqs, List<Database.Model.ProductOption> productOptionModels)
        {
            string returnstring = "POSProductTable Upload : ";
            SV_REQ_40 reqdata = new SV_REQ_40();
            reqdata.DeleteoptionseqList = deleteoptiondetailseqs;
            reqdata.OptionList = productOptionModels;
            ServerSendCallAsync<SV_RES_40>(SERVERAPIName.API_UPLOAD_POSOPTIONTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Same pairing of delete sequences and rows, for option details.
        /// </summary>
        public static string UploadPOSOptiondetailTable(List<int> deleteoptiondetailseqs, List<Database.Model.ProductOptionDetail> productOptionDetails)
        {
            string returnstring = "POSOptiondetailTable Upload : ";
            SV_REQ_41 reqdata = new SV_REQ_41();
            reqdata.DeleteoptiondetailseqList = deleteoptiondetailseqs;
            reqdata.OptiondetailList = productOptionDetails;
            ServerSendCallAsync<SV_RES_41>(SERVERAPIName.API_UPLOAD_POSOPTIONDETIALTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Same pairing of delete sequences and rows, for product-option links.
        /// </summary>
        public static string UploadPOSProductoptionlinkTable(List<int> deleteposeqs, List<Database.Model.ProductOptionLink> productOptionLinks)
        {
            string returnstring = "POSProductoptionlinkTable Upload : ";
            SV_REQ_42 reqdata = new SV_REQ_42();
            reqdata.DeleteproductoptionlinkseqList = deleteposeqs;
            reqdata.ProductoptionlinkList = productOptionLinks;
            ServerSendCallAsync<SV_RES_42>(SERVERAPIName.API_UPLOAD_POSPRODUCTOPTIONLINKTABLE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }
        #endregion
        //etc
        #region
        public static string UploadPOSOtherpay(List<Database.Model.OtherPay> otherpay)
        {
            string returnstring = "POSOtherpay Upload : ";
            SV_REQ_45 reqdata = new SV_REQ_45();
            reqdata.OtherpayList = otherpay;
            ServerSendCallAsync<SV_RES_45>(SERVERAPIName.API_UPLOAD_POSOTHERPAY, reqdata, res =>
            {
                // Writes resultCode to the console as well as appending resultMsg.
                Console.WriteLine(res.resultCode);
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Stores other-pay rows only when the reply list has entries.
        /// </summary>
        public static string DownloadPOSOtherpay()
        {
            string returnstring = "POSOtherpay Download : ";

            SV_REQ_46 reqdata = new SV_REQ_46();

            ServerSendCallAsync<SV_RES_46>(SERVERAPIName.API_DOWNLOAD_POSOTHERPAY, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.OtherpayList != null && res.OtherpayList.Count > 0)
                {
                    Database.SQLite.Instance().DaoOtherPay.SetOtherPayListInfo(res.OtherpayList);
                }
            }, null, true);
            return returnstring;
        }
        public static string DownloadPOSParsePattern(string checkdate)
        {
            string returnstring = "ParsePattern Download : ";

            SV_REQ_47 reqdata = new SV_REQ_47();
            // checkdate goes into the request as given; both bulk downloads pass an empty string.
            reqdata.checkdate = checkdate;
            ServerSendCallAsync<SV_RES_47>(SERVERAPIName.API_DOWNLOAD_POSPATTERN, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.ParsePatternList != null && res.ParsePatternList.Count > 0)
                {
                    Database.SQLite.Instance().DaoParsePattern.SetParsePatternInfo(res.ParsePatternList);
                }
            }, null, true);
            return returnstring;
        }
        /// <summary>
        /// Queues extern orders for the uploader process the same way UploadPOSOrderPart queues
        /// orders. It uses data type 1 and the extern order sequence instead of the order code, and
        /// it also runs on a worker thread.
        /// </summary>
        public static string UploadPOSExternOrder(List<Database.Model.ExternOrder> externOrders)
        {
            string returnstring = "POSExternOrder Upload : ";
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    PosMain.Instance().CheckUploaderAlive();

                    IntPtr hwnd = CommonUtil.GetMessageWindowHandleByProcessName("MPOSUploader", "HiddenMessageWindow");
                    bool isClient = hwnd != IntPtr.Zero;

                    foreach (var exOrder in externOrders)
                    {
                        string companynum = PosMain.Instance().system.Companynum;
                        string exorderseq = exOrder.Exorderseq.ToString();
                        // Rows have an empty order code and the extern sequence as text, with data
                        // type 1.
                        Database.SQLite.Instance().DaoUploadData.InsertUploadData(companynum, string.Empty, exorderseq, 1);
                    }

                    if (isClient)
                    {
                        // Names only the last extern order. With an empty list and the window
                        // present, Last() throws inside DoWork.
                        string jsonstring = JsonConvert.SerializeObject(new MessageClass()
                        {
                            companynum = PosMain.Instance().system.Companynum,
                            exorderseq = externOrders.Last().Exorderseq.ToString(),
                            datatype = 1,
                        });

                        byte[] sarr = Encoding.UTF8.GetBytes(jsonstring + '\0');
                        IntPtr unmanagedPointer = Marshal.AllocHGlobal(sarr.Length);
                        Marshal.Copy(sarr, 0, unmanagedPointer, sarr.Length);

                        var cds = new UploadSendApi.COPYDATASTRUCT();
                        cds.dwData = IntPtr.Zero;
                        cds.cbData = sarr.Length;
                        cds.lpData = unmanagedPointer;

                        UploadSendApi.SendMessage(hwnd, UploadSendApi.WM_COPYDATA, IntPtr.Zero, ref cds);

                        Marshal.FreeHGlobal(unmanagedPointer);
                    }
                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSOrderPart", ex.ToString());
            }

            return returnstring;
        }
        /// <summary>
        /// Stores extern orders only when the reply list has entries.
        /// </summary>
        public static string DownloadExternOrder()
        {
            string returnstring = "POSExternOrder Download : ";

            SV_REQ_49 reqdata = new SV_REQ_49();

            ServerSendCallAsync<SV_RES_49>(SERVERAPIName.API_DOWNLOAD_POSEXTERNORDER, reqdata, res =>
            {
                returnstring += res.resultMsg + "\n";
                if (res.ExternOrderList != null && res.ExternOrderList.Count > 0)
                {
                    Database.SQLite.Instance().DaoExternOrder.SetExternOrderListInfo(res.ExternOrderList);
                }
            }, null, true);
            return returnstring;
        }

        public static OrderInfo_Res SetOrderDeliveryRequest(string orderseq)
        {
            // Returns null for every argument without calling the server, so callers get no
            // OrderInfo_Res from it.
            return null;
        }

        public static string ChangedUploadProductAll(
                List<Category> categories
            , List<Product> products
            , List<int> deleteoptionseqs
            , List<Database.Model.ProductOption> options
            , List<int> deletedetailseqs
            , List<Database.Model.ProductOptionDetail> details
            , List<int> deletelinkseqs
            , List<Database.Model.ProductOptionLink> links)
        {

            // Sends changed catalog rows and the three delete-sequence lists together in one
            // API_UPLOAD_POSPRODUCT request, the same endpoint UploadPOSProduct uses without
            // delete lists. Runs on the caller's thread.
            string returnstring = "ChangedUploadProductAll Upload : ";
            SV_REQ_15 reqdata = new SV_REQ_15();

            reqdata.CategoryList = categories;
            reqdata.ProductList = products;
            reqdata.DeleteoptionseqList = deleteoptionseqs;
            reqdata.OptionList = options;
            reqdata.DeleteoptiondetailseqList = deletedetailseqs;
            reqdata.OptiondetailList = details;
            reqdata.DeleteproductoptionlinkseqList = deletelinkseqs;
            reqdata.ProductoptionlinkList = links;

            ServerSendCallAsync<SV_RES_15>(SERVERAPIName.API_UPLOAD_POSPRODUCT, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }
        public static string DeleteAndUploadProductTableAll()
        {
            // Reads every catalog table and its pending delete sequences from SQLite and sends
            // five requests in order: categories, products, options, option details and links.
            // Each runs on the caller's thread and finishes before the next starts, so the joined
            // string holds each resultMsg.
            return "DeleteAndUploadProductTableAll Upload : " + UploadPOSCategoryTable(Database.SQLite.Instance().DaoCategory.GetAllCategoryInfo())
                    + UploadPOSProductTable(Database.SQLite.Instance().DaoProduct.GetAllProductInfo())
                    + UploadPOSOptionTable(Database.SQLite.Instance().DaoOption.SelectDeleteProductOptionSeqAll(), Database.SQLite.Instance().DaoOption.GetAllTableOptionInfo())
                    + UploadPOSOptiondetailTable(Database.SQLite.Instance().DaoOptionDetail.SelectDeleteProductOptionDetailSeqAll(), Database.SQLite.Instance().DaoOptionDetail.GetOptionDetailList())
                    + UploadPOSProductoptionlinkTable(Database.SQLite.Instance().DaoProductOptionLink.SelectDeleteProductOptionLinkSeqAll(), Database.SQLite.Instance().DaoProductOptionLink.GetAllProductOptionLinkInfo());
        }


        //상품삭제, 옵션전체 수정
        public static string DeleteProductAllTableManual()
        {
            // Sends three delete-only requests with fixed sequence lists and null row lists, in
            // the order options, option details, product-option links.
            string returnstring = "DeleteProductAllTableManual Upload : ";
            // 옵션 DELETE
            var optionseqs = new List<int> { 1 };
            var detailseqs = new List<int> { 0 };
            var linkseqs = new List<int> { 1, 2, 3 };
            return returnstring + UploadPOSOptionTable(optionseqs, null)
            + UploadPOSOptiondetailTable(detailseqs, null)
            + UploadPOSProductoptionlinkTable(linkseqs, null);

        }

        public static string UploadStoreCode(string businessnum, string businessname, string storecode, string fixedcode)
        {
            // Sends the four store identifiers as given under API_UPLOAD_STORECODE, on the
            // caller's thread.
            string returnstring = "StoreCode Upload : ";
            SV_REQ_43 reqdata = new SV_REQ_43();
            reqdata.businessnum = businessnum;
            reqdata.businessname = businessname;
            reqdata.storecode = storecode;
            reqdata.fixedcode = fixedcode;
            ServerSendCallAsync<SV_RES_43>(SERVERAPIName.API_UPLOAD_STORECODE, reqdata, res =>
            {
                returnstring += res.resultMsg;
            }, null, true);
            return returnstring;
        }

        /// <summary>
        /// Fetches the password for userno from the server and returns it through the ref
        /// parameter. This works because ServerSendCallAsync has run the callback before returning.
        /// On a failed call the callback still runs with an error-shaped reply, so respw takes that
        /// reply's userpassword, which is null unless the reply carried one, and the ref argument
        /// is overwritten with it.
        /// </summary>
        public static string CheckUserPassword(string userno, ref string userpassword)
        {
            string returnstring = "UserPassword Check : ";
            string respw = string.Empty;
            SV_REQ_44 reqdata = new SV_REQ_44();
            reqdata.userno = userno;
            ServerSendCallAsync<SV_RES_44>(SERVERAPIName.API_CHECK_USERPASSWORD, reqdata, res =>
            {
                returnstring += res.resultMsg;
                respw = res.userpassword;
            }, null, true);
            userpassword = respw;
            return returnstring;
        }


        public static string GetReceiptDetail(string prompt)
        {
            string returnstring = "GetReceiptDetail : ";
            SV_REQ_50 reqdata = new SV_REQ_50();
            reqdata.prompt = prompt;
            try
            {
                BackgroundWorker BackgW = new BackgroundWorker();

                BackgW.DoWork += (object? obj, DoWorkEventArgs e) =>
                {
                    // Runs the request on a worker with showLoading false, so no loading popup is
                    // closed. The callback still runs on the UI thread.
                    ServerSendCallAsync<SV_RES_50>(SERVERAPIName.API_REQ_RECEIPTDETAIL, reqdata, res =>
                    {
                        returnstring += res.resultMsg;

                        // Compares against the literal code 0000000 rather than calling isSuccess.
                        // Any other code only logs the label, message and receipt data. On a
                        // match, a non-null receiptData is passed to
                        // PosMain.Instance().stringParser.ParseCheck on the UI thread.
                        if (res.resultCode != "0000000")
                        {
                            MakeLog.consoleLog(returnstring + " : 결과 =  " + (res.receiptData?.ToString() ?? ""));
                            return;
                        }
                        else                         
                        {
                            if (res.receiptData != null)
                            {
                                PosMain.Instance().stringParser.ParseCheck(res.receiptData);
                            }
                        }
                    }, null, false);

                };

                BackgW.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString() ); ;
                App.CallSentryMessageSend("UploadPOSUser", ex.ToString());
            }

            return returnstring;
        }

     
        /// <summary>
        /// Looks up one order using PosInfo.FixedCode and the given sequence, and returns the reply
        /// the callback stored before ServerSendCallAsync returned. The reply is returned even when
        /// it carries an error code, so callers must check resultCode. A null result means the
        /// callback did not run or the response parsed as null.
        /// </summary>
        public static ServerAPIClass.OrderInfo_Res GetTellezaOrderInfo(string orderseq)
        {
            OrderInfo_Res result = null;
            string returnstring = "GetTellezaOrderInfo Called";
            ServerAPIClass.OrderInfo_Req req = new ServerAPIClass.OrderInfo_Req();
            req.fixedCode = PosInfo.FixedCode;
            req.orderSeq = orderseq;
            ServerSendCallAsync<ServerAPIClass.OrderInfo_Res>(SERVERAPIName.API_REQ_ORDERINFO, req, res =>
            {
                returnstring += res.resultMsg;
                result = res;
            }, null, true);
            return result;

        }
        /// <summary>
        /// Sent as a pay request, so it carries APPKEYID, an empty deviceID and the session cookie.
        /// On success the serial monitor's sales flag follows the value sent: 1 gives true and
        /// anything else false. Smart-order merchants also take waiting and cancelled orders from
        /// the reply when the server reports salesFlag 1.
        /// </summary>
        public static void ChangeSalesStatus(int salesflag)
        {
            ServerAPIClass.ChangeSaleStatus_Req req = new ServerAPIClass.ChangeSaleStatus_Req();
            req.fixedCode = PosMain.Instance().system.Fixedcode;
            req.salesFlag = salesflag;
            ServerSendCallAsync<ServerAPIClass.ChangeSaleStatus_Res>(SERVERAPIName.API_CHANGE_SALESTATUS, req, res =>
            {
                if (res.isSuccess())
                {
                    if (PosInfo.IsSmartOrderMerchant)
                    {
                        if (res.salesFlag == 1)
                        {
                            PosMain.Instance()._smartOrderCount = res.waitingOrderCount;
                            // A null list makes the lifted comparison false. Cancelled sequences
                            // replace MenuOrderCancelList, and strPreNotificatioSound is cleared
                            // before the cancel sound is set.
                            if (res.deliveryCancelSeq?.Count > 0)
                            {
                                PosMain.Instance().MenuOrderCancelList.Clear();
                                PosMain.Instance().MenuOrderCancelList.AddRange(res.deliveryCancelSeq);

                                PosMain.Instance().strPreNotificatioSound = string.Empty;
                                PosMain.Instance().ChangeNotificationSound(global::Veldevel.Properties.Resources.T2_evdanor_order_cancle, "T2_evdanor_order_cancle");
                            }
                            // Waiting sequences replace MenuOrderList and switch to the receipt
                            // sound. When both lists are present the cancel sound is set first and
                            // the receipt sound second.
                            if (res.waitingOrderSeq?.Count > 0)
                            {

                                PosMain.Instance().MenuOrderList.Clear();
                                PosMain.Instance().MenuOrderList.AddRange(res.waitingOrderSeq);
                                
                                PosMain.Instance().ChangeNotificationSound(global::Veldevel.Properties.Resources.T1_evdanor_order_receipt, "T1_evdanor_order_receipt");
                            }                            
                        }
                    }

                    // Uses the salesflag argument, not res.salesFlag, so the local flag follows
                    // the request once the server accepts it.
                    if (salesflag == 1)
                    {
                        PosMain.Instance()._serialMonitor._isSalesflag = true;
                    }
                    else { 
                        PosMain.Instance()._serialMonitor._isSalesflag = false;
                    }

                }
            }, null, true, true);
        }

        /// <summary>
        /// Sets up the DLL message listener and then asks it to reset all waiting orders. Steps run
        /// in this order: register the callback, InitForExe, then StartListeningDll. The reset runs
        /// only when InitForExe reported 0000000 and StartListeningDll returned 0. Otherwise a
        /// message box shows the init message and the return code.
        /// </summary>
        public static void CallTellezaAction()
        {
            var ret = -1;
            var dllrescode = "";
            var dllresmsg = "";
            var resultCode = "";
            var golfType = "";
            
            // The golf type comes from GolfAPIClass.GolfCompanyMap keyed by the system shop type.
            // It stays empty when the shop type is not in the map.
            if(GolfAPIClass.GolfCompanyMap.ContainsKey(PosMain.Instance().system.Shoptype))
                golfType = GolfAPIClass.GolfCompanyMap[PosMain.Instance().system.Shoptype];
                       

            DllHandler.Instance.setMQCallback(DllHandler.Instance.handler);
            DllHandler.Instance.InitForExe(PosInfo.FixedCode, out resultCode, out dllrescode, out dllresmsg);
            ret = DllHandler.Instance.StartListeningDll(golfType, PosMain.Instance().GolfStoreCode, DllHandler.Instance.Topics);
            
            if (dllrescode == "0000000" && ret == 0)
            {
                var rescode = "";
                var resmsg = "";
                // A non-zero reset result shows the reset error with its message. MessageBox.Show
                // blocks the calling thread until it is dismissed.
                var tellezaResultCode = DllHandler.Instance.ResetAllWaitingOrders(out rescode, out resmsg, out string resultJsonMsg); 
                if (tellezaResultCode != 0)
                {
                    MessageBox.Show(Veldevel.Globalization.Message.ERROR_FAILEDSENDRESET + resmsg);
                }
            }
            else
            {
                //대기중인 주문건 처리 실패 DLL
                MessageBox.Show(Veldevel.Globalization.Message.ERROR_FAILEDDLLSYNCRONIZING + "[" + dllresmsg + "] // DLLRC :: " + ret.ToString());

            }
        }
        #endregion

        public static bool isSuccess(string resultCode)
        {
            // Exact, case-sensitive match against RCNAME.SUCCESS's code. null or any other value
            // counts as failure.
            return RCNAME.SUCCESS.GetCode().Equals(resultCode);
        }

        /// <summary>
        /// Maps seven HTTP statuses to HS001 through HS007. Any other status, such as 408 or 429,
        /// falls through to HS000.
        /// </summary>
        public static string GetCodeFromHttpStatusCode(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.BadRequest:
                    return "HS001";
                case HttpStatusCode.Unauthorized:
                    return "HS002";
                case HttpStatusCode.Forbidden:
                    return "HS003";
                case HttpStatusCode.NotFound:
                    return "HS004";
                case HttpStatusCode.InternalServerError:
                    return "HS005";
                case HttpStatusCode.BadGateway:
                    return "HS006";
                case HttpStatusCode.ServiceUnavailable:
                    return "HS007";
            }
            return "HS000";
        }

        /// <summary>
        /// Maps each of the twenty listed WebExceptionStatus values to its own code, WES001 through
        /// WES020. Any status not listed, including Success, gives WES000.
        /// </summary>
        public static string GetCodeFromWebExceptionStatus(WebExceptionStatus status)
        {
            switch (status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                    return "WES001";
                case WebExceptionStatus.ConnectFailure:
                    return "WES002";
                case WebExceptionStatus.ReceiveFailure:
                    return "WES003";
                case WebExceptionStatus.SendFailure:
                    return "WES004";
                case WebExceptionStatus.PipelineFailure:
                    return "WES005";
                case WebExceptionStatus.RequestCanceled:
                    return "WES006";
                case WebExceptionStatus.ProtocolError:
                    return "WES007";
                case WebExceptionStatus.ConnectionClosed:
                    return "WES008";
                case WebExceptionStatus.TrustFailure:
                    return "WES009";
                case WebExceptionStatus.SecureChannelFailure:
                    return "WES010";
                case WebExceptionStatus.ServerProtocolViolation:
                    return "WES011";
                case WebExceptionStatus.KeepAliveFailure:
                    return "WES012";
                case WebExceptionStatus.Pending:
                    return "WES013";
                case WebExceptionStatus.Timeout:
                    return "WES014";
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return "WES015";
                case WebExceptionStatus.UnknownError:
                    return "WES016";
                case WebExceptionStatus.MessageLengthLimitExceeded:
                    return "WES017";
                case WebExceptionStatus.CacheEntryNotFound:
                    return "WES018";
                case WebExceptionStatus.RequestProhibitedByCachePolicy:
                    return "WES019";
                case WebExceptionStatus.RequestProhibitedByProxy:
                    return "WES020";
            }
            return "WES000";
        }
    }
}
