/*
 * Response for a paged cancel list: the shared result fields plus a next-page flag, a count kept
 * as text, and the items.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    class CancelList_Res : Common_Res
    {
        public String isNextPage { get; set; }
        public string cancelListCnt
        {
            get;set;
        }
        public List<CancelListItem> cancelList
        {
            get;
            set;
        }
    }
}
