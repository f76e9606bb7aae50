/*
 * Holds one category record read from or written to JSON under the lowercase keys set by the
 * JsonProperty attributes, and reports edits to WPF bindings through PropertyChanged. Only
 * IsChanged, CategoryName, CategorySort, UseFlag and DeleteFlag raise the event. The sequence,
 * code and date setters store silently, so a bound view does not refresh when they change.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Veldevel.ViewModel
{
    public class CategoryModel : INotifyPropertyChanged
    {
        private bool _isChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises only when the value really differs, so setting true twice notifies once. No other
        /// setter here touches it, so callers set it themselves to mark the record as edited.
        /// </summary>
        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                if (_isChanged != value)
                {
                    _isChanged = value;
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        public CategoryModel() { }
        /// <summary>
        /// Returns CategoryName, so a list or combo box that shows the object without a template
        /// displays the name, or an empty entry while the name is null.
        /// </summary>
        public override string ToString()
        {
            return CategoryName;
        }
        private int _categorySeq;
        [JsonProperty("categoryseq")]
        public int CategorySeq { get { return _categorySeq; } set { _categorySeq = value; } }
        private string _categoryCode;
        [JsonProperty("categorycode")]
        public string CategoryCode { get { return _categoryCode; } set { _categoryCode = value; } }
        private string _categoryName;
        [JsonProperty("categoryname")]
        public string CategoryName { get { return _categoryName; } set { _categoryName = value; OnPropertyChanged("CategoryName"); } }
        private int _categorySort;
        [JsonProperty("categorysort")]
        public int CategorySort { get { return _categorySort; } set { _categorySort = value; OnPropertyChanged("CategorySort"); } }
        private string _addDate;
        [JsonProperty("add_date")]
        public string AddDate { get { return _addDate; } set { _addDate = value; } }
        private string _modDate;
        [JsonProperty("mod_date")]
        public string ModDate { get { return _modDate; } set { _modDate = value; } }
        private int _useflag;
        [JsonProperty("useflag")]
        public int UseFlag { get { return _useflag; } set { _useflag = value; OnPropertyChanged("UseFlag"); } }        
        private int _deleteflag;
        [JsonProperty("deleteflag")]
        public int DeleteFlag { get { return _deleteflag; } set { _deleteflag = value; OnPropertyChanged("DeleteFlag"); } }
    }
}
