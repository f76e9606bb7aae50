using EVTELIN.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVTELIN.ApiModel.Res
{
    public class MmbsList_Res : Common_Res
    {
        /// <summary>
        /// 멤버스 타입
        /// </summary>
        public string mmbsType { get; set; }

        /// <summary>
        /// 신규가입건수
        /// </summary>
        public string newJoinCnt { get; set; }

        /// <summary>
        /// Cut at the first dot without rounding: "3000.75" reads "3000". Null stays null.
        /// </summary>
        private string _totalSaveAmt;
        /// <summary>
        /// 총적립/충전금액
        /// </summary>
        public string totalSaveAmt
        {
            get { return _totalSaveAmt?.Split('.').First(); }
            set { _totalSaveAmt = value; }
        }

        /// <summary>
        /// 총적립/충전건수
        /// </summary>
        public string totalSaveCnt { get; set; }

        /// <summary>
        /// Truncated the same way as totalSaveAmt. The matching counts are plain strings with no
        /// truncation.
        /// </summary>
        private string _totalUseAmt;
        /// <summary>
        /// 총사용금액
        /// </summary>
        public string totalUseAmt
        {
            get { return _totalUseAmt?.Split('.').First(); }
            set { _totalUseAmt = value; }
        }

        /// <summary>
        /// 총사용건수
        /// </summary>
        public string totalUseCnt { get; set; }

        /// <summary>
        /// 다음페이지 여부
        /// </summary>
        public String isNextPage
        {
            get; set;
        }
        /// <summary>
        /// 멤버스 사용내역 건수
        /// </summary>
        public string mmbsStatListCnt
        {
            get; set;
        }
        /// <summary>
        /// 멤버스 사용내역 리스트
        /// </summary>
        public List<MmbsStatItem> mmbsStatList
        {
            get; set;
        }
    }
}
