using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Register.Req
{
    /// <summary>
    /// 비밀번호 재설정 인증문자 발송 요청(API_PASSWORD_SEND)
    /// </summary>
    public class PasswordSmsSend_Req : ComnVO
    {
        /// <summary>
        /// 가맹점번호
        /// </summary>
        public string merchantNo { get; set; }
    }

    /// <summary>
    /// 인증값 확인 요청: 받은 값(authTxId)과 입력한 값(authValue)
    /// </summary>
    public class PasswordSmsAuth_Req : ComnVO
    {
        public string authTxId { get; set; }
        public string authValue { get; set; }
    }
}
