/*
 * Represents one payment of an order, mapped from JSON, plus read-only display strings. These
 * strings choose which confirm number to show, format the price with group separators, and turn
 * the payment-type and NeedVanAction codes into Korean labels. Only a nonzero price goes through
 * the format string, so a zero amount still shows as "0".
 */
using Newtonsoft.Json;
using System;

namespace Veldevel.Database.Model
{
    public class OrderPayment
    {
        [JsonProperty("paymentseq")]
        public int Paymentseq { get; set; }
        [JsonProperty("orderseq")]
        public int Orderseq { get; set; }
        [JsonProperty("ordercode")]
        public string Ordercode { get; set; }
        [JsonProperty("paymenttype")]
        public int Paymenttype { get; set; }
        [JsonProperty("paymentstring")]
        public string Paymentstring { get; set; }
        [JsonProperty("paymentprice")]
        public int Paymentprice { get; set; }
        [JsonProperty("paymentinstallment")]
        public int Paymentinstallment { get; set; }
        [JsonProperty("paymentconfirmno")]
        public string Paymentconfirmno { get; set; }
        [JsonProperty("paymentconfirmdate")]
        public string Paymentconfirmdate { get; set; }
        [JsonProperty("originconfirmno")]
        public string Originconfirmno { get; set; }
        [JsonProperty("originconfirmdate")]
        public string Originconfirmdate { get; set; }
        [JsonProperty("confirmuserno")]
        public string Confirmuserno { get; set; }
        [JsonProperty("confirmusername")]
        public string Confirmusername { get; set; }
        [JsonProperty("cardname")]
        public string Cardname { get; set; }
        [JsonProperty("cardno")]
        public string Cardno { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("payorderseq")]
        public string Payorderseq { get; set; }
        [JsonProperty("getprice")]
        public int Getprice { get; set; }
        [JsonProperty("catid")]
        public string Catid { get; set; }
        [JsonProperty("acquirecode")]
        public string Acquirecode { get; set; }
        [JsonProperty("sendflag")]
        public string Sendflag { get; set; }
        /// <summary>
        /// Prefers Originconfirmno and falls back to Paymentconfirmno. Null and "" are both treated
        /// as missing. For example, origin "" with payment "1234" gives "1234", and both missing
        /// gives "".
        /// </summary>
        public string Showconfirmno
        {
            get
            {
                string result = "";
                if(Originconfirmno != null && Originconfirmno != "")
                {
                    result = Originconfirmno;
                }
                else if( Paymentconfirmno != null && Paymentconfirmno != "")
                {
                    result = Paymentconfirmno;
                }
                return result;
            }
        }
        /// <summary>
        /// "{0:#,#}" groups digits, so 15000 gives "15,000" and -15000 gives "-15,000". Zero is
        /// handled on its own line because that pattern turns 0 into an empty string. The outer
        /// string.Format gets the already-formatted text as its format, and that text has no
        /// braces, so it comes back unchanged.
        /// </summary>
        public string PaymentpriceString
        {
            get
            {
                if(this.Paymentprice != 0)
                {
                    return string.Format(String.Format("{0:#,#}", Paymentprice));
                }
                return "0";                
            }
        }
        public string PaymenttypeString
        {
            get
            {
                // This starting label is always overwritten, because the switch has a default
                // branch.
                string result = "현금";
                switch (Paymenttype)
                {
                    case 0: result = "현금"; break;
                    // Codes 1 and 3 share the card label. Code 2 and every unlisted code share
                    // another label, so the mapping cannot be reversed.
                    case 1:
                    case 3: result = "신용카드"; break;
                    case 2: result = "기타매출"; break;
                    case 4: result = "모든페이"; break;
                    default: result = "기타매출"; break;
                }

                return result;
            }
        }
        /// <summary>
        /// Has no JsonProperty, so it binds by property name. Code 1 and every unlisted code, 0
        /// included, show the same "자동처리" label.
        /// </summary>
        public int NeedVanAction { get; set; }
        public string NeedVanActionString
        {
            get
            {
                string result = "";
                switch (NeedVanAction)
                {
                    case 1: result = "자동처리"; break;
                    case 2: result = "처리필요"; break;
                    case 3: result = "처리완료"; break;
                    default: result = "자동처리"; break;
                }

                return result;
            }
        }
        /// <summary>
        /// Rowtype and SignData carry no JsonProperty and bind by their own names.
        /// </summary>
        public string Rowtype { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }

        public string SignData { get; set; }
    }
}
