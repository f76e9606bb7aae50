/*
 * Holds one section record: its sequence, code, name, a maximum table count, dates and a delete
 * flag, plus a ShowDivider display flag. Every setter raises PropertyChanged with the matching
 * property name, unconditionally, so each member can be bound two-way.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel
{
    public class SectionAreaModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public SectionAreaModel()
        {

        }

        /// <summary>
        /// Returns SectionName, so a control that lists sections without a template shows the name,
        /// or an empty entry while the name is null.
        /// </summary>
        public override string ToString()
        {
            return SectionName;
        }

        private int _sectionSeq;
        public int SectionSeq
        {
            get { return _sectionSeq; }
            set { _sectionSeq = value; OnPropertyChanged("SectionSeq"); }
        }

        private string _sectionCode;
        public string SectionCode
        {
            get { return _sectionCode; }
            set { _sectionCode = value; OnPropertyChanged("SectionCode"); }
        }

        private string _sectionName;
        public string SectionName
        {
            get { return _sectionName; }
            set { _sectionName = value; OnPropertyChanged("SectionName"); }
        }
        private int _maxTableCount;
        public int MaxTableCount
        {
            get { return _maxTableCount; }
            set { _maxTableCount = value; OnPropertyChanged("MaxTableCount"); }
        }

        private string _addDate;
        public string AddDate
        {
            get { return _addDate; }
            set { _addDate = value; OnPropertyChanged("AddDate"); }
        }

        private string _modDate;
        public string ModDate
        {
            get { return _modDate; }
            set { _modDate = value; OnPropertyChanged("ModDate"); }
        }

        private int _deleteflag;
        public int Deleteflag
        {
            get { return _deleteflag; }
            set { _deleteflag = value; OnPropertyChanged("Deleteflag"); }
        }

        /// <summary>
        /// Starts true, so each new section shows its divider until code sets it false.
        /// </summary>
        private bool _dividerVis = true;
        public bool ShowDivider
        {
            get { return _dividerVis; }
            set { _dividerVis = value; OnPropertyChanged("ShowDivider"); }
        }
    }
}
