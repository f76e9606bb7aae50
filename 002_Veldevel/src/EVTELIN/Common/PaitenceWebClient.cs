using System;
using System.Net;

namespace EVTELIN.Common
{
    /// <summary>
    /// 응답을 기다리는 시간(밀리초)을 정할 수 있는 WebClient. APICaller가 서버 호출에 쓴다.
    /// </summary>
    public class PaitenceWebClient : WebClient
    {
        private readonly int _timeout;

        public PaitenceWebClient(int timeout)
        {
            _timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // WebRequest.Timeout is in milliseconds and applies to every request this client
            // builds, so 5000 means a WebException after five seconds without a response.
            request.Timeout = _timeout;
            return request;
        }
    }
}
