using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// Add_Date and Mod_Date differ in casing from the other models. They still map to the same
    /// "add_date" and "mod_date" JSON keys.
    /// </summary>
    public class GolfStoreInfo
    {
        /// <summary>
        /// 매장코드
        /// </summary>
        [JsonProperty("storecode")]
        public string StoreCode { get; set; }
        /// <summary>
        /// 매장명
        /// </summary>
        [JsonProperty("storename")]
        public string StoreName { get; set; }

        /// <summary>
        /// 매장룸 수
        /// </summary>
        [JsonProperty("storeroomnbr")]
        public int StoreRoomNbr { get; set; }
        /// <summary>
        /// 메스 조회일자
        /// </summary>
        [JsonProperty("currentdate")]
        public string CurrentDate { get; set; }
        /// <summary>
        /// 추가일
        /// </summary>
        [JsonProperty("add_date")]
        public string Add_Date { get; set; }
        /// <summary>
        /// 변경일
        /// </summary>
        [JsonProperty("mod_date")]
        public string Mod_Date { get; set; }
    }
}
