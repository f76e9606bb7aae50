using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// SectionName has no JsonProperty, so its JSON key is the property name itself rather than a
    /// lowercase form. LocationX, LocationY, Width and Height are strings and must be parsed before
    /// any layout math. The room status fields use the same keys as GolfGameListModel, but this
    /// class is bound through Newtonsoft. Lockflag, Useflag and IsPaid are int flags. PracticeTime
    /// is an int whose unit is not set here.
    /// </summary>
    public class GolfTable
    {
        /// <summary>
        /// 테이블순번
        /// </summary>
        [JsonProperty("tableseq")]
        public int TableSeq { get; set; }
        /// <summary>
        /// 테이블타입
        /// </summary>        
        [JsonProperty("tabletype")]
        public int TableType { get; set; }
        /// <summary>
        /// 영역순번
        /// </summary>
        [JsonProperty("sectionseq")]
        public int SectionSeq { get; set; }
        /// <summary>
        /// 영역코드
        /// </summary>
        [JsonProperty("sectioncode")]
        public string SectionCode { get; set; }
        /// <summary>
        /// 영역명
        /// </summary>
        public string SectionName { get; set; }
        /// <summary>
        /// 테이블코드
        /// </summary>
        [JsonProperty("tablecode")]
        public string TableCode { get; set; }
        /// <summary>
        /// 테이블 명
        /// </summary>
        [JsonProperty("tablename")]
        public string TableName { get; set; }
        /// <summary>
        /// 테이블 정렬
        /// </summary>
        [JsonProperty("tablesort")]
        public int TableSort { get; set; }
        /// <summary>
        /// 좌표 X
        /// </summary>
        [JsonProperty("locationx")]
        public string LocationX { get; set; }
        /// <summary>
        /// 좌표 Y
        /// </summary>
        [JsonProperty("locationy")]
        public string LocationY { get; set; }
        /// <summary>
        /// 너비
        /// </summary>
        [JsonProperty("width")]
        public string Width { get; set; }
        /// <summary>
        /// 높이
        /// </summary>
        [JsonProperty("height")]
        public string Height { get; set; }
        /// <summary>
        /// 추가일
        /// </summary>
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        /// <summary>
        /// 수정일
        /// </summary>
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        /// <summary>
        /// 잠금플래그
        /// </summary>
        [JsonProperty("lockflag")]
        public int Lockflag { get; set; }
        /// <summary>
        /// 사용여부
        /// </summary>
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
        /// <summary>
        /// 처리상태
        /// </summary>
        [JsonProperty("roomstatus")]
        public int RoomStatus { get; set; }
        /// <summary>
        /// 상태메세지
        /// </summary>
        [JsonProperty("statusmessage")]
        public string StatusMessage { get; set; }
        /// <summary>
        /// 코스이름
        /// </summary>
        [JsonProperty("coursename")]
        public string CourseName { get; set; }
        /// <summary>
        /// 홀수
        /// </summary>
        [JsonProperty("holenumber")]
        public int HoleNumber { get; set; }
        /// <summary>
        /// 이용회수
        /// </summary>
        [JsonProperty("usercount")]
        public int UserCount { get; set; }
        /// <summary>
        /// 연습시간
        /// </summary>
        [JsonProperty("practicetime")]
        public int PracticeTime { get; set; }
        /// <summary>
        /// 결산여부
        /// </summary>
        [JsonProperty("ispaid")]
        public int IsPaid { get; set; }
    }
}
