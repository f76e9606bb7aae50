using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    /// <summary>
    /// mmbsType and isNotice are code strings whose meanings are listed in their comments. They are
    /// not parsed as numbers.
    /// </summary>
    class Login_Res : Common_Res
    {
        /// <summary>
        ///  업체식별자
        /// </summary>
        public string appKeyID { get; set; }

        /// <summary>
        /// 멤버스타입 (1:스탬프 2:적립금)
        /// </summary>
        public string mmbsType { get; set; }

        /// <summary>
        /// 총POS등록수
        /// </summary>
        public string totalPosCnt { get; set; }

        /// <summary>
        /// 총앱POS등록수
        /// </summary>
        public string totalAppPosCnt { get; set; }

        /// <summary>
        /// 포스최신버전
        /// </summary>
        public string latestAppVersion { get; set; }

        /// <summary>
        /// 공지여부(0:미개시 1:미확인 2:확인)
        /// </summary>
        public string isNotice { get; set; }

        public string affName { get; set; }
        public string affAddr { get; set; }
        public string affNum { get; set; }
        public string affOwName { get; set; }
        public string affNo { get; set; }
        /// <summary>
        /// Defaults to "-" so a missing phone number still has a printable value. Any later
        /// assignment, including null, replaces it.
        /// </summary>
        public string affTelNo { get; set; } = "-";
        /// <summary>
        /// affSeq is an int, unlike the other aff fields, which are strings.
        /// </summary>
        public int affSeq { get; set; }


        /// <summary>
        /// 결제타입
        /// </summary>
        public string payType { get; set; }

        /// <summary>
        /// 세션 식별자
        /// </summary>
        public string sessionID { get; set; }

        /// <summary>
        /// 통신 암호화키
        /// </summary>
        public string encKey { get; set; }

        /// <summary>
        /// 포인트 적립율(%)
        /// </summary>
        public string pointSaveRate { get; set; }

        /// <summary>
        /// 포인트 최소사용가능포인트
        /// </summary>
        public string minUsePoint { get; set; }
        /// <summary>
        /// 포인트 유효기한
        /// </summary>
        public string pointExpDay { get; set; }
        /// <summary>
        /// 스탬프 적립타입
        /// </summary>
        public string stampSaveType { get; set; }
        /// <summary>
        /// 쿠폰 발급타입
        /// </summary>
        public string couponIssueType { get; set; }
        /// <summary>
        /// 스탬프 적립조건금액
        /// </summary>
        public string stampSaveConValue { get; set; }
        /// <summary>
        /// 스탬프 적립갯수
        /// </summary>
        public string stampCompCnt { get; set; }
        /// <summary>
        /// POS 번호 목록
        /// </summary>
        public List<string> posSeqList { get; set; }

        /// <summary>
        /// noticeSeq is a string here but a long in ReqAppInfo_Res.
        /// </summary>
        public string noticeSeq { get; set; }
        public string popContent { get; set; }


        public string qrString { get; set; }

        /// <summary>
        /// 스마트 오더 가맹점 인증 여부
        /// </summary>
        public string isSmartOrderMerchant { get; set; }
    }
}
