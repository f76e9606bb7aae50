/*
 * Describes one golf game entry, linked to a table by TableSeq and to a game by GameSeq. It
 * carries the room status and its message, the course name, the hole count, the user count and the
 * settlement flag IsPaid, with added and modified times kept as strings.
 */
using static Veldevel.Database.Model.CAT;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// Its keys come from System.Text.Json's JsonPropertyName, so they apply only when
    /// System.Text.Json serializes it. Newtonsoft.Json, which the other models here use, ignores
    /// them and writes names such as ListSeq. SQLite.ExecuteQuerySelect matches columns to property
    /// names without regard to case, so a listseq column fills ListSeq either way.
    /// </summary>
    public class GolfGameListModel
    {
        /// <summary>
        /// 순번
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("listseq")]
        public int ListSeq { get; set; }
        /// <summary>
        /// 게임순번
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("gameseq")]
        public int GameSeq { get; set; }
        /// <summary>
        /// 테이블순번
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("tableseq")]
        public int TableSeq { get; set; }
        /// <summary>
        /// 처리상태
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("roomstatus")]
        public int RoomStatus { get; set; }
        /// <summary>
        /// 상태메세지
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("statusmessage")]
        public string StatusMessage { get; set; }
        /// <summary>
        /// 코스이름
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("coursename")]
        public string CourseName { get; set; }
        /// <summary>
        /// 홀수
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("holenumber")]
        public int HoleNumber { get; set; }
        /// <summary>
        /// 이용수
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("usercount")]
        public int UserCount { get; set; }
        /// <summary>
        /// 정산여부
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("ispaid")]
        public int IsPaid { get; set; }
        /// <summary>
        /// 추가일
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("add_date")]
        public string Add_date { get; set; }
        /// <summary>
        /// 변경일
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("mod_date")]
        public string Mod_date { get; set; }
    }
}
