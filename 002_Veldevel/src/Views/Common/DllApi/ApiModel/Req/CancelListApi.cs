/*
 * Request for a page of cancelled orders. It carries the order time, store code, amount, app user
 * and page number, all as text, on top of the ComnVO base.
 */
using static Veldevel.ServerAPI.ServerAPIClass;

namespace EVTELIN.ApiModel.Req
{
    class CancelList_Req : ComnVO
    {
        public string orderDateTime //주문일시
        {
            get;set;
        }
        public string fixedCode //가맹점코드
        {
            get; set;
        }
        public string amount //주문금액
        {
            get; set;
        }
        public string appUserSeq
        {
            get;set;
        }
        public string pageNo
        {
            get;set;
        }
    }
}
