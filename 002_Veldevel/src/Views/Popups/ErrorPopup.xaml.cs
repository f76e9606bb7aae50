/*
 * Shows an error message and an error code in an owned modal popup, and lets a caller learn when
 * its close command runs. The static Show helpers fill MessageText and ErrorCode, then block in
 * ShowDialog. Because DataContext is the popup itself, these properties raise change notifications
 * for its own view. CommandPopupClose wraps PopupCloseCommand, which only raises AfterClose with
 * true.
 */
using System.Windows;
using System.Windows.Input;
using Veldevel.Common;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// Interaction logic for ErrorPopup.xaml
    /// </summary>
    public partial class ErrorPopup : PopupBase
    {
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

        private string _errorCode;
        public string ErrorCode
        {
            get
            {
                return _errorCode;
            }
            set
            {
                this._errorCode = value;
                OnPropertyChanged("ErrorCode");
            }
        }

        /// <summary>
        /// Created on the first read of CommandPopupClose and reused afterwards, so the view gets
        /// one command instance.
        /// </summary>
        private ICommand _afterCloseCmd;
        public event Veldevel.Common.EventHandlers.PopupCloseHandler AfterClose;

        public ICommand CommandPopupClose
        {
            get
            {
                if (_afterCloseCmd == null)
                    _afterCloseCmd = new RelayCommand2(PopupCloseCommand);
                return _afterCloseCmd;
            }
        }

        public ErrorPopup()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// A null parent falls back to the application's main window.
        /// </summary>
        public ErrorPopup(Window parent)
        {
            InitializeComponent();
            DataContext = this;
            if (parent == null)
                parent = Application.Current.MainWindow;
            Owner = parent;
        }

        public static void Show(Window parent, string message, string errorCode)
        {
            ErrorPopup popup = new ErrorPopup(parent);
            popup.MessageText = message;
            popup.ErrorCode = errorCode;
            // Only an empty string hides the code panel, so a null code leaves it shown. Hidden,
            // unlike Collapsed, keeps the panel's layout space.
            if (errorCode == "")
                popup.dPanelErrCode.Visibility = Visibility.Hidden;
            popup.ShowDialog();
        }
        public static void Show(Window parent, string message, string errorCode, Veldevel.Common.EventHandlers.PopupCloseHandler cbAfterClose)
        {
            ErrorPopup popup = new ErrorPopup(parent);
            popup.MessageText = message;
            popup.ErrorCode = errorCode;
            // Assigning inside the declaring class replaces any handlers, so only cbAfterClose is
            // subscribed. This overload does not check for an empty error code.
            popup.AfterClose = cbAfterClose;
            
            popup.ShowDialog();
        }

        private void PopupCloseCommand()
        {
            if (AfterClose != null)
                AfterClose(true);
        }

    }
}
