/*
 * Shows the order's sales list for a split payment and lets the user go back. The control is its
 * own DataContext, so the XAML binds to its SalesList and CommandBack. Only the constructor that
 * takes an OrderPage stores the page and hooks Loaded. Loaded then points SalesList at the page's
 * own collection, and the back command forwards to the page. With the parameterless constructor,
 * the list stays null and going back does nothing.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Dutch.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Dutch : UserControl, INotifyPropertyChanged
    {
        // 뒤로가기
        private ICommand _closeCmd;

        // 전체 주문 리스트
        private ObservableCollection<OrderMenuModel> _salesList;

        /// <summary>
        /// Raised when SalesList is replaced, so bindings pick up the new collection.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The command is created on first access and the same instance is returned after that.
        /// </summary>
        public ICommand CommandBack
        {
            get
            {
                if (_closeCmd == null)
                    _closeCmd = new RelayCommand2(BackCommand);

                return _closeCmd;
            }
        }

        public ObservableCollection<OrderMenuModel> SalesList
        {
            get { return _salesList; }
            // Replacing the collection raises a notification. Changes inside the collection are
            // reported by the ObservableCollection itself.
            set
            {
                _salesList = value;
                OnPropertyChanged("SalesList");
            }
        }

        /// <summary>
        /// Set only by the constructor that takes an OrderPage.
        /// </summary>
        private OrderPage _orderPage { get; set; }

        public UCPay_Dutch()
        {
            InitializeComponent();

            // Pointing DataContext at this control overrides any inherited context, so bindings
            // resolve against this class.
            this.DataContext = this;
        }

        public UCPay_Dutch(OrderPage orderPage)
        {
            InitializeComponent();

            this.DataContext = this;
            this._orderPage = orderPage;
            // Loading is deferred to Loaded so SalesList is read from the page when the control
            // appears, not at construction.
            this.Loaded += UCPay_Dutch_Loaded;
        }

        private void UCPay_Dutch_Loaded(object sender, RoutedEventArgs e)
        {
            // 정보 로드
            if (_orderPage != null)
                SalesList = _orderPage.SalesList;
        }

        /// <summary>
        /// 뒤로가기 버튼
        /// </summary>
        private void BackCommand()
        {
            // Without a page, pressing back does nothing.
            if (_orderPage != null)
                _orderPage.BackCommand();
        }

        private void lbOrders_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void lbOrders_Selected(object sender, RoutedEventArgs e)
        {
            OrderMenuModel _orderDutchMenuModel = (e.Source as ListBoxItem).Content as OrderMenuModel;

        }

        private void lbOrders_Unselected(object sender, RoutedEventArgs e)
        {

        }

        private void lbPayed_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void lbPayed_Selected(object sender, RoutedEventArgs e)
        {
            OrderMenuModel _orderDutchMenuModel = (e.Source as ListBoxItem).Content as OrderMenuModel;
        }

        private void lbPayed_Unselected(object sender, RoutedEventArgs e)
        {

        }

        private void lbPayConfirm_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void lbPayConfirm_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void lbPayConfirm_Unselected(object sender, RoutedEventArgs e)
        {

        }
    }
}
