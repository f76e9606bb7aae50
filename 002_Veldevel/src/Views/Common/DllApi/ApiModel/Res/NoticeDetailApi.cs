namespace EVTELIN.ApiModel.Res
{
    /// <summary>
    /// regDate is kept as the received string and is not parsed.
    /// </summary>
    public class NoticeDetail_Res : Common_Res
    {
        /// <summary>
        /// 제목
        /// </summary>
        public string noticeTitle { get; set; }
        /// <summary>
        /// 내용
        /// </summary>
        public string noticeContent { get; set; }
        /// <summary>
        /// 등록일
        /// </summary>
        public string regDate { get; set; }
    }
}
