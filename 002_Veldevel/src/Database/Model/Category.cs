/*
 * Category record whose lowercase JSON keys map onto the Seq, Code, Name and Sort properties. Id,
 * Name and Type carry no JsonProperty, so Newtonsoft matches them by their own names.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        [JsonProperty("categoryseq")]
        public int CategorySeq { get; set; }
        [JsonProperty("categorycode")]
        public string CategoryCode { get; set; }
        [JsonProperty("categoryname")]
        public string CategoryName { get; set; }
        [JsonProperty("categorysort")]
        public int CategorySort { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        /// <summary>
        /// The use and delete flags stay raw integers here, with no bool wrappers.
        /// </summary>
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
        [JsonProperty("deleteflag")]
        public int Deleteflag { get; set; }
    }
}
