/*
 * Holds a message plus start and end date strings for a modal popup whose view binds to the popup
 * itself. It also exposes a close command that notifies subscribers. PopupCloseCommand only raises
 * PopupClose with true and does not close the window.
 */
using System.Windows;
using System.Windows.Input;
using Veldevel.Common;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// Interaction logic for InformationPopup.xaml
    /// </summary>
    public partial class InformationPopup : PopupBase
    {
        /// <summary>
        /// Dates are kept as strings and passed to the view as given, with no parsing or range
        /// check here.
        /// </summary>
        private string _startDate;
        public string StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                this._startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        private string _endDate;
        public string EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                this._endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        private string _messageText;
        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                this._messageText = value;
                OnPropertyChanged("MessageText");
            }
        }

        public event Veldevel.Common.EventHandlers.PopupCloseHandler PopupClose;
        private ICommand _popupCloseCmd;
        /// <summary>
        /// Built on the first read and then reused, so bindings get one command instance.
        /// </summary>
        public ICommand CommandPopupClose
        {
            get
            {
                if (_popupCloseCmd == null)
                    _popupCloseCmd = new RelayCommand2(PopupCloseCommand);
                return _popupCloseCmd;
            }
        }

        private void PopupCloseCommand()
        {
            if (PopupClose != null)
                PopupClose(true);
        }


        /// <summary>
        /// Without a parent, the main window becomes the owner.
        /// </summary>
        public InformationPopup(Window parent = null)
        {
            InitializeComponent();
            DataContext = this;
            if (parent != null)
            {
                Owner = parent;
            }
            else
            {
                Owner = Application.Current.MainWindow;
            }
        }

    }
}
