/*
 * Shows a popup owned by the given window or, when none is passed, the application's main window.
 * It exposes CommandRegister, which wraps RegisterCommand in a RelayCommand2 created on first
 * read.
 */
using System.Windows;
using System.Windows.Input;
using Veldevel.Common;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// Interaction logic for RequireReopenPopup.xaml
    /// </summary>
    public partial class RequireReopenPopup : PopupBase
    {
        public RequireReopenPopup(Window parent = null)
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

        private ICommand _registerCmd;
        public ICommand CommandRegister
        {
            get
            {
                // Created once and reused, so every read of CommandRegister returns the same
                // command instance.
                if (_registerCmd == null)
                    _registerCmd = new RelayCommand2(RegisterCommand);
                return _registerCmd;
            }
        }

        private void RegisterCommand()
        {
        }
    }
}
