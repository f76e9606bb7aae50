/*
 * Sends delivery API requests as JSON over HTTP POST. DSendCallAsync validates the request object,
 * serializes it and hands the body to callWebRequest. It then either deserializes the reply into T
 * for the success callback, or calls the error callback when no reply text came back.
 * callWebRequest posts to a single URL, read from the resources under the Target_Run key when the
 * class loads. It turns every exception into an empty string, which is the only failure signal the
 * caller gets.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Newtonsoft.Json;
using static Veldevel.ServerAPI.ServerAPIClass;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common;
using EVTELIN.Common.Utility;

namespace Veldevel.DeliveryAPI
{
    public class DeliveryAPIHandler
    {
        public static readonly TargetServer mode = TargetServer.Target_Dev;

        // API 타겟 서버
        private static string targetURL = Veldevel.Resources.Api_Resources.ResourceManager.GetString(TargetServer.Target_Run.ToString());

        // API 타임아웃
        private static int timeOut = 30000;

        /// <summary>
        /// API 웹 서비스 통신
        /// </summary>
        /// <param name="stringdata"></param>
        /// <returns></returns>
        public static string callWebRequest(string stringdata)
        {
            // 서버에서 응답된 메시지내용을 가져옵니다.
            string responseXML = string.Empty;

            try
            {
                // Create a request object with its content type and Uri.
                HttpWebRequest request = WebRequest.Create(targetURL) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                // HttpWebRequest.Timeout is in milliseconds, so 30000 allows 30 seconds for
                // getting the request stream and the response.
                request.Timeout = timeOut;
                request.Accept = "application/json";

                // 헤더 정보(Passphrase) 추가
                request.Headers.Add("DHP-Token", "mystery data");

                // The body must be fully written and the stream closed before GetResponse is
                // called, since closing the stream completes the request body.
                System.IO.Stream dataStream = request.GetRequestStream();

                // 바디(Body) 정보를 전송한다.
                Byte[] StringData = System.Text.Encoding.UTF8.GetBytes(stringdata);
                dataStream.Write(StringData, 0, StringData.Length);
                dataStream.Close();

                // Read the response stream.
                using (var httpResponse = request.GetResponse())
                        using (var streamResponse = httpResponse.GetResponseStream())
                            using (var streamReader = new System.IO.StreamReader(streamResponse))
                                responseXML = streamReader.ReadToEnd();
                                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                App.CallSentryMessageSend("callWebRequest", e.ToString());
            }
            // Returns an empty string on any failure, including HTTP error statuses, because
            // GetResponse raises those as WebException.
            return responseXML;
        }

        /// <summary>
        /// 비동기 방식 API 서버 통신
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <param name="apiCallBack"></param>
        /// <param name="errCallback"></param>
        public static void DSendCallAsync<T>(DeliveryAPIEnum.DAPIRequestPD name, DAPICS args, Action<T> apiCallBack, Action<DAPICS> errCallback = null, bool showLoading = true)
        {
            string responseData = string.Empty;

            // A request that fails validation returns at once, and neither callback is invoked.
            if (!ValidationUtil.checkValidate(args))
            {
                return;
            }

            // API 호출전에 req 정보를 체크한다.
            NameValueCollection tmp_nvc = args.ToNameValueCollection();

            // POST Body Json 을 생성한다.
            responseData = Newtonsoft.Json.JsonConvert.SerializeObject(args);

            // responseData first holds the serialized request and is then overwritten by the
            // reply. The call blocks the current thread until the reply arrives or the timeout
            // expires.
            responseData = callWebRequest(responseData);

            // An empty reply means callWebRequest failed, so only errCallback runs, and it
            // receives the original request object.
            if (string.IsNullOrEmpty(responseData))
            {
                if (errCallback != null)
                {
                    errCallback(args);
                }
                return;
            }

            if (apiCallBack != null)
            {
                // Deserialization runs outside any try block, so a reply that is not valid JSON
                // for T throws to the caller.
                apiCallBack(Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseData));
            }
        }

        public static void SendCallAsync<T>(APIName name, ComnVO args, Action<T> apiCallBack, Action<Common_Res> errCallback = null, bool showLoading = true)
        {

        }

        #region API 헤더
        /// <summary>
        /// A plain holder for header fields such as version, trace number, service and partner
        /// codes, and the result code and message.
        /// </summary>
        public class DAPIHeader {
            public string version { get; set; }
            public string traceNo { get; set; }
            public string serviceCode { get; set; }
            public string partnerCode { get; set; }
            public string brandCode { get; set; }
            public string resultCode { get; set; }
            public string resultMessage { get; set; }
        }
        #endregion API 헤더

    }
}
