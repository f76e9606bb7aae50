/*
 * Response for a page of orders with totals; the counts are integers while the total amount is
 * text.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVTELIN.ApiModel.Res
{
    public class GetOrderList_Res : Common_Res
    {
        private string _totalPayAmt;
        public string totalPayAmt
        {
            // Only the integer part is returned, so "30000.0" reads "30000"; null stays null.
            get { return _totalPayAmt?.Split('.').First(); }
            set { _totalPayAmt = value; }
        }
        public int totalPayCnt
        {
            get; set;
        }
        public int totalOrderCnt
        {
            get; set;
        }
        public String isNextPage
        {
            get; set;
        }
        public int orderListCnt
        {
            get; set;
        }
        public List<OrderListItem> orderList
        {
            get; set;
        }
    }
}
