/*
 * Sends JSON requests to the POS server and records upload outcomes in the local upload queue
 * table. UploadPOSOrderData and UploadPOSExternOrderData read a queued row's data through
 * SQLhandler's DAOs and pass it to an Upload*Part method. That method builds a request object and
 * runs ServerSendCallAsync on a thread-pool task. ServerSendCallAsync stamps the company number,
 * resolves the endpoint from resources, posts through callServerWebRequest and turns the reply, or
 * any failure, into a T for the callback. The callbacks set the queue row's status to 2 on success
 * or 0 otherwise, so failed rows stay selectable for another attempt.
 */
using MPOSUploader.API;
using Veldevel.Database.Model;
using MPOSUploader.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Veldevel.Common;

using static MPOSUploader.API.ServerAPIClass;

namespace MPOSUploader.Controler
{
    /// <summary>
    /// Every method and field is static; the static constructor fills both resource managers before
    /// any member runs, so the methods can read apiSource and resultCode directly.
    /// </summary>
    public class APIHandler
    {
        /// <summary>
        /// API Server 호출 방법 선택.
        /// - 운영 시 Target_Run으로 설정해야 함.
        /// </summary>
        public static readonly TargetServer mode = TargetServer.Target_Dev;

        public static string APPKEYID { get; set; } = string.Empty;

        /// <summary>
        /// Supplies endpoint text: the base URI is stored under a TargetServer member name and the
        /// path under a SERVERAPIName member name (see GetApiTargetUri).
        /// </summary>
        private static readonly ResourceManager apiSource;

        /// <summary>
        /// API결과 코드
        /// </summary>
        public static readonly ResourceManager resultCode;

        public enum RequestMethod
        {
            GET,
            POST
        }

        public class DAPIHeader
        {
            public string version { get; set; }

            public string traceNo { get; set; }

            public string serviceCode { get; set; }

            public string partnerCode { get; set; }

            public string brandCode { get; set; }

            public string resultCode { get; set; }

            public string resultMessage { get; set; }
        }

        #region Uri
        /// <summary>
        /// Each member's name serves as the resource key of a base URI in apiSource;
        /// GetApiTargetUri reads the Target_Run entry.
        /// </summary>
        public enum TargetServer
        {
            /// <summary>
            /// 개발기
            /// </summary>
            Target_Dev,
            /// <summary>
            /// 운영기
            /// </summary>
            Target_Test,
            /// <summary>
            /// 운영기 - 라이브(모니터)
            /// </summary>
            Target_Run,
        }

        /// <summary>
        /// Each member's ToString() is the resource key of its path in apiSource, so renaming a
        /// member breaks its URI lookup unless the resource key is renamed with it.
        /// </summary>
        public enum SERVERAPIName
        {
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
            API_UPLOAD_POSPRODCUTSTATUS,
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
            API_UPLOAD_POSCATEGORYTABLE,
            API_UPLOAD_POSPRODUCTTABLE,
            API_UPLOAD_POSOPTIONTABLE,
            API_UPLOAD_POSOPTIONDETIALTABLE,
            API_UPLOAD_POSPRODUCTOPTIONLINKTABLE,
            API_UPLOAD_STORECODE,
            API_UPLOAD_POSOTHERPAY,
            API_DOWNLOAD_POSOTHERPAY,
            API_DOWNLOAD_POSPATTERN,
            API_UPLOAD_POSEXTERNORDER,
            API_DOWNLOAD_POSEXTERNORDER,
        }
        #endregion

        /// <summary>
        /// Http 호출시 공통 header에 들어가는 retCode명 정리
        /// </summary>
        public enum RCNAME
        {
            Fail = -1,

            SUCCESS = 0,

            LOGIN_REQUIRED = 1,

            LOGIND_DUPLICATED = 2,
        }

        /// <summary>
        /// Runs once before the first use of APIHandler and binds the two resource sets that URI
        /// building and isSuccess read.
        /// </summary>
        static APIHandler()
        {
            apiSource = Api_Resources.ResourceManager;
            resultCode = Api_ResultCode.ResourceManager;
        }

        /// <summary>
        /// Request timeout in milliseconds (30000 = 30 s); if the server has not answered by then,
        /// HttpWebRequest throws a WebException with status Timeout, which is mapped to WES014
        /// below.
        /// </summary>
        private static int timeOut = 30000;

