using EVTELIN.ApiModel.Res;

namespace EVTELIN.ApiModel.Register.Res
{
    /// <summary>
    /// 가맹점번호·사업자번호 확인(API_MERCHANTNOBUSINESSNO_CHECK)의 응답: 이 포스의 고정코드, 가맹점, 이미 개설됐는지
    /// </summary>
    public class QrCheck_Res : Common_Res
    {
        /// <summary>
        /// 포스 고정코드
        /// </summary>
        public string fixedCode { get; set; }

        public Merchant merchant { get; set; }

        /// <summary>
        /// 이미 개설된 가맹점이면 true (재등록)
        /// </summary>
        public bool opened { get; set; }

        /// <summary>
        /// 예전 PC포스에서 개설된 가맹점이면 true (기존 비밀번호로 재개설)
        /// </summary>
        public bool legacyPcpos { get; set; }
    }

    /// <summary>
    /// 서버가 알려 주는 가맹점 정보
    /// </summary>
    public class Merchant
    {
        /// <summary>
        /// 가맹점번호
        /// </summary>
        public string no { get; set; }
        /// <summary>
        /// 가맹점명
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 대표자명
        /// </summary>
        public string ownerName { get; set; }
        /// <summary>
        /// 매장코드
        /// </summary>
        public string affSeq { get; set; }
    }
}
