/*
 * Response describing a looked-up customer: identity, membership type, running amounts and counts,
 * the point, stamp and coupon settings, and any list of matching customers. The amount properties
 * keep the server's raw text in private fields and return only the part before the first decimal
 * point.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVTELIN.ApiModel.Res
{
    public class GetCust_Res : Common_Res
    {
        public string custListCnt { get; set; }
        public string custSeq { get; set; }
        public string custName { get; set; }
        public string custTelNo { get; set; }
        public string mmbsType { get; set; }
        /// <summary>
        /// Backing fields for the four amounts that are cut at the decimal point when read.
        /// </summary>
        private string _totalOrderAmt;
        private string _usableAmt;
        private string _useAmt;
        private string _couponUseAmt;
        public string totalOrderAmt
        {
            // Example: a stored "12500.00" reads back as "12500". Text without a point comes back
            // unchanged, and null stays null through ?.
            get { return _totalOrderAmt?.Split('.').First(); }
            set { _totalOrderAmt = value; }
        }
        public string usableAmt
        {
            get { return _usableAmt?.Split('.').First(); }
            set { _usableAmt = value; }
        }
        public string useAmt
        {
            get { return _useAmt?.Split('.').First(); }
            set { _useAmt = value; }
        }
        public string saveCnt { get; set; }
        public string useCnt { get; set; }

        public string pointSaveRate { get; set; }
        public string minUsePoint { get; set; }
        public string pointExpDay { get; set; }
        public string stampSaveType { get; set; }
        public string stampIssueType { get; set; }
        public string stampSaveConValue { get; set; }
        public string stampCompCnt { get; set; }
        public string usableCouponCnt { get; set; }
        public string useCouponCnt { get; set; }
        public string couponName { get; set; }
        public string couponUseAmt
        {
            get { return _couponUseAmt?.Split('.').First(); }
            set { _couponUseAmt = value; }
        }

        public List<SearchCustomerItem> custList { get; set; }
    }
}
