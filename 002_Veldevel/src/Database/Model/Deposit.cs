/*
 * Carries one deposit record between JSON and the program. Newtonsoft's JsonProperty attributes
 * bind each lowercase JSON key to a property, so serializing and deserializing use those keys and
 * not the C# names. It holds no logic, and every value is a plain settable property.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class Deposit
    {
        [JsonProperty("depositseq")]
        public int Depositseq { get; set; }
        [JsonProperty("saleseq")]
        public int Saleseq { get; set; }
        [JsonProperty("salecode")]
        public string Salecode { get; set; }
        /// <summary>
        /// Deposit10 through Deposit100000 are separate ints, one for each key suffix. Nothing here
        /// sums or checks them against each other.
        /// </summary>
        [JsonProperty("deposit10")]
        public int Deposit10 { get; set; }
        [JsonProperty("deposit50")]
        public int Deposit50 { get; set; }
        [JsonProperty("deposit100")]
        public int Deposit100 { get; set; }
        [JsonProperty("deposit500")]
        public int Deposit500 { get; set; }
        [JsonProperty("deposit1000")]
        public int Deposit1000 { get; set; }
        [JsonProperty("deposit5000")]
        public int Deposit5000 { get; set; }
        [JsonProperty("deposit10000")]
        public int Deposit10000 { get; set; }
        [JsonProperty("deposit50000")]
        public int Deposit50000 { get; set; }
        [JsonProperty("deposit100000")]
        public int Deposit100000 { get; set; }
        [JsonProperty("deposittemp")]
        public int Deposittemp { get; set; }
        /// <summary>
        /// Both dates stay strings exactly as they came from JSON. No parsing or format check
        /// happens here, so a comparison between them is a text comparison.
        /// </summary>
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
