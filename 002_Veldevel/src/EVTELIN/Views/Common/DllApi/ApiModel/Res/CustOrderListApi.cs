/*
 * Response for one page of a customer's order history, with a next-page flag, a count as text and
 * the order items.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    class CustOrderList_Res : Common_Res
    {
        public String isNextPage
        {
            get;set;
        }
        public String orderListCnt
        {
            get;set;
        }
        public List<CustOrderListItem> orderList
        {
            get;set;
        }
    }
}
