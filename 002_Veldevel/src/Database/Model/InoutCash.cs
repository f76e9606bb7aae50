/*
 * Maps one cash in/out entry to and from JSON through Newtonsoft keys. It records the amount, a
 * free-text note, and the user number and name for both the add and the last modification, with no
 * behaviour of its own.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class InoutCash
    {
        [JsonProperty("inoutcashseq")]
        public int Inoutcashseq { get; set; }
        [JsonProperty("saleseq")]
        public int Saleseq { get; set; }
        [JsonProperty("salecode")]
        public string Salecode { get; set; }
        /// <summary>
        /// Inouttype is a bare int code, and nothing in this class limits which values are allowed.
        /// </summary>
        [JsonProperty("inouttype")]
        public int Inouttype { get; set; }
        [JsonProperty("inoutprice")]
        public int Inoutprice { get; set; }
        [JsonProperty("inoutinfo")]
        public string Inoutinfo { get; set; }
        [JsonProperty("add_userno")]
        public string Add_Userno { get; set; }
        [JsonProperty("add_username")]
        public string Add_Username { get; set; }
        [JsonProperty("mod_userno")]
        public string Mod_Userno { get; set; }
        [JsonProperty("mod_username")]
        public string Mod_Username { get; set; }
        /// <summary>
        /// Deleteflag is stored as an int. This class never filters or hides rows by it, so callers
        /// must check it themselves.
        /// </summary>
        [JsonProperty("deleteflag")]
        public int Deleteflag { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
