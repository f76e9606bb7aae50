using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Req
{
    /// <summary>
    /// 로그인 요청(API_LOGIN, APICaller로 보냄)
    /// </summary>
    public class Login_Req : ComnVO
    {
        /// <summary>
        /// 포스 고정코드
        /// </summary>
        public string fixedCode { get; set; }
        /// <summary>
        /// 로그인 구분 (L:로그인 U:세션연장 A:비밀번호 인증)
        /// </summary>
        public string loginType { get; set; }
        /// <summary>
        /// 비밀번호 (RSA 암호화)
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 1:IOS 2:AOS 3:WINDOWS
        /// </summary>
        public string deviceOS { get; set; }
    }
}
