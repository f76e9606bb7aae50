/*
 * One sales session record mapped from JSON. It holds start, end and their cancellations, each
 * with a date, user id and user name, plus status and type codes. Dates are all plain strings.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class PosSale
    {
        [JsonProperty("saleseq")]
        public int SaleSeq { get; set; }
        /// <summary>
        /// SaleDate and SaleCode start as empty strings rather than null when JSON omits them. A
        /// JSON null still sets them to null.
        /// </summary>
        [JsonProperty("saledate")]
        public string SaleDate { get; set; } = "";
        [JsonProperty("salecode")]
        public string SaleCode { get; set; } = "";
        [JsonProperty("initialcash")]
        public int InitialCash { get; set; }
        [JsonProperty("startdate")]
        public string StartDate { get; set; }
        [JsonProperty("startuserid")]
        public string StartUserid { get; set; }
        [JsonProperty("startusername")]
        public string StartUsername { get; set; }
        
        [JsonProperty("enddate")]
        public string EndDate { get; set; }
        [JsonProperty("enduserid")]
        public string EndUserid { get; set; }
        [JsonProperty("endusername")]
        public string EndUsername { get; set; }        
        
        [JsonProperty("endcancledate")]
        public string EndCancleDate { get; set; }
        [JsonProperty("endcancleuserid")]
        public string EndCancleUserid { get; set; }
        [JsonProperty("endcancleusername")]
        public string EndCancleUsername { get; set; }


        [JsonProperty("startcancledate")]
        public string StartCancleDate { get; set; }
        [JsonProperty("startcancleuserid")]
        public string StartCancleUserid { get; set; }
        /// <summary>
        /// This key is spelled "cancel", while the neighbouring keys use "cancle". Keys are matched
        /// exactly as written, so renaming either one changes which data binds.
        /// </summary>
        [JsonProperty("startcancelusername")]
        public string StartCancleUsername { get; set; }

        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("postype")]
        public int Postype { get; set; }
    }
}
