/*
 * Holds an order's sequence, approval date and name, installment count and amount as plain
 * settable properties.
 */
namespace EVTELIN.Dto
{
    public class CancelOrderInfo
    {
        public string OrderSeq { get; set; }
        public string ApprovalDate { get; set; }
        public string ApprovalName { get; set; }
        public int Installment { get; set; }
        public int Amount { get; set; }
    }
}
