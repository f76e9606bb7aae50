/*
 * Hosts the close-sales pages inside CloseSalesFrame and exposes the page currently shown through
 * CurrentCloseSalesPage. The control's data context is a CloseSaleViewModel that holds the page
 * list, and that view model gets a back reference to this control through Tag. The public methods
 * here move the frame forward to the second page, or back one or two history entries after
 * resetting CurrentCloseSalesPage to the first page.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.ViewModel.SalesConditions;
using Veldevel.Views.Popups;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsInput;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCCloseSalesViewTab.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCCloseSalesViewTab : UserControl, INotifyPropertyChanged
    {
        UserControl _currentCloseSalesPage;
        ICommand _closeCmd;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Created with the control, so each instance owns its own view model; the indexers below
        /// need CloseSaleUCList to hold at least two pages.
        /// </summary>
        CloseSaleViewModel viewModel = new CloseSaleViewModel();

        public UserControl CurrentCloseSalesPage
        {
            get { return _currentCloseSalesPage; }
            set
            {
                _currentCloseSalesPage = value;
                OnPropertyChanged("CurrentCloseSalesPage");
            }
        }

        public ICommand CommandClose
        {
            get
            {
                // Built on first access and reused after that.
                if (_closeCmd == null)
                    _closeCmd = new RelayCommand2(this.CloseCommand);
                return _closeCmd;
            }
        }

        public UCCloseSalesViewTab()
        {
            InitializeComponent();

            // Bindings resolve against the view model, not against this control's own properties.
            this.DataContext = viewModel;
            viewModel.Tag = this;
        }

        private void UCCloseSalesViewTab_Loaded(object sender, RoutedEventArgs e)
        {
            // The first page in the list is the starting page each time the control loads.
            CurrentCloseSalesPage = viewModel.CloseSaleUCList[0];
        }

        public void ShowDefaultPage()
        {
            viewModel.MakeNewPainting();
        }

        public void CloseCommand()
        {
            CurrentCloseSalesPage = viewModel.CloseSaleUCList[0];
            CloseSalesFrame.NavigationService.GoBack();
        }

        public void GotoMainCommand()
        {
            CurrentCloseSalesPage = viewModel.CloseSaleUCList[0];
            CloseSalesFrame.NavigationService.GoBack();
            // Two back steps need at least two entries in the frame's back stack, because
            // NavigationService.GoBack throws InvalidOperationException when none is left.
            CloseSalesFrame.NavigationService.GoBack();
        }

        public void CallNextCommand()
        {
            CloseSalesFrame.NavigationService.Navigate(viewModel.CloseSaleUCList[1]);
        }

        public void SetCloseSalesViewIndex()
        {
            viewModel.CurrentViewIndex = 0;
        }
    }
}
