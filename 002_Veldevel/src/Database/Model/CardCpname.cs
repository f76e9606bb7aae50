/*
 * Holds one card-company name row with JSON keys set by JsonProperty; ToString returns the name,
 * so formatting the object as text yields the company name.
 */
using Veldevel.Database.Model;
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class CardCpname
    {
        /// <summary>
        /// Returns Cardcpname as is, so an unset name gives null.
        /// </summary>
        public override string ToString()
        {
            return Cardcpname;
        }
        /// <summary>
        /// 카드사명순번
        /// </summary>
        [JsonProperty("cardcpnameseq")]
        public int Cardcpnameseq { get; set; }

        /// <summary>
        /// 카드사명
        /// </summary>
        [JsonProperty("cardcpname")]
        public string Cardcpname { get; set; }

        /// <summary>
        /// 추가일시
        /// </summary>
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
    }

}
