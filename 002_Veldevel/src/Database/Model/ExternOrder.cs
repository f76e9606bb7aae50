/*
 * Holds one externally received order as bound from JSON through Newtonsoft keys, and adds
 * read-only text properties for display. StatusText and OrderTypeText turn the int codes into
 * labels, and PayamountText and DeliveryamountText parse the amount strings and add digit
 * grouping. The display properties never change stored values, so they can be read any number of
 * times.
 */
using Veldevel.Common;
using Newtonsoft.Json;
using System;
using System.Data.Entity;

namespace Veldevel.Database.Model
{
    public class ExternOrder
    {
        [JsonProperty("exorderseq")]
        public int Exorderseq { get; set; }
        [JsonProperty("exordercode")]
        public string Exordercode { get; set; }
        [JsonProperty("saleseq")]
        public int Saleseq { get; set; }
        [JsonProperty("ordertype")]
        public int Ordertype { get; set; }
        [JsonProperty("ordertime")]
        public string Ordertime { get; set; }
        [JsonProperty("callnum")]
        public string Callnum { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("requestmemo")]
        public string Requestmemo { get; set; }
        /// <summary>
        /// Amounts arrive as strings, so any arithmetic must parse them first. The two *Text
        /// properties below do that with Convert.ToInt32.
        /// </summary>
        [JsonProperty("payamount")]
        public string Payamount { get; set; }
        [JsonProperty("products")]
        public string Products { get; set; }
        [JsonProperty("deliveryamount")]
        public string Deliveryamount { get; set; }
        [JsonProperty("comname")]
        public string Comname { get; set; }
        [JsonProperty("ordernumber")]
        public string Ordernumber { get; set; }
        [JsonProperty("deliverynumber")]
        public string Deliverynumber { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }

        /// <summary>
        /// Maps Status to a label. -1, 0, 1 and 5 each get their own text, 2, 3 and 4 share one
        /// label, and any other value returns an empty string.
        /// </summary>
        public string StatusText { get {
                string tmpText = "";
                switch (this.Status)
                {
                    case -1:
                        tmpText = "접수취소";
                        break;
                    case 0:
                        tmpText = "주문접수";
                        break;
                    case 1:
                        tmpText = "배차대기";
                        break;
                    case 2:
                    case 3:
                    case 4:
                        tmpText = "배차완료";
                        break;
                    case 5:
                        tmpText = "배달완료";
                        break;
                    default:
                        break;
                }

                return tmpText;
            } }

        /// <summary>
        /// Returns Ordertime as stored, with no reformatting. If the read throws, the exception
        /// goes to MakeLog.consoleLog and an empty string comes back.
        /// </summary>
        public string OrderTimeText
        {
            get {
                string tmpText = "";
                try
                {
                    tmpText = this.Ordertime;
                }
                catch (Exception e)
                {
                    MakeLog.consoleLog(e);
                }

                return tmpText;
            }
        }

        /// <summary>
        /// Only Ordertype 1 gives the first label. Every other value, including 0 and negatives,
        /// gives the second.
        /// </summary>
        public string OrderTypeText
        {
            get {
                string tmpText = "배달";
                if (this.Ordertype == 1)
                    tmpText = "배달";
                else
                    tmpText = "포장";

                return tmpText;
            }
        }

        /// <summary>
        /// Empty text and "0" both return "0". The explicit "0" branch is needed because the "#,#"
        /// format renders zero as an empty string. Any other value is parsed with Convert.ToInt32
        /// and grouped by thousands using the current culture, so "12500" becomes "12,500". Text
        /// that is not an integer, or that exceeds int range, makes Convert.ToInt32 throw.
        /// </summary>
        public string PayamountText
        {
            get
            {
                if (this.Payamount != "")
                {
                    if(this.Payamount != "0")
                        return string.Format(string.Format("{0:#,#}", Convert.ToInt32(this.Payamount)));
                    else
                        return "0";
                }
                else
                    return "0";
            }
        }
        /// <summary>
        /// Follows the same rules as PayamountText but reads Deliveryamount. For example, "3000"
        /// becomes "3,000", and both "" and "0" become "0".
        /// </summary>
        public string DeliveryamountText
        {
            get
            {
                if (this.Deliveryamount != "")
                {
                    if (this.Deliveryamount != "0")
                        return string.Format(string.Format("{0:#,#}", Convert.ToInt32(this.Deliveryamount)));
                    else
                        return "0";
                }
                else
                    return "0";
            }
        }
    }
}
