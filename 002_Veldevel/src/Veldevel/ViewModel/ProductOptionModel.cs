using Veldevel.ViewModel.Sales;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Veldevel.ViewModel
{
    /// <summary>
    /// One choice inside a product option.
    /// </summary>
    public class ProductOptionDetailModel : System.ComponentModel.INotifyPropertyChanged
    {
        private int _optionDetailSeq; // optiondetailseq int null
        private int _optionSeq; // optionseq int null
        private string _optionCode; // optioncode varchar(6) null

        private string _optionDetailCode; // optiondetailcode varchar(6) null
        private string _optionDetailName; // optiondetailname varchar(40) null
        private int _optionDetailPrice; // optiondetailprice int null
        private int _optionDetailSort; // optiondetailsort int null
        private int _optiondetailsoldoutflag; // optiondetailoption_soldoutflag int null
        private string _addDate; // add_date varchar(16) null
        private string _modDate; // mod_date varchar(16) null

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public ProductOptionDetailModel()
        {

        }
        /// <summary>
        /// Copies every stored value into a new instance. All fields are ints or strings, so the
        /// copy shares nothing mutable. PropertyChanged subscribers are not carried over.
        /// </summary>
        public ProductOptionDetailModel Clone()
        {
            return new ProductOptionDetailModel
            {
                OptionDetailSeq = OptionDetailSeq,  // optiondetailseq int null
                OptionSeq = OptionSeq,  // optionseq int null
                OptionCode = OptionCode,  // optioncode varchar(6) null
                OptionDetailCode = OptionDetailCode,  // optiondetailcode varchar(6) null
                OptionDetailName = OptionDetailName,  // optiondetailname varchar(40) null
                OptionDetailPrice = OptionDetailPrice,  // optiondetailprice int null
                OptionDetailSort = OptionDetailSort,  // optiondetailsort int null
                OptiondetailSoldoutFlag = OptiondetailSoldoutFlag,  // optiondetailoption_soldoutflag int null
                AddDate = AddDate,  // add_date varchar(16) null
                ModDate = ModDate,  // mod_date varchar(16) null
            };
        }

        public int OptionDetailSeq  // optiondetailseq int null
        {
            get { return _optionDetailSeq; }
            set { _optionDetailSeq = value; }
        }

        public int OptionSeq  // optionseq int null
        {
            get { return _optionSeq; }
            set { _optionSeq = value; }
        }

        public string OptionCode  // optioncode varchar(6) null
        {
            get { return _optionCode; }
            set { _optionCode = value; }
        }

        public string OptionDetailCode  // optiondetailcode varchar(6) null
        {
            get { return _optionDetailCode; }
            set { _optionDetailCode = value; }
        }

        public string OptionDetailName  // optiondetailname varchar(40) null
        {
            get { return _optionDetailName; }
            // Raises its event only when the value differs. OptionDetailName and OptionDetailPrice
            // are the only properties here that notify at all.
            set { if (_optionDetailName != value) { _optionDetailName = value; OnPropertyChanged("OptionDetailName"); } }
        }

        public int OptionDetailPrice  // optiondetailprice int null
        {
            get { return _optionDetailPrice; }
            set { if (_optionDetailPrice != value) { _optionDetailPrice = value; OnPropertyChanged("OptionDetailPrice"); } }
        }

        public int OptionDetailSort  // optiondetailsort int null
        {
            get { return _optionDetailSort; }
            set { _optionDetailSort = value; }
        }

        public int OptiondetailSoldoutFlag  // optiondetailoption_soldoutflag int null
        {
            get { return _optiondetailsoldoutflag; }
            set { _optiondetailsoldoutflag = value; }
        }

        public string AddDate  // add_date varchar(16) null
        {
            get { return _addDate; }
            set { _addDate = value; }
        }

        public string ModDate  // mod_date varchar(16) null
        {
            get { return _modDate; }
            set { _modDate = value; }
        }
    }

    /// <summary>
    /// Option group holding its detail choices. Only some members carry JSON names.
    /// </summary>
    public class ProductOptionModel: System.ComponentModel.INotifyPropertyChanged
    {
        private int _optionSeq; // optionseq int null
        private string _optionCode; // optioncode varchar(6) null
        private string _optionName; // optionname varchar(40) null
        private int _optionType; // optiontype int null
        private string _optionHash; // option_hash varchar(40) null
        private int _optionsoldoutflag; // optionsoldoutflag int null
        private string _addDate; // add_date varchar(16) null
        private string _modDate; // mod_date varchar(16) null
        private bool _isChecked;

        private ObservableCollection<ProductOptionDetailModel> _optionDetails;

        /// <summary>
        /// Unlike OptionDetails, this list is not created on demand, so it can be null.
        /// </summary>
        private ObservableCollection<OrderMenuModel> _optionItems; // optionitems 모듈 내에서 사용

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public ProductOptionModel()
        {

        }

        /// <summary>
        /// OptionDetails is copied deeply, with each detail cloned, so edits to the copy leave the
        /// source unchanged. OptionItems is not carried over, so the copy's OptionItems is null.
        /// </summary>
        public ProductOptionModel Clone()
        {
            ProductOptionModel retVal = new ProductOptionModel
            {
                OptionSeq = OptionSeq,  // optionseq int null
                OptionCode = OptionCode,  // optioncode varchar(6) null
                OptionName = OptionName,  // optionname varchar(40) null
                OptionType = OptionType,  // optiontype int null
                OptionHash = OptionHash,  // option_hash varchar(40) null
                OptionSoldoutFlag = OptionSoldoutFlag,  // optionsoldoutflag int null
                AddDate = AddDate,  // add_date varchar(16) null
                ModDate = ModDate,  // mod_date varchar(16) null
                IsChecked = IsChecked,
                OptionDetails = new ObservableCollection<ProductOptionDetailModel>()
            };
            // Reading OptionDetails on the source creates an empty list if none was set, so
            // cloning an option with no details yields an empty list rather than failing.
            foreach(var item in OptionDetails)
            {
                retVal.OptionDetails.Add(item.Clone());
            }
            return retVal;
        }
        public ObservableCollection<ProductOptionDetailModel> OptionDetails
        {
            get { return _optionDetails ?? (_optionDetails = new ObservableCollection<ProductOptionDetailModel>()); }
            // A null assignment is replaced by an empty list on the next read.
            set { _optionDetails = value; OnPropertyChanged("OptionDetails"); }
        }

        public ObservableCollection<OrderMenuModel> OptionItems {
            get { return _optionItems; }
            set { _optionItems = value; OnPropertyChanged("OptionItems"); }
        }

        /// <summary>
        /// Json.NET serializes this under the lower-case key. OptionDetails, OptionItems and
        /// IsChecked have no attribute and keep their C# names.
        /// </summary>
        [JsonProperty("optionseq")]
        public int OptionSeq  // optionseq int null
        {
            get { return _optionSeq; }
            set { _optionSeq = value; }
        }

        [JsonProperty("optioncode")]
        public string OptionCode  // optioncode varchar(6) null
        {
            get { return _optionCode; }
            set { _optionCode = value; }
        }

        [JsonProperty("optionname")]
        public string OptionName  // optionname varchar(40) null
        {
            get { return _optionName; }
            set { _optionName = value; }
        }

        [JsonProperty("optiontype")]
        public int OptionType  // optiontype int null
        {
            get { return _optionType; }
            set { _optionType = value; }
        }

        /// <summary>
        /// The JSON key has no underscore, while the add_date and mod_date keys keep theirs.
        /// </summary>
        [JsonProperty("optionhash")]
        public string OptionHash  // option_hash varchar(40) null
        {
            get { return _optionHash; }
            set { _optionHash = value; }
        }

        [JsonProperty("optionsoldoutflag")]
        public int OptionSoldoutFlag  // optionsoldoutflag int null
        {
            get { return _optionsoldoutflag; }
            set { _optionsoldoutflag = value; }
        }


        [JsonProperty("add_date")]
        public string AddDate  // add_date varchar(16) null
        {
            get { return _addDate; }
            set { _addDate = value; }
        }

        [JsonProperty("mod_date")]
        public string ModDate  // mod_date varchar(16) null
        {
            get { return _modDate; }
            set { _modDate = value; }
        }

        /// <summary>
        /// Raises its event only on an actual change. Clone copies the current value.
        /// </summary>
        public bool IsChecked {  
            get { return _isChecked;  }
            set { if (_isChecked != value) { _isChecked = value; OnPropertyChanged("IsChecked"); } }   
        }
    }
}
