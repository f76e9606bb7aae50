/*
 * Response bodies returned after a payment cancel and after an order payment. All fields are text
 * and neither class holds logic.
 */
namespace EVTELIN.Common.DllApi
{
    public class PayCancel_Res
    {
        public string isRetryCancel { get; set; }
        public string affInfo { get; set; }
        public string tranDate { get; set; }
        public string stuffList { get; set; }
    }

    public class PayOrder_Res
    {
        public string tranSerial { get; set; }
        public string tranDate { get; set; }
        public string affInfo { get; set; }
        public string orderApprovalInfo { get; set; }
        public string finCd { get; set; }
        public string orderType { get; set; }

    }
}
