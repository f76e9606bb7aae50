/*
 * Response for a page of notices, with a next-page flag, a count as text and the notice items.
 */
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    public class Notice_Res : Common_Res
    {
        public String isNextPage
        {
            get; set;
        }
        public string noticeListCnt
        {
            get; set;
        }
        public List<NoticeItem> noticeList
        {
            get; set;
        }
    }
}