        /// <summary>
        /// webrequest를 통한 http server 호출
        /// </summary>
        /// <param name="stringdata">request객체를 string형태로 변환한값</param>
        /// <param name="targeturl">호출하고자 하는 url</param>
        /// <returns > 호출결과를 string으로 반환</returns>
        public static string callServerWebRequest(string stringdata, string targeturl, bool paySend)
        {
            // Posts stringdata as UTF-8 JSON to targeturl and returns the whole response body.
            // HTTP and network failures come back as serialized RESSA error JSON rather than as
            // exceptions. Any other exception is logged and reported to Sentry, and the method
            // returns this empty string.
            string result = string.Empty;
            // Request context (URL, '&', body) that is attached to the Sentry report if the call
            // fails.
            string paybackupstring = targeturl + "&" + stringdata;
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(targeturl) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Timeout = timeOut;
                webRequest.Accept = "application/json";
                webRequest.UserAgent = Util.UserAgent;
                
                // The body must be written through the request stream before GetResponse is
                // called, because that call sends the request and waits for the reply.
                byte[] postdata = System.Text.Encoding.UTF8.GetBytes(stringdata);

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(postdata, 0, postdata.Length);
                }

                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        // StreamReader's default UTF-8 decoding (with BOM detection) is used,
                        // whatever charset the response headers name.
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            result = streamReader.ReadToEnd();
                        }
                    }
                }
                
            }
            catch (WebException e)
            {
                Util.consoleLog("WebException in sendcall ::: ");
                Util.consoleLog(e);
                string strCode = "";
                // A server that answered with an error status still supplies a response object, so
                // its HTTP status decides the code; for example, a 404 reply becomes HS004.
                if (e.Response is HttpWebResponse errorResponse)
                {
                    // HttpStatusCode를 사용하여 strCode 설정
                    strCode = GetCodeFromHttpStatusCode(errorResponse.StatusCode);
                }
                else
                {
                    // No HTTP response exists here, for example on a DNS failure or timeout, so
                    // the transport status is mapped instead; a 30 s timeout gives WES014.
                    strCode = GetCodeFromWebExceptionStatus(e.Status);
                }

                RESSA resc = new RESSA();
                resc.resultCode = strCode;
                resc.resultMsg = e.Message;
                        
                App.CallSentryMessageSend(paybackupstring, e.ToString());

                // Callers receive error JSON in the usual resultCode/resultMsg shape, so
                // ServerSendCallAsync parses it like any server reply.
                return JsonConvert.SerializeObject(resc);
            }
            catch (Exception e)
            {
                Util.consoleLog(e.ToString());

                App.CallSentryMessageSend(paybackupstring, e.ToString());
            }
            // Still empty if a non-web exception was caught above.
            return result;

        }

        /// <summary>
        /// webrequest를 통한 http server 호출
        /// </summary>
        /// <param name="stringdata">request객체를 string형태로 변환한값</param>
        /// <param name="targeturl">호출하고자 하는 url</param>
        /// <returns>호출결과를 string으로 반환</returns>
        public static string recallServerWebRequest(string stringdata, string targeturl)
        {
            // Uses the same request setup, timeout and error mapping as callServerWebRequest, but
            // takes no paySend argument.
            string result = string.Empty;
            string paybackupstring = targeturl + "&" + stringdata;
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(targeturl) as HttpWebRequest;

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Timeout = timeOut;
                webRequest.Accept = "application/json";
                webRequest.UserAgent = Util.UserAgent;

                byte[] postdata = System.Text.Encoding.UTF8.GetBytes(stringdata);

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(postdata, 0, postdata.Length);
                }

                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            result = streamReader.ReadToEnd();
                        }
                    }
                }

            }
            catch (WebException e)
            {
                Util.consoleLog("WebException in sendcall ::: ");
                Util.consoleLog(e);
                string strCode = "";
                if (e.Response is HttpWebResponse errorResponse)
                {
                    // HttpStatusCode를 사용하여 strCode 설정
                    strCode = GetCodeFromHttpStatusCode(errorResponse.StatusCode);
                }
                else
                {
                    strCode = GetCodeFromWebExceptionStatus(e.Status);
                }

                RESSA resc = new RESSA();
                resc.resultCode = strCode;
                resc.resultMsg = e.Message;

                App.CallSentryMessageSend(paybackupstring, e.ToString());

                return JsonConvert.SerializeObject(resc);
            }
            catch (Exception e)
            {
                Util.consoleLog(e.ToString());

                App.CallSentryMessageSend(paybackupstring, e.ToString());
            }
            return result;

        }

        /// <summary>
        /// 서버통신을 수행하는 함수
        /// </summary>
        /// <typeparam name="T">통신결과를 전달받아 작업을 수행할 Action함수의 type</typeparam>
        /// <param name="args">부가적인 정보를 입력하는 매개변수, request객체가 들어가서 Json형태로 전달됨</param>
        /// <param name="name">API의 이름, 목표 서버의 uri정보를 검색하는데 사용됨</param>
        /// <param name="apiCallBack">서버통신 결과를 전달받아 처리하는 함수</param>
        /// <param name="errCallback">사용되지 않음</param>
        /// <param name="showLoading">통신과정에서 로딩창 출력여부 지정 인자</param>
        /// <param name="paySend">결제관련 요청인지 지점하는 인자</param>
        public static void ServerSendCallAsync<T>(string companynum, SERVERAPIName name, REQSA args, Action<T> apiCallBack, Action<RESSA> errCallback = null, bool showLoading = true, bool paySend = false)
        {
            // Runs on the calling thread and invokes apiCallBack before returning. Success and
            // every failure path produce a T, and failures carry resultCode 00001 or an HS/WES
            // code. Error values are built by serializing a RESSA and deserializing it as T, so T
            // needs properties named resultCode and resultMsg for the callback to see them.
            try
            {
                string paramString = "";
                // ResourceManager.GetString(name) resolves against the current UI culture, so the
                // URI and result-code lookups below use ko-KR resources where they exist and fall
                // back to the neutral ones otherwise.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");
                //호출 결과수신
                try
                {
                    // The company number overwrites whatever args already holds, so callers do not
                    // have to set it on the request object.
                    args.companynum = companynum;
                    string target_uriString = GetApiTargetUri(name);
                    Util.consoleLog("uriString :: " + target_uriString);
                    // Newtonsoft serializes with default settings, so JSON property names match
                    // the request class's property names exactly.
                    string sendDataString = JsonConvert.SerializeObject(args);
                    paramString = sendDataString;
                    Util.consoleLog("paramString :: " + paramString);
                    // Blocks until the whole reply is read or timeOut expires; paySend is passed
                    // through.
                    string responseString = APIHandler.callServerWebRequest(sendDataString, target_uriString, paySend);//webserver호출
                    Util.consoleLog("responseTemp :: " + responseString);
                    // This first parse reads only the common fields (resultCode, resultMsg, cause)
                    // to choose between the normal and the null branch; the typed parse into T
                    // follows.
                    RESSA commonResult = JsonConvert.DeserializeObject<RESSA>(responseString);
                    if (commonResult != null)
                    {
                        if (!isSuccess(commonResult.resultCode) && !string.IsNullOrEmpty(commonResult.resultCode) && commonResult.cause != null)
                        {
                            //결과 오류시 cause 존재하면 결과 메시지와 concat.
                            commonResult.resultMsg += Util.getCauseMsgStr(commonResult.cause.code, commonResult.cause.message);
                        }
                        // 각각의 요청에 대한 response 변환
                        T resultClass = JsonConvert.DeserializeObject<T>(responseString);

                        // apiCallBack is optional; when it is null the reply is parsed and then
                        // discarded.
                        if (apiCallBack != null)
                            apiCallBack(resultClass);
                    }
                    else
                    {
                        // 서버 느릴 때, null처리
                        RESSA commonError = new RESSA
                        {
                            resultCode = "00001",
                            resultMsg = "ErrorOccured"
                        };
                        // A null parse result occurs when responseString holds no JSON value, such
                        // as the empty string callServerWebRequest returns after a non-web
                        // exception. In that case a 00001 RESSA is round-tripped through JSON into
                        // T.
                        T errResult = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(commonError));

                        if (apiCallBack != null)
                            apiCallBack(errResult);
                    }
                }
                catch (Exception e)
                {
                    // Catches parse errors and any exception thrown by apiCallBack itself; in the
                    // latter case the callback runs a second time, now with the 00001 error value.
                    Util.consoleLog("param :: " + paramString);
                    Util.consoleLog("Errormessage :: " + e.Message);

                    RESSA commonError = new RESSA();

                    commonError.resultCode = "00001";
                    commonError.resultMsg = e.ToString();
                    // The Sentry report takes the error object as its context; the request JSON is
                    // written only to the console log above.
                    App.CallSentryMessageSend(commonError, e.ToString());

                    T errResult = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(commonError));
                    if (apiCallBack != null)
                        apiCallBack(errResult);
                }
            }
            catch (Exception ue)
            {
                // Reached when the inner catch itself throws, for example when apiCallBack fails
                // again on the error value. The callback is then invoked once more, and an
                // exception from that call leaves this method.
                Util.consoleLog("ServerSendCallAsync Error :: " + ue.ToString());
                App.CallSentryMessageSend(name, ue.ToString());

                RESSA commonError = new RESSA();
                commonError.resultCode = "00001";
                commonError.resultMsg = ue.ToString();
                T errResult = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(commonError));
                if (apiCallBack != null)
                    apiCallBack(errResult);
            }
        }

        /// <summary>
        /// 서버의 URI 정보를 가져오는 함수
        /// </summary>
        /// <param name="name">API의 이름</param>
        /// <returns>목표서버의 URI</returns>
        public static string GetApiTargetUri(SERVERAPIName name)
        {
            // Builds the URL as base text plus path text; for API_UPLOAD_POSORDER it joins the
            // Target_Run entry and the API_UPLOAD_POSORDER entry. A missing key makes GetString
            // return null, and string concatenation treats that as empty.
            string targetName = "";

            // The base entry is Target_Run on every call.
            targetName = TargetServer.Target_Run.ToString();

            return apiSource.GetString(targetName) + apiSource.GetString(name.ToString());
        }

        /// <summary>
        /// 통신결과의 성공여부를 판단하는 함수
        /// </summary>
        /// <param name="resultstring">결과 정보가 포함된 문자열</param>
        /// <returns>성공여부</returns>
        public static bool isSuccess(string resultstring)
        {
            // Compares the SUCCESS entry of the result-code resources with resultstring by ordinal
            // string equality; a null resultstring yields false.
            return resultCode.GetString("SUCCESS").Equals(resultstring);
        }

        /// <summary>
        /// 업로드데이터 생성
        /// </summary>
        /// <param name="companynum"></param>
        /// <param name="ordercode"></param>
        /// <param name="exorderseq"></param>
        public static string InsertUploadData(string companynum, string ordercode, string exorderseq)
        {
            // Queues a row with datatype 0 and status 0 in two cases. Either ordercode is empty
            // (for example ordercode empty, exorderseq 7), or ordercode is set and exorderseq is
            // empty (ordercode A100, exorderseq empty). When both are set (A100 and 7), no row is
            // inserted. The same prefix string is returned in every case.
            var returnstring = "UploadPOSOrderPart Upload : ";
            if (string.IsNullOrEmpty(ordercode))
            {
                // 영수증 번호가 없는 외부 주문 데이터
                SQLhandler.Instance().DaoUploadData.InsertUploadData(companynum, ordercode, exorderseq, 0);
                return returnstring;
            }
            // 영수증 번호가 있다고 가정함
            if (string.IsNullOrEmpty(exorderseq))
            {
                // 영수중번호가 발생한 경우 datatype 0
                SQLhandler.Instance().DaoUploadData.InsertUploadData(companynum, ordercode, exorderseq, 0);
            }
            return returnstring;
        }

        // 영수증 개별 업로드
        public static string UploadPOSOrderPart(string companynum, int updateseq
                , List<Order> orders
                , List<OrderProduct> orderProducts
                , List<OrderOption> orderOptions
                , List<OrderOptionDetail> orderOptionDetails
                , List<OrderPayment> orderPayments
                , List<OrderPrintRow> orderPrintRows
                )
        {
            // Packs every receipt list into one SV_REQ_17, uploads it on a thread-pool task and
            // returns at once. The outcome is written to the queue row named by updateseq, not
            // returned to the caller.
            var returnstring = "UploadPOSOrderPart Upload : ";

            Task.Run(() =>
            {
                try
                {
                    // Exceptions from building the request, or any that escape
                    // ServerSendCallAsync, reset the row to 0 in the catch below. Transport and
                    // parse failures are already turned into error results by ServerSendCallAsync.
                    SV_REQ_17 sV_REQ_17 = new SV_REQ_17();
                    sV_REQ_17.companynum = companynum;
                    sV_REQ_17.OrderList = orders;
                    sV_REQ_17.OrderproductList = orderProducts;
                    sV_REQ_17.OrderoptionList = orderOptions;
                    sV_REQ_17.OrderoptiondetailList = orderOptionDetails;
                    sV_REQ_17.OrderpaymentList = orderPayments;
                    sV_REQ_17.OrderprintrowList = orderPrintRows;

                    // Server-side errors also arrive through this callback, as a SV_RES_17 with a
                    // non-success code, so the status update inside it covers both outcomes.
                    ServerSendCallAsync<SV_RES_17>(companynum
                                                , SERVERAPIName.API_UPLOAD_POSORDER
                                                , sV_REQ_17
                                                , (SV_RES_17 res) =>
                                                {
                                                    int status = 0;
                                                    // This append runs on the pool thread, usually after
                                                    // the method has already returned returnstring, so
                                                    // callers cannot rely on the server message being in
                                                    // the returned text.
                                                    returnstring += res.resultMsg;
                                                    if (isSuccess(res.resultCode))
                                                    {
                                                        // Success marks the row done (2); any other code
                                                        // leaves it at 0 so that a status-0 query such as
                                                        // GetUploadList selects it again.
                                                        status = 2;
                                                    }
                                                    SQLhandler.Instance().DaoUploadData.UpdateUploadData(updateseq, status);
                                                });
                }
                catch (Exception ee)
                {
                    // 실패시 데이터 수정
                    SQLhandler.Instance().DaoUploadData.UpdateUploadData(updateseq, 0);

                    MakeLog.consoleLog(ee.ToString());

                    App.CallSentryMessageSend("UploadPOSOrderPart", ee.ToString());
                }
            });
            return returnstring;
        }


        // 외부 주문 개별 업로드
        public static string UploadPOSExternOrderPart(string companynum, int updateseq
                , List<ExternOrder> externOrders
                )
        {
            // Follows the same flow as UploadPOSOrderPart, but for external orders: one SV_REQ_48
            // is sent on a pool task, and the row gets status 2 on success or 0 otherwise.
            var returnstring = "UploadPOSExternOrderPart Upload : ";

            Task.Run(() =>
            {
                try
                {
                    SV_REQ_48 sV_REQ_48 = new SV_REQ_48();
                    sV_REQ_48.companynum = companynum;
                    sV_REQ_48.ExternOrderList = externOrders;

                    ServerSendCallAsync<SV_RES_48>(companynum
                                                , SERVERAPIName.API_UPLOAD_POSEXTERNORDER
                                                , sV_REQ_48
                                                , (SV_RES_48 res) =>
                                                {
                                                    int status = 0;
                                                    returnstring += res.resultMsg;
                                                    if (isSuccess(res.resultCode))
                                                    {
                                                        status = 2;
                                                    }
                                                    SQLhandler.Instance().DaoUploadData.UpdateUploadData(updateseq, status);
                                                });
                }
                catch (Exception ee)
                {
                    // 실패시 데이터 수정
                    SQLhandler.Instance().DaoUploadData.UpdateUploadData(updateseq, 0);

                    MakeLog.consoleLog(ee.ToString());

                    App.CallSentryMessageSend("UploadPOSOrderPart", ee.ToString());
                }
            });
            return returnstring;
        }

        /// <summary>
        /// 영수증 업로드 데이터 읽기
        /// </summary>
        public static string UploadPOSOrderData(UploadData uploadData)
        {
            // Gathers the rows of every order table for one receipt code and hands them to
            // UploadPOSOrderPart. A failure while reading resets the queue row to 0; upload
            // failures are handled inside the background task instead.
            var returnstring = "UploadPOSOrderData Upload : ";
            try
            {
                MakeLog.consoleLog(returnstring);

                // 주문정보 get
                var orderList = SQLhandler.Instance().DaoOrder.GetOrderInfo(uploadData.Ordercode);

                // 타입별로 분리된 데이터 get
                var orderProductList = SQLhandler.Instance().DaoOrderProduct.GetReceiptProdcuctList(uploadData.Ordercode);
                var orderOptionList = SQLhandler.Instance().DaoOrderOption.GetReceiptOptionList(uploadData.Ordercode);
                var orderOptionDetailList = SQLhandler.Instance().DaoOrderOptionDetail.GetReceiptOptionDetailList(uploadData.Ordercode);
                var orderPaymentList = SQLhandler.Instance().DaoOrderPayment.GetOrderPaymentAllListOrdercode(uploadData.Ordercode);
                var orderPrintRowList = SQLhandler.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(uploadData.Ordercode);

                // UploadPOSOrderPart returns right after queueing its task, so this method
                // finishes before the server has replied.
                UploadPOSOrderPart(uploadData.Companynum
                    , uploadData.Uploadseq
                    , orderList
                    , orderProductList
                    , orderOptionList
                    , orderOptionDetailList
                    , orderPaymentList
                    , orderPrintRowList);
            }
            catch (Exception ee)
            {
                SQLhandler.Instance().DaoUploadData.UpdateUploadData(uploadData.Uploadseq, 0);

                MakeLog.consoleLog(ee.ToString());

                App.CallSentryMessageSend("UploadPOSOrderData", ee.ToString());
            }
            return returnstring;
        }

        /// <summary>
        /// 외부 주문 업로드 데이터 읽기
        /// </summary>
        public static string UploadPOSExternOrderData(UploadData uploadData)
        {
            // Uploads one external order through UploadPOSExternOrderPart; a failure while reading
            // resets the queue row to 0.
            var returnstring = "UploadPOSExternOrderData Upload : ";
            try
            {
                MakeLog.consoleLog(returnstring);

                // tbl_uploaddata stores exorderseq as text, so it is converted to an int with
                // Util.ConvertToInt before the DAO lookup.
                var intEo = Util.ConvertToInt(uploadData.Exorderseq);
                // 주문정보 get
                var orderList = SQLhandler.Instance().DaoExternOrder.GetOrderInfo(intEo);

                UploadPOSExternOrderPart(uploadData.Companynum
                    , uploadData.Uploadseq
                    , orderList
                    );
            }
            catch (Exception ee)
            {
                SQLhandler.Instance().DaoUploadData.UpdateUploadData(uploadData.Uploadseq, 0);

                MakeLog.consoleLog(ee.ToString());

                App.CallSentryMessageSend("UploadPOSOrderData", ee.ToString());
            }
            return returnstring;
        }


        /// <summary>
        /// HttpStatusCode에서 Code 값 가져오기
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        private static string GetCodeFromHttpStatusCode(HttpStatusCode statusCode)
        {
            // Reached only when the WebException carried an HTTP response; statuses not listed,
            // such as 408 or 429, map to HS000.
            switch (statusCode)
            {
                case HttpStatusCode.BadRequest: return "HS001"; // 400
                case HttpStatusCode.Unauthorized: return "HS002"; // 401
                case HttpStatusCode.Forbidden: return "HS003"; // 403
                case HttpStatusCode.NotFound: return "HS004"; // 404
                case HttpStatusCode.InternalServerError: return "HS005"; // 500
                case HttpStatusCode.BadGateway: return "HS006"; // 502
                case HttpStatusCode.ServiceUnavailable: return "HS007"; // 503
                default: return "HS000";
            }
        }


        /// <summary>
        /// WebExceptionStatus에서 Code 값 가져오기 
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private static string GetCodeFromWebExceptionStatus(WebExceptionStatus status)
        {
            // Used when no HTTP response exists; for example, a 30 s timeout gives WES014, a DNS
            // lookup failure gives WES001, and any unlisted status gives WES000.
            switch (status)
            {
                case WebExceptionStatus.NameResolutionFailure: return "WES001";
                case WebExceptionStatus.ConnectFailure: return "WES002";
                case WebExceptionStatus.ReceiveFailure: return "WES003";
                case WebExceptionStatus.SendFailure: return "WES004";
                case WebExceptionStatus.PipelineFailure: return "WES005";
                case WebExceptionStatus.RequestCanceled: return "WES006";
                case WebExceptionStatus.ProtocolError: return "WES007";
                case WebExceptionStatus.ConnectionClosed: return "WES008";
                case WebExceptionStatus.TrustFailure: return "WES009";
                case WebExceptionStatus.SecureChannelFailure: return "WES010";
                case WebExceptionStatus.ServerProtocolViolation: return "WES011";
                case WebExceptionStatus.KeepAliveFailure: return "WES012";
                case WebExceptionStatus.Pending: return "WES013";
                case WebExceptionStatus.Timeout: return "WES014";
                case WebExceptionStatus.ProxyNameResolutionFailure: return "WES015";
                case WebExceptionStatus.UnknownError: return "WES016";
                case WebExceptionStatus.MessageLengthLimitExceeded: return "WES017";
                case WebExceptionStatus.CacheEntryNotFound: return "WES018";
                case WebExceptionStatus.RequestProhibitedByCachePolicy: return "WES019";
                case WebExceptionStatus.RequestProhibitedByProxy: return "WES020";
                default: return "WES000";
            }
        }

    }
}
