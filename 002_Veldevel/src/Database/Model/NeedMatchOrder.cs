/*
 * Holds an order waiting to be matched to a table, bound from JSON through Newtonsoft keys. Its
 * sales lines can come either as a JSON string in SalesList or as an already-built collection in
 * DesSalesList, and GetSalesList hides which of the two is present.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Veldevel.ViewModel.Sales;
using Newtonsoft.Json.Linq;

namespace Veldevel.Database.Model
{
    public class NeedMatchOrder
    {
        /// <summary>
        /// TableName and DesSalesList carry no JsonProperty attribute, so Newtonsoft binds them by
        /// their own property names.
        /// </summary>
        public string TableName { get; set; }
        [JsonProperty("needmatchseq")]
        public int NeedMatchseq { get; set; }
        [JsonProperty("tableseq")]
        public int TableSeq { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("payorderseq")]
        public string PayOrderSeq { get; set; }
        [JsonProperty("saleslist")]
        public string SalesList { get; set; }
        public ObservableCollection<OrderMenuModel> DesSalesList { get; set; }
        [JsonProperty("totalprice")]
        public int TotalPrice { get; set; }
        [JsonProperty("ordertime")]
        public string OrderTime { get; set; }

        /// <summary>
        /// The three new* keys fill Sectionname, Tablecode and Tablename. TableName at the top is a
        /// separate property with its own key, even though the two names differ only by case.
        /// </summary>
        [JsonProperty("newsectionname")]
        public string Sectionname { get; set; }
        [JsonProperty("newtablecode")]
        public string Tablecode { get; set; }
        [JsonProperty("newtablename")]
        // newtablename
        public string Tablename { get; set; }
        
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
        /// <summary>
        /// Prefers DesSalesList when it is set. Otherwise it deserializes SalesList anew on every
        /// read, so edits to that returned collection are lost unless it is stored into
        /// DesSalesList. If both are null, it returns null.
        /// </summary>
        public ObservableCollection<OrderMenuModel> GetSalesList
        {
            get {
                if (DesSalesList != null)
                    return DesSalesList;

                if (SalesList != null)
                    return JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(SalesList);

                return null;
            }
        }
    }

}
