using Veldevel.Database.Model;
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// Maps one stored CAT row via lowercase JSON keys. UseFlag and DeleteFlag are ints rather than
    /// bools, so any nonzero value round-trips unchanged. Add_date and Mod_date stay as raw
    /// strings; no date parsing happens here, so callers must parse them themselves.
    /// </summary>
    public class CAT 
    {
        /// <summary>
        /// CAT 순번
        /// </summary>
        [JsonProperty("catseq")]
        public int CATSeq { get; set; }

        /// <summary>
        /// CAT지칭
        /// </summary>
        [JsonProperty("catname")]
        public string CATName { get; set; }

        /// <summary>
        /// VAN 종류
        /// </summary>
        [JsonProperty("vantype")]
        public int VANType { get; set; }

        /// <summary>
        /// CAT 종류
        /// </summary>
        [JsonProperty("cattype")]
        public int CATType { get; set; }

        /// <summary>
        /// CAT 포트
        /// </summary>
        [JsonProperty("catport")]
        public string CATPort { get; set; }

        /// <summary>
        /// 보레이트
        /// </summary>
        [JsonProperty("baudrate")]
        public int BaudRate { get; set; }

        /// <summary>
        /// 단말기 ID
        /// </summary>
        [JsonProperty("tid")]
        public string TID { get; set; }

        /// <summary>
        /// 사용여부
        /// </summary>
        [JsonProperty("useflag")]
        public int UseFlag { get; set; }

        /// <summary>
        /// 삭제여부
        /// </summary>
        [JsonProperty("deleteflag")]
        public int DeleteFlag { get; set; }

        /// <summary>
        /// 추가일시
        /// </summary>
        [JsonProperty("add_date")]
        public string Add_date { get; set; }

        /// <summary>
        /// 수정일시
        /// </summary>
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }

}
