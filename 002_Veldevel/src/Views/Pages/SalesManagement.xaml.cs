/*
 * Sales-report page with one tab per summary or analysis view, bound to itself. On every load it
 * returns to the first tab. It then reads the shop type from the PosMain settings, hiding the
 * external-order tab for type 2 and showing it otherwise. ReSetTab refreshes the external-order
 * view through the dispatcher, and Backspace is swallowed while a tab header holds focus.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Views.Pages.SalesConditions;


namespace Veldevel.Views.Pages
{
    public partial class SalesCondition : Page, INotifyPropertyChanged
    {
        private int _userType;
        private int _shopType;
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
        public int ShopType
        {
            get { return _shopType; }
            set
            {
                if (_shopType != value)
                {
                    _shopType = value;
                    OnPropertyChanged("ShopType");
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
        public SalesCondition()
        {
            InitializeComponent();
            this.DataContext = this;
            mainTabControl.PreviewKeyDown += mainTabControl_PreviewKeyDown;
            this.Loaded += new RoutedEventHandler(SalesCondition_Loaded);
        }

        private void SalesCondition_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded, so returning to the page always shows the first tab.
            mainTabControl.SelectedIndex = 0;

            ShopType = PosMain.Instance().system.Shoptype;
            if (ShopType == 2)
            {
                rbExternalOrderSummary.Visibility = Visibility.Collapsed;
            }
            else
            {
                rbExternalOrderSummary.Visibility = Visibility.Visible;
            }

        }

        private void mainTabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CheckTextFocused() && e.Key == Key.Back) e.Handled = true;
        }
        private void CloseCommand()
        {
            NavigationService.GoBack();
        }

        public void ReSetTab()
        {
            try
            {
                // Invoke marshals the refresh to the UI thread, so ReSetTab can be called from a
                // worker thread; it blocks until the refresh finishes.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    ucExternalOrderSummary.SetRefresh();
                }));
            }
            catch (Exception e)
            {
                // Failures, including those thrown by the refresh itself, are logged and not
                // rethrown.
                MakeLog.consoleLog(e);
            }
        }

        public bool CheckTextFocused()
        {           
            // True when one of the five tab items holds keyboard focus; the key handler uses this
            // to cancel Backspace.
            if (rbSalesTotalSummary.IsFocused || rbSalesMonthSummary.IsFocused || rbSalesCatagoryAnalysis.IsFocused || rbSalesProductAnalysis.IsFocused || rbExternalOrderSummary.IsFocused ) return true;
            return false;
        }

    }
}
