using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Req
{
    /// <summary>
    /// All fields are strings, so the date range and page number are sent in whatever text format
    /// the caller sets.
    /// </summary>
    public class CustOrderList_Req : ComnVO
    {
        /// <summary>
        /// 고객번호
        /// </summary>
        public string custSeq
        {
            get; set;
        }
        /// <summary>
        /// 조회시작일자
        /// </summary>
        public string searchStDate
        {
            get; set;
        }
        /// <summary>
        /// 조회종료일자
        /// </summary>
        public string searchEdDate
        {
            get; set;
        }
        /// <summary>
        /// 조회페이지 번호
        /// </summary>
        public string pageNo
        {
            get; set;
        }
    }
}
