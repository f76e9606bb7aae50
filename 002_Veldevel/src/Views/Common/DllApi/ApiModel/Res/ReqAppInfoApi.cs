namespace EVTELIN.ApiModel.Res
{
    /// <summary>
    /// needReopen is a bool and the sequence numbers are longs, while the other yes/no fields are
    /// strings. Values that don't match these types must be handled by the caller's parser.
    /// </summary>
    class ReqAppInfo_Res : Common_Res
    {
        public string appKeyID { get; set; }
        /// <summary>
        /// 업데이트여부
        /// </summary>
        public string isUpdate { get; set; }
        /// <summary>
        /// Stays as received text with no default.
        /// </summary>
        public string isMandatory { get; set; }
        /// <summary>
        /// 공지여부
        /// </summary>
        public string isNotice { get; set; }
        /// <summary>
        /// 시스템여부
        /// </summary>
        public string isSystem { get; set; }
        /// <summary>
        /// 재기동할것인지 여부
        /// </summary>
        public bool needReopen { get; set; }
        /// <summary>
        /// 세션식별자
        /// </summary>
        public string sessionID { get; set; }
        /// <summary>
        /// 공지일련번호
        /// </summary>
        public long noticeSeq { get; set; }
        /// <summary>
        /// 시스템일련번호
        /// </summary>
        public long systemSeq { get; set; }
        /// <summary>
        /// 공지내용
        /// </summary>
        public string popContent { get; set; }

        public string workStDate { get; set; }
        public string workEdDate { get; set; }
    }
}
