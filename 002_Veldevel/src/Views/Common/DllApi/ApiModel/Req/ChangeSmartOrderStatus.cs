using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Req
{
    /// <summary>
    /// statusFlag takes one of the three values listed in its comment below.
    /// </summary>
    public class ChangeSmartOrderStatus_Req : ComnVO
    {
        /// <summary>
        /// 가맹점 코드
        /// </summary>
        public string fixedCode { get; set; }
        /// <summary>
        /// 스마트 오더 승인상태 타입(STATUS_TYPE_VOID:0,STATUS_TYPE_ACCEPT:1, STATUS_TYPE_REJECT:2)
        /// </summary>
        public int statusFlag { get; set; }
    }
}
