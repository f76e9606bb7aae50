/*
 * Request bodies for cancelling a payment and for submitting an order payment. Every field is a
 * string except orderList, so numbers, flags and dates travel as text. Neither class holds logic;
 * the lower camel-case property names stand as they are.
 */
using System.Collections.Generic;

namespace EVTELIN.Common.DllApi
{
    public class PayCancel_Req
    {
        public string orderSeq { get; set; }
        public string custSeq { get; set; }
        public string orderApprovalInfo { get; set; }
        public string amount { get; set; }
        public string cardName { get; set; }
        public string installment { get; set; }
        public string saveAndUse { get; set; }
        public string isRetryCancel { get; set; }
	public string payDate {get; set;}
	public string orderCnt {get; set;}
	public string orderViewCnt {get; set;}
        /// <summary>
        /// The only list member: it carries several order entries as text, while every other field
        /// is a single value.
        /// </summary>
        public List<string> orderList { get; set; }
    }

    public class PayOrder_Req
    {
        public string orderSeq { get; set; }
        public string custSeq { get; set; }
        public string stuffList { get; set; }
        public string amount { get; set; }
        public string mmbsType { get; set; }
        public string isSaveOnly { get; set; }
        public string disAmt { get; set; }
        public string saveAmt { get; set; }
        public string payReqAmt { get; set; }
        public string installment { get; set; }
        public string noDll { get; set; }

        public string messageType { get; set; }
        public string sendDate { get; set; }
        public string isAppCustMap { get; set; }
        public string appUserSeq { get; set; }
        public string orderType { get; set; }
        public string resultCode { get; set; }

        public string finName { get; set; }
        public string fixedCode { get; set; }
        public string orderDate { get; set; }

        public string usableCouponCnt { get; set; }
        /// <summary>
        /// The only member with a default value: it starts as "0" instead of null when the caller
        /// never sets it.
        /// </summary>
        public string useAmt { get; set; } = "0";
    }
}
