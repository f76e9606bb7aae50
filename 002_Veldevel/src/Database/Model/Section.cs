/*
 * Table-layout records mapped from JSON. Table is a table placed within a section, with position
 * and size. SectionArea is a section with a maximum table count.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class Table
    {
        [JsonProperty("tableseq")]
        public int TableSeq { get; set; }
        [JsonProperty("sectionseq")]
        public int SectionSeq { get; set; }
        [JsonProperty("sectioncode")]
        public string SectionCode { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft binds it by name. It stays null unless the JSON or
        /// other code supplies it.
        /// </summary>
        public string SectionName { get; set; }
        [JsonProperty("tablecode")]
        public string TableCode { get; set; }
        [JsonProperty("tablename")]
        public string TableName { get; set; }
        [JsonProperty("tablesort")]
        public int TableSort { get; set; }
        /// <summary>
        /// Position and size are stored as strings. Callers must parse them before using them as
        /// numbers.
        /// </summary>
        [JsonProperty("locationx")]
        public string LocationX { get; set; }
        [JsonProperty("locationy")]
        public string LocationY { get; set; } 
        [JsonProperty("width")]
        public string Width { get; set; }
        [JsonProperty("height")]
        public string Height { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
    }

    public class SectionArea
    {
        [JsonProperty("sectionseq")]
        public int SectionSeq { get; set; }
        [JsonProperty("sectioncode")]
        public string SectionCode { get; set; }
        [JsonProperty("sectionname")]
        public string SectionName { get; set; }
        [JsonProperty("maxtablecount")]
        public int MaxTableCount { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("deleteflag")]
        public int Deleteflag { get; set; }
        /// <summary>
        /// Has no JsonProperty and binds by name. It has no other use in this class.
        /// </summary>
        public bool ShowDivider { get; set; }

        
    }

}
