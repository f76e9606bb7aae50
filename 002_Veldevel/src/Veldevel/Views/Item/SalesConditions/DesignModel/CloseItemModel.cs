/*
 * Holds an item's name and integer price for data binding and raises PropertyChanged when they are
 * set. It also formats the price as text with thousands separators, which is used for display and
 * by ToString.
 */
using System;
using System.Linq;
using System.Text;

namespace Veldevel.Views.Item.SalesConditions.DesignModel
{
    public class CloseItemModel : System.ComponentModel.INotifyPropertyChanged
    {
        public CloseItemModel()
        {
        }

        private bool _isChanged = false;
        public string _itemName;
        public int _itemPrice;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                // Only a real change raises the event, while ItemName and ItemPrice raise it on
                // every assignment.
                if (_isChanged != value)
                {
                    _isChanged = value;
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        public override string ToString()
        {

            StringBuilder builder = new StringBuilder();
            builder.Append("ItemName:" + ItemName);
            builder.Append(",ItemPriceText:" + this.ItemPriceText);
            return builder.ToString();
        }

        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                OnPropertyChanged("ItemName");
            }
        }

        public int ItemPrice
        {
            get { return _itemPrice; }
            set
            {
                _itemPrice = value;
                OnPropertyChanged("ItemPrice");
            }
        }

        /// <summary>
        /// An empty name blanks the price text, but a null name still shows the price. A nonzero
        /// price such as 1234567 becomes "1,234,567", and -1500 becomes "-1,500". Zero gives "0",
        /// because the #,# pattern prints nothing for zero.
        /// </summary>
        public string ItemPriceText
        {
            get
            {
                if (_itemName != null && _itemName == "") return "";

                if (_itemPrice != 0) return String.Format("{0:#,#}", _itemPrice);

                return "0";
            }
        }
    }
}
