/*
 * Holds one POS system settings record, with sequence, code, name, shop type, two int flags, a
 * finish time and add and modify stamps, behind get/set properties for WPF binding. Every value is
 * stored exactly as given: times and dates stay strings and flags stay ints, with no parsing or
 * range checks. The class implements INotifyPropertyChanged, but none of its setters call
 * OnPropertyChanged. Listeners hear of a change only when outside code calls that public method
 * with the property name.
 */
using System.ComponentModel;
using System.Text;

namespace Veldevel.ViewModel.PosSystem
{
    public class PosSystemModel : INotifyPropertyChanged
    {
        private int _systemseq;
        private string _systemcode;
        private string _systemname;
        private int _autofinishflag;
        private string _autofinishtime;
        private int _shoptype;
        private int _cashdrawerflag;
        private string _addDate;
        private string _modDate;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public so a caller can announce a change by name after setting a property. It does
        /// nothing when no handler is attached, so an unbound instance never throws here.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public PosSystemModel()
        {

        }
        
        public PosSystemModel(PosSystemModel psm)
        {
        }

        /// <summary>
        /// Builds its result through the PosSystemModel(PosSystemModel) constructor instead of
        /// returning this, so the list receives a separate instance.
        /// </summary>
        public PosSystemModel toListItem()
        {
            return new PosSystemModel(this);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            return builder.ToString();
        }
        /// <summary>
        /// Each property passes straight through to its backing field. The setter neither validates
        /// nor raises a change notification.
        /// </summary>
        public int SystemSeq
        {
            get
            {
                return _systemseq;
            }
            set
            {
                _systemseq = value;
            }
        }
        public string SystemCode
        {
            get
            {
                return _systemcode;
            }
            set
            {
                _systemcode = value;
            }
        }
        public string SystemName
        {
            get
            {
                return _systemname;
            }
            set
            {
                _systemname = value;
            }
        }
        public int AutoFinishFlag
        {
            get
            {
                return _autofinishflag;
            }
            set
            {
                _autofinishflag = value;
            }
        }
        public string AutoFinishTime
        {
            get
            {
                return _autofinishtime;
            }
            set
            {
                _autofinishtime = value;
            }
        }
        public int ShopType
        {
            get
            {
                return _shoptype;
            }
            set
            {
                _shoptype = value;
            }
        }
        public int CashDrawerFlag
        {
            get
            {
                return _cashdrawerflag;
            }
            set
            {
                _cashdrawerflag = value;
            }
        }
        public string AddDate
        {
            get
            {
                return _addDate;
            }
            set
            {
                _addDate = value;
            }
        }

        public string ModDate
        {
            get
            {
                return _modDate;
            }
            set
            {
                _modDate = value;
            }
        }
    }
}
