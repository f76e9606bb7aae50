/*
 * Holds one product record for binding, with fields that follow database columns as the trailing
 * comments show, plus a lazily created list of ProductOptionModel options. Only some setters raise
 * PropertyChanged: name, price, tax status, sort and the three flags notify, while sequence
 * numbers, codes and dates change silently. IsChanged is a separate flag that callers set and
 * clear themselves; none of the setters here touch it.
 */
using Veldevel.Common;
using System;
using System.Collections.ObjectModel;

namespace Veldevel.ViewModel
{
    public class ProductModel: System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false on every new object.
        /// </summary>
        private bool _isChanged = false;

        private ObservableCollection<ProductOptionModel> _options;

        private int _productSeq; // productseq int null
        private int _categorySeq; // categoryseq int null
        private string _categoryCode; // categorycode varchar(6) null
        private string _productCode; // productcode varchar(6) null
        private string _productName; // productname varchar(40) null
        private int _productPrice; // productprice int null
        private int _taxStatus; // taxstatus int null // 과세: 1, 면세: 2
        private int _productSort; // productsort int null
        private string _addDate; // add_date varchar(16) null
        private string _modDate; // mod_date varchar(16) null
        private int _useflag; // useflag int null
        private int _soldoutflag; // soldoutflag int null
        private int _deleteflag; // deleteflag int null

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public bool IsChanged
        {
            get { return _isChanged; }
            // Notifies only on an actual change, so setting the same value twice raises one event.
            set { if (_isChanged != value) { _isChanged = value; OnPropertyChanged("IsChanged"); } }
        }

        public ObservableCollection<ProductOptionModel> Options
        {
            // Created on first read. If null is assigned through the setter, the next read creates
            // a new empty list, so Options never returns null.
            get { return _options ?? (_options = new ObservableCollection<ProductOptionModel>()); }
            set { _options = value; OnPropertyChanged("Options"); }
        }
        public ProductModel()
        {

        }

        /// <summary>
        /// Anything that shows the object as text without a template displays the product name; a
        /// null name gives null.
        /// </summary>
        public override string ToString()
        {
            return this.ProductName;
        }
        /// <summary>
        /// Plain property with no notification, like CategorySeq, the two codes and the two dates
        /// below.
        /// </summary>
        public int ProductSeq  // productseq int null
        {
            get { return _productSeq; }
            set { _productSeq = value; }
        }

        public int CategorySeq  // categoryseq int null
        {
            get { return _categorySeq; }
            set { _categorySeq = value; }
        }

        public string CategoryCode  // categorycode varchar(6) null
        {
            get { return _categoryCode; }
            set { _categoryCode = value; }
        }

        public string ProductCode  // productcode varchar(6) null
        {
            get { return _productCode; }
            set { _productCode = value; }
        }

        public string ProductName  // productname varchar(40) null
        {
            get { return _productName; }
            set { _productName = value;  OnPropertyChanged("ProductName"); }
        }

        public int ProductPrice  // productprice int null
        {
            get { return _productPrice; }
            set { _productPrice = value; OnPropertyChanged("ProductPrice"); }
        }

        public string ProductPriceText
        {
            // A nonzero price is grouped: 15000 gives "15,000" and -1500 gives "-1,500" under
            // comma grouping. Zero is handled apart as "0" because "#,#" would turn it into an
            // empty string. The outer Format only passes that string through.
            get { if (this.ProductPrice != 0) return string.Format("{0}", String.Format("{0:#,#}", this.ProductPrice)); else return "0"; }
        }

        public int TaxStatus  // taxstatus int null
        {
            get { return _taxStatus; }
            set { _taxStatus = value; OnPropertyChanged("TaxStatus"); }
        }

        public int ProductSort  // productsort int null
        {
            get { return _productSort; }
            set { _productSort = value; OnPropertyChanged("ProductSort"); }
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

        public int UseFlag  // useflag int null
        {
            get { return _useflag; }
            set { _useflag = value; OnPropertyChanged("UseFlag"); }
        }

        public int SoldoutFlag  // soldoutflag int null
        {
            get { return _soldoutflag; }
            set { _soldoutflag = value; OnPropertyChanged("SoldoutFlag"); }
        }

        public int DeleteFlag  // deleteflag int null
        {
            get { return _deleteflag; }
            set { _deleteflag = value; OnPropertyChanged("DeleteFlag"); }
        }
    }
}
