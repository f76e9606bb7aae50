/*
 * Holds one point-of-sale session record: a sale code and date, the opening cash, and who opened,
 * closed or cancelled it and when, plus a status and a pos type. Dates, user ids and names are
 * plain strings with no parsing or checks here. Only Status raises PropertyChanged. Every other
 * setter just stores its value, so views bound to those values keep what they read until the whole
 * item is reread.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel.Sales
{
    public class PosSaleModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so outside code can announce a change for any property here, including those
        /// whose setters raise nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private int _saleseq;
        public int SaleSeq { get { return _saleseq; } set { _saleseq = value; } }
        private string _salecode;
        public string SaleCode { get { return _salecode; } set { _salecode = value; } }
        private string _saledate;
        public string SaleDate { get { return _saledate; } set { _saledate = value; } }
        /// <summary>
        /// An int, so the opening cash carries no fractional part.
        /// </summary>
        private int _initialcash;
        public int InitialCash { get { return _initialcash; } set { _initialcash = value; } }
        private string _startdate;
        public string StartDate { get { return _startdate; } set { _startdate = value; } }
        private string _startuserid;
        public string StartUserid { get { return _startuserid; } set { _startuserid = value; } }
        private string _startusername;
        public string StartUsername { get { return _startusername; } set { _startusername = value; } }
        private string _enddate;
        public string EndDate { get { return _enddate; } set { _enddate = value; } }
        private string _enduserid;
        public string EndUserid { get { return _enduserid; } set { _enduserid = value; } }
        private string _endusername;
        public string EndUsername { get { return _endusername; } set { _endusername = value; } }
        private string _endcancledate;
        public string EndCancleDate { get { return _endcancledate; } set { _endcancledate = value; } }
        private string _endcancleuserid;
        public string EndCancleUserid { get { return _endcancleuserid; } set { _endcancleuserid = value; } }
        private string _endcancleusername;
        public string EndCancleUsername { get { return _endcancleusername; } set { _endcancleusername = value; } }
        private string _startcancledate;
        public string StartCancleDate { get { return _startcancledate; } set { _startcancledate = value; } }
        private string _startcancleuserid;
        public string StartCancleUserid { get { return _startcancleuserid; } set { _startcancleuserid = value; } }
        private string _startcancleusername;
        public string StartCancleUsername { get { return _startcancleusername; } set { _startcancleusername = value; } }
        private string _addDate;
        public string AddDate { get { return _addDate; } set { _addDate = value; } }
        private string _modDate;
        public string ModDate { get { return _modDate; } set { _modDate = value; } }
        private int _status;
        /// <summary>
        /// The one setter in this class that notifies, so a bound status display updates when the
        /// session state changes. It fires even when the value is unchanged.
        /// </summary>
        public int Status { get { return _status; } set { _status = value; OnPropertyChanged("Status"); } }
        private int _postype;
        public int Postype { get { return _postype; } set { _postype = value; } }

        public PosSaleModel() { }

    }
}
