/*
 * Maps one non-cash payment kind to and from JSON through Newtonsoft keys, with a code, a display
 * name and an ordering value.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class OtherPay
    {
        [JsonProperty("otherpayseq")]
        public int OtherPaySeq { get; set; }
        [JsonProperty("otherpaycode")]
        public string OtherPayCode { get; set; }
        [JsonProperty("otherpayname")]
        public string OtherPayName { get; set; }
        /// <summary>
        /// OtherPaySort is only stored here. Any ordering by it, and any hiding by Useflag or
        /// Deleteflag, happens elsewhere.
        /// </summary>
        [JsonProperty("otherpaysort")]
        public int OtherPaySort { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
        [JsonProperty("deleteflag")]
        public int Deleteflag { get; set; }
    }
}
