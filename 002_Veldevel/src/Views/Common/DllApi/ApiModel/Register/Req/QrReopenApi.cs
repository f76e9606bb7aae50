using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Register.Req
{
    /// <summary>
    /// 개설된 가맹점에 이 포스를 다시 등록하는 요청(API_QR_REOPEN), 비밀번호로 확인
    /// </summary>
    public class QrReopen_Req : ComnVO
    {
        /// <summary>
        /// 포스 고정코드
        /// </summary>
        public string fixedCode { get; set; }
        /// <summary>
        /// 가맹점번호
        /// </summary>
        public string merchantNo { get; set; }
        /// <summary>
        /// 비밀번호 (RSA 암호화)
        /// </summary>
        public string password { get; set; }
    }
}
