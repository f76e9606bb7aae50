/*
 * Response for a page of sales with totals and items; the total amount is trimmed at its decimal
 * point when read.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    public class SalesList_Res : Common_Res
    {
        private string _totalOrderAmt;
        public string totalOrderAmt
        {
            get
            {
                // Unlike the other amount getters, a null backing value yields string.Empty
                // instead of null; "8500.50" yields "8500".
                var totalOrderAmtSplit = _totalOrderAmt?.Split('.');
                if(totalOrderAmtSplit == null || totalOrderAmtSplit.Length == 0)
                {
                    return string.Empty;
                }

                return totalOrderAmtSplit[0];
                
            }
            set { _totalOrderAmt = value; }
        }
        public string totalOrderCnt { get; set; }
        public String isNextPage
        {
            get; set;
        }
        public string salesListCnt
        {
            get; set;
        }
        public List<SalesListItem> salesList
        {
            get; set;
        }
    }
}
