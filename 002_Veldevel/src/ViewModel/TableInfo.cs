/*
 * Describes one table cell: its grid index and span, table and section identity, layout values
 * kept as strings, flags, the ordered products and sales lines, and optional golf room state in
 * GolfTableInfo. TableType selects the template in TableTemplate. Clone makes a copy with its own
 * collections. TotalOrders, IsShowTotalOrders and TotalPrice derive display values from the two
 * collections, which are created on first read so callers never see null. GolfTableInfo.Update
 * merges a partly filled GolfTableInfo into an existing one.
 */
using Veldevel.ViewModel.Sales;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Veldevel.ViewModel
{
    public class TableInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an Empty table in Display mode with an empty name, which TableTemplate renders
        /// with its tableAdd template.
        /// </summary>
        public TableInfo()
        {
            _type = TableType.Empty;
            _mode = TableMode.Display;
            _tablename = "";
        }

        /// <summary>
        /// Builds a new TableInfo from the listed values. SalesList and Orders get new collections
        /// that hold the same elements, so adding or removing items in the clone leaves the
        /// source's lists alone. The elements themselves and order are assigned as they are. Event
        /// subscribers are not carried over.
        /// </summary>
        public TableInfo Clone()
        {
            return new TableInfo
            {
                SalesList = new ObservableCollection<OrderMenuModel>(SalesList),
                Orders = new ObservableCollection<Database.Model.Product>(Orders),
                order = order,
                Id = this.Id,
                TableType = this.TableType,
                TableMode = this.TableMode,
                OccuCount = this.OccuCount,
                OccuTime = this.OccuTime,
                ColumnIndex = this.ColumnIndex,
                RowIndex = this.RowIndex,
                ColumnSpan = this.ColumnSpan,
                RowSpan = this.RowSpan,
                TableSeq = this.TableSeq,
                SectionSeq = this.SectionSeq,
                SectionCode = this.SectionCode,
                SectionName = this.SectionName,
                TableCode = this.TableCode,
                TableName = this.TableName,
                TableSort = this.TableSort,
                LocationX = this.LocationX,
                LocationY = this.LocationY,
                Width = this.Width,
                Height = this.Height,
                Useflag = this.Useflag,
                Lockflag = this.Lockflag,
                AddDate = this.AddDate,
                ModDate = this.ModDate
            };
        }

        private ObservableCollection<OrderMenuModel> _salesList;
        public ObservableCollection<OrderMenuModel> SalesList
        {
            get
            {
                // Creates the collection on first read, so callers can add to it without a null
                // check. Assigning null only makes the next read start a fresh, empty list.
                return _salesList ?? (_salesList = new ObservableCollection<OrderMenuModel>());
            }
            // Also raises TotalPrice because that text is summed from this list, so replacing the
            // list tells a bound total to recompute.
            set { _salesList = value; OnPropertyChanged("SalesList"); OnPropertyChanged("TotalPrice"); }
        }

        private ObservableCollection<Database.Model.Product> _orders;
        public ObservableCollection<Database.Model.Product> Orders
        {
            // Created on first read like SalesList, so TotalOrders and IsShowTotalOrders can read
            // Count without a null check.
            get { return _orders ?? (_orders = new ObservableCollection<Database.Model.Product>()); }
            set
            {
                _orders = value;
                OnPropertyChanged("Orders");
            }
        }

        public int Id { get; set; }

        /// <summary>
        /// A public field, not a property: it raises no change event, and WPF bindings cannot
        /// target fields.
        /// </summary>
        public Database.Model.Order order;


        private TableType _type;
        public TableType TableType { get { return _type; } set { _type = value; OnPropertyChanged("TableType"); } }
        private TableMode _mode;
        public TableMode TableMode { get { return _mode; } set { _mode = value; OnPropertyChanged("TableMode"); } }
        /// <summary>
        /// Counts the orders beyond the first seven and never goes negative: 10 orders give 3, and
        /// 7 or fewer give 0.
        /// </summary>
        public int TotalOrders
        {
            get
            {
                if (Orders.Count <= 7)
                    return 0;
                else
                    return Orders.Count - 7;
            }
        }
        /// <summary>
        /// Sums Price over every sales line on each read and formats it with N0, a grouped integer
        /// in the current culture. Lines of 8000 and 4500 give "12,500", and an empty list gives
        /// "0".
        /// </summary>
        public string TotalPrice
        {
            get
            {
                int price = 0;
                foreach (var order in SalesList)
                {
                    price += order.Price;
                }
                return string.Format("{0:N0}", price);
            }
        }
        /// <summary>
        /// True exactly when there are more than seven orders, matching TotalOrders above zero: 8
        /// orders give true and 7 give false.
        /// </summary>
        public bool IsShowTotalOrders
        {
            get
            {
                return (Orders.Count - 7) > 0;
            }
        }
        private int _occuCount;
        public int OccuCount { get { return _occuCount; } set { _occuCount = value; OnPropertyChanged("OccuCount"); } }
        /// <summary>
        /// Defaults to the local time at construction in 24-hour HH:mm form, such as "14:05". Clone
        /// overwrites it with the source's value.
        /// </summary>
        private string _occuTime = DateTime.Now.ToString("HH:mm");
        public string OccuTime { get { return _occuTime; } set { _occuTime = value; OnPropertyChanged("OccuTime"); } }
        /// <summary>
        /// Both spans start at 1 and both indexes at 0, so a new table covers one cell at index 0,0
        /// until it is placed. The fields are declared among the properties out of order, which has
        /// no effect because C# resolves them by name.
        /// </summary>
        private int _columnSpan = 1;
        public int ColumnIndex { get { return _columnIndex; } set { _columnIndex = value; OnPropertyChanged("ColumnIndex"); } }
        private int _rowIndex;
        public int RowIndex { get { return _rowIndex; } set { _rowIndex = value; OnPropertyChanged("RowIndex"); } }
        private int _columnIndex;
        public int ColumnSpan { get { return _columnSpan; } set { _columnSpan = value; OnPropertyChanged("ColumnSpan"); } }
        private int _rowSpan = 1;
        public int RowSpan { get { return _rowSpan; } set { _rowSpan = value; OnPropertyChanged("RowSpan"); } }
        private int _tableseq;
        public int TableSeq { get { return _tableseq; } set { _tableseq = value; OnPropertyChanged("TableSeq"); } }
        private int _sectionseq;
        public int SectionSeq { get { return _sectionseq; } set { _sectionseq = value; OnPropertyChanged("SectionSeq"); } }
        private string _sectioncode;
        public string SectionCode { get { return _sectioncode; } set { _sectioncode = value; OnPropertyChanged("SectionCode"); } }
        private string _sectionname;
        public string SectionName { get { return _sectionname; } set { _sectionname = value; OnPropertyChanged("SectionName"); } }
        private string _tablecode;
        public string TableCode { get { return _tablecode; } set { _tablecode = value; OnPropertyChanged("TableCode"); } }
        private string _tablename;
        public string TableName { get { return _tablename; } set { _tablename = value; OnPropertyChanged("TableName"); } }
        private int _tablesort;
        public int TableSort { get { return _tablesort; } set { _tablesort = value; OnPropertyChanged("TableSort"); } }
        /// <summary>
        /// Location and size are strings, so any numeric layout must parse them first.
        /// </summary>
        private string _locationx;
        public string LocationX { get { return _locationx; } set { _locationx = value; OnPropertyChanged("LocationX"); } }
        private string _locationy;
        public string LocationY { get { return _locationy; } set { _locationy = value; OnPropertyChanged("LocationY"); } }
        private string _width;
        public string Width { get { return _width; } set { _width = value; OnPropertyChanged("Width"); } }
        private string _height;
        public string Height { get { return _height; } set { _height = value; OnPropertyChanged("Height"); } }
        private string _addDate;
        public string AddDate { get { return _addDate; } set { _addDate = value; OnPropertyChanged("AddDate"); } }
        private string _modDate;
        public string ModDate { get { return _modDate; } set { _modDate = value; OnPropertyChanged("ModDate"); } }
        private int _useflag;
        public int Useflag { get { return _useflag; } set { _useflag = value; OnPropertyChanged("Useflag"); } }
        private int _lockflag;
        public int Lockflag { get { return _lockflag; } set { _lockflag = value; OnPropertyChanged("Lockflag"); } }
        /// <summary>
        /// Null until assigned. Replacing the object raises GameInfo, and changes to its members
        /// raise PropertyChanged on the GolfTableInfo itself, so a binding path such as
        /// GameInfo.courseName sees both kinds of change.
        /// </summary>
        private GolfTableInfo _gameInfo;
        public GolfTableInfo GameInfo
        {
            get { return _gameInfo; }
            set
            {
                _gameInfo = value;
                OnPropertyChanged("GameInfo");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Golf room state for a table. Every setter raises PropertyChanged with the member's own
    /// lowercase name. The nullable members let a sparse update leave a value out, and Update then
    /// skips it.
    /// </summary>
    public class GolfTableInfo : INotifyPropertyChanged
    {
        private int _storeRoomNo = 0;
        public int storeRoomNo
        {
            get
            {
                return _storeRoomNo;
            }
            set
            {
                _storeRoomNo = value;
                OnPropertyChanged("storeRoomNo");
            }
        }
        private RoomStatus _roomStatus;
        public RoomStatus roomStatus
        {
            get
            {
                return _roomStatus;
            }
            set
            {
                _roomStatus = value;
                OnPropertyChanged("roomStatus");
            }
        }
        private string _statusMessage;
        public string statusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                _statusMessage = value;
                OnPropertyChanged("statusMessage");
            }
        }
        private string _courseName;
        public string courseName
        {
            get
            {
                return _courseName;
            }
            set
            {
                _courseName = value;
                OnPropertyChanged("courseName");
            }
        }
        private int? _holeNumber;
        public int? holeNumber
        {
            get
            {
                return _holeNumber;
            }
            set
            {
                _holeNumber = value;
                OnPropertyChanged("holeNumber");
            }
        }
        private int? _userCount;
        public int? userCount
        {
            get
            {
                return _userCount;
            }
            set
            {
                _userCount = value;
                OnPropertyChanged("userCount");
            }
        }
        private int? _practiceTime;
        public int? practiceTime
        {
            get
            {
                return _practiceTime;
            }
            set
            {
                _practiceTime = value;
                OnPropertyChanged("practiceTime");
            }
        }
        private int? _isPaid;
        public int? isPaid
        {
            get
            {
                return _isPaid;
            }
            set
            {
                _isPaid = value;
                OnPropertyChanged("isPaid");
            }
        }
        /// <summary>
        /// Copies only the values that newInfo carries: non-null numbers and non-empty strings
        /// overwrite, and null or empty ones keep the current value. With a current holeNumber of
        /// 3, a newInfo with holeNumber null and userCount 2 leaves holeNumber at 3 and sets
        /// userCount to 2. newInfo itself must not be null.
        /// </summary>
        public void Update(GolfTableInfo newInfo)
        {
            if (newInfo.isPaid != null)
            {
                isPaid = newInfo.isPaid;
            }
            if (!string.IsNullOrEmpty(newInfo.statusMessage))
            {
                statusMessage = newInfo.statusMessage;
            }
            // courseName is also copied when the incoming roomStatus is Lobby_Lock, even if it is
            // empty, so a lock can clear the course name to empty or null.
            if (!string.IsNullOrEmpty(newInfo.courseName)
                || newInfo.roomStatus == RoomStatus.Lobby_Lock)
            {
                courseName = newInfo.courseName;
            }
            if (newInfo.holeNumber != null)
            {
                holeNumber = newInfo.holeNumber;
            }
            if (newInfo.userCount != null)
            {
                userCount = newInfo.userCount;
            }
            if (newInfo.practiceTime != null)
            {
                practiceTime = newInfo.practiceTime;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
