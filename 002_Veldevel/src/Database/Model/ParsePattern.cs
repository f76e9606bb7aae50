using Newtonsoft.Json;
using static Veldevel.Database.Model.CAT;

namespace Veldevel.Database.Model
{
    /// <summary>
    /// Patternstring is stored as given, with no validation or compilation in this class. Parseflag
    /// and Useflag are int flags, and the two dates are unparsed strings.
    /// </summary>
    public class ParsePattern
    {
        /// <summary>
        /// 패턴코드
        /// </summary>
        [JsonProperty("patternseq")]
        public int Patternseq { get; set; }

        /// <summary>
        /// 패턴이름
        /// </summary>
        [JsonProperty("patternname")]
        public string Patternname { get; set; }

        /// <summary>
        /// 패턴스트링
        /// </summary>
        [JsonProperty("patternstring")]
        public string Patternstring { get; set; }

        /// <summary>
        /// 분석플래그
        /// </summary>
        [JsonProperty("parseflag")]
        public int Parseflag { get; set; }

        /// <summary>
        /// 사용여부
        /// </summary>
        [JsonProperty("useflag")]
        public int Useflag { get; set; }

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
