using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// This is the JSON model for one upload record. The key for Datatype is "dataType" in camel
    /// case, unlike the lowercase keys of the other fields, so a rename must keep that exact key.
    /// </summary>
    public class UploadData
    {
        /// <summary>
        /// 업로드순번
        /// </summary>
        [JsonProperty("uploadseq")]
        public int Uploadseq { get; set; }

        /// <summary>
        /// 가맹점번호
        /// </summary> 
        [JsonProperty("companynum")]
        public string Companynum { get; set; }

        /// <summary>
        /// 주문코드
        /// </summary>
        [JsonProperty("ordercode")]
        public string Ordercode { get; set; }


        /// <summary>
        /// 외부주문순번
        /// </summary>
        [JsonProperty("exorderseq")]
        public string Exorderseq { get; set; }

        /// <summary>
        /// 데이터타입
        /// </summary>
        [JsonProperty("dataType")]
        public int Datatype { get; set; }

        /// <summary>
        /// 상태
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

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
    }
}
