/*
 * Print-layout row mapped from JSON, plus helpers that convert the print-form type codes to Korean
 * labels and back. The type enums come from SamplePrinter through the static using.
 */
using Newtonsoft.Json;
using static EVTELIN.Common.Printing.SamplePrinter;

namespace Veldevel.Database.Model
{
    public class PrintForm
    {
        [JsonProperty("printformseq")]
        public int Printformseq { get; set; }
        [JsonProperty("printformtype")]
        public int Printformtype { get; set; }
        [JsonProperty("printformdetailtype")]
        public int Printformdetailtype { get; set; }
        [JsonProperty("useflag")]
        public int Useflag { get; set; }
        [JsonProperty("boldflag")]
        public int Boldflag { get; set; }
        [JsonProperty("fontsize")]
        public int Fontsize { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }



        /// <summary>
        /// Maps the Receipt and Order values to their labels. Any other int falls back to the
        /// receipt label, so an unknown code cannot be told apart after conversion.
        /// </summary>
        public string PrintFormTypetoString(int data)
        {
            string result = null;

            switch (data)
            {
                case (int)PrintFormType.Receipt:
                    result = "일반영수증";
                    break;
                case (int)PrintFormType.Order:
                    result = "주방주문서";
                    break;
                default:
                    result = "일반영수증";
                    break;
            }

            return result;
        }
        /// <summary>
        /// Inverse of PrintFormTypetoString. A string that is not one of the two exact labels,
        /// including null, returns 0, whichever enum member, if any, has that value.
        /// </summary>
        public int StringtoPrintFormType(string data)
        {
            int result = 0;

            switch (data)
            {
                case "일반영수증":
                    result = (int)PrintFormType.Receipt;
                    break;
                case "주방주문서":
                    result = (int)PrintFormType.Order;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Maps five detail codes to labels. Unlisted codes reuse the Product label.
        /// </summary>
        public string PrintFormDetailTypetoString(int data)
        {
            string result = null;

            switch (data)
            {
                case (int)PrintFormDetailType.Product:
                    result = "상품내역";
                    break;
                case (int)PrintFormDetailType.Selected:
                    result = "주문정보";
                    break;
                case (int)PrintFormDetailType.TableNumber:
                    result = "테이블번호";
                    break;
                case (int)PrintFormDetailType.KitchenRequest:
                    result = "주방요청사항";
                    break;
                case (int)PrintFormDetailType.FoodSource:
                    result = "원산지표시";
                    break;
                default:
                    result = "상품내역";
                    break;
            }
            return result;
        }
        /// <summary>
        /// Matches only the five exact label strings. Anything else, null included, returns 0.
        /// These helpers use no instance state.
        /// </summary>
        public int StringtoPrintFormDetailType(string data)
        {
            int result = 0;

            switch (data)
            {
                case "상품내역":
                    result = (int)PrintFormDetailType.Product;
                    break;
                case "주문정보":
                    result = (int)PrintFormDetailType.Selected;
                    break;
                case "테이블번호":
                    result = (int)PrintFormDetailType.TableNumber;
                    break;
                case "주방요청사항":
                    result = (int)PrintFormDetailType.KitchenRequest;
                    break;
                case "원산지표시":
                    result = (int)PrintFormDetailType.FoodSource;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

    }
}
