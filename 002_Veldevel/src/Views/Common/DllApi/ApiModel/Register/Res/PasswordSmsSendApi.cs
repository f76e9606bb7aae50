using EVTELIN.ApiModel.Res;

namespace EVTELIN.ApiModel.Register.Res
{
    /// <summary>
    /// 비밀번호 재설정 인증문자 발송(API_PASSWORD_SEND)의 응답
    /// </summary>
    public class PasswordSmsSend_Res : Common_Res
    {
        /// <summary>
        /// 인증 거래 ID
        /// </summary>
        public string authTxId { get; set; }
    }
}
