/*
 * Response for a page of membership customers, with a next-page flag, a count as text and the
 * items.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    public class MmbsCustList_Res : Common_Res
    {
        public String isNextPage
        {
            get; set;
        }
        public string mmbsCustListCnt
        {
            get; set;
        }
        public List<CustomerItem> mmbsCustList
        {
            get; set;
        }
    }
}
