/*
 * Holds a group's Id and Name for binding; those setters raise PropertyChanged through nameof, so
 * the names stay in step with any property rename. It also holds a ShowDivider flag.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel
{
    public class TableGroup : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value;  OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Defaults to true, so a new group shows its divider unless code turns it off.
        /// </summary>
        private bool _dividerVis = true;
        public bool ShowDivider
        {
            get { return _dividerVis; }
            set { _dividerVis = value; OnPropertyChanged("ShowDivider"); }
        }
    }
}
