/*
 * User account record mapped from JSON, with no logic. UserId is an int, while Userno is a
 * separate string field.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class User
    {
        [JsonProperty("userid")]
        public int UserId { get; set; }
        [JsonProperty("usertype")]
        public int UserType { get; set; }
        [JsonProperty("userno")]
        public string Userno { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("useflag")]
        public int Useflag { get; set; }

    }
}
