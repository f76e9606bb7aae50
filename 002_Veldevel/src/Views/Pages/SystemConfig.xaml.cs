/*
 * Settings page bound to itself, with tabs for sales, product, print form, printer, CAT and user
 * settings. The constructor reads the current user's type from PosMain and, for type 1, opens on
 * the user settings tab. Backspace is swallowed while a tab header holds focus, and the close
 * command steps back in the navigation journal.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Veldevel.Common;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// SystemConfig.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SystemConfig : Page, INotifyPropertyChanged
    {
        private int _userType;
        private ICommand _closeCmd;

        public int userType
        {
            get { return _userType; }
            set
            {
                if (_userType != value)
                {
                    _userType = value;
                    OnPropertyChanged("userType");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ICommand CommandClose
        {
            get { return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand)); }
        }
        public int ShopType
        {
            // Read from PosMain on each get, with no change notification.
            get { return PosMain.Instance().system.Shoptype; }
        }
        public SystemConfig()
        {
            InitializeComponent();
            this.DataContext = this;
            // Without a PosMain instance, userType stays 0 and the default tab is kept.
            if (PosMain.Instance() != null)
                userType =  PosMain.Instance()._currentUserInfo.UserType;

            if (userType == 1) rbUserSetting.IsSelected = true;
            mainTabControl.PreviewKeyDown += mainTabControl_PreviewKeyDown;
        }

        private void mainTabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CheckTextFocused() && e.Key == Key.Back) e.Handled = true;

        }

        private void CloseCommand()
        {
            NavigationService.GoBack();
        }
        public bool CheckTextFocused()
        {
            // True when any of the six tab items holds keyboard focus, which is when the key
            // handler cancels Backspace.
            if (rbSalesSetting.IsFocused|| rbProductSetting.IsFocused|| rbPrintFormSetting.IsFocused|| rbPrinterSetting.IsFocused || rbCATSetting.IsFocused || rbUserSetting.IsFocused) return true;
            return false;
        }
    }
}
