/*
 * Lists external orders for a chosen sale date in a WPF control that binds to itself. Tabs filter
 * the orders by type and radio buttons filter them by status, and the visible list holds eight
 * orders per page. Loading the control, searching, changing tabs and changing the status filter
 * all end in GetExternOrderList. That method queries the database, recounts every status, rebuilds
 * ExternOrderList and then refreshes the visible page and the page buttons. The shared state is
 * NowType, NowStatus and the zero-based _currentPage, which CurrentPage shows one-based.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Extension;
using Sentry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCExternalOrderSummary.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCExternalOrderSummary : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public UCExternalOrderSummary()
        {
            InitializeComponent();

            // The XAML bindings resolve against the control's own properties, so the collections
            // below must exist before the first layout reads them.
            this.DataContext = this;

            ExternOrderList = new ObservableCollection<Veldevel.Database.Model.ExternOrder>();
            PagedExternOrderList = new ObservableCollection<Veldevel.Database.Model.ExternOrder>();

            PageButtons = new ObservableCollection<int>();
            tiAll.IsSelected = true;

            this.Loaded += UCExternalOrderSummary_Loaded;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        private ObservableCollection<Veldevel.Database.Model.ExternOrder> _externorderList;
        public ObservableCollection<Veldevel.Database.Model.ExternOrder> ExternOrderList
        {
            get { return _externorderList; }
            set { _externorderList = value; OnPropertyChanged(nameof(ExternOrderList)); }
        }
        /// <summary>
        /// A value of -1 means every order type. The tab handler uses 1 and 0 for the other two
        /// tabs.
        /// </summary>
        public int _nowtype = -1;
        public int NowType
        {
            get { return _nowtype; }
            set { _nowtype = value; OnPropertyChanged(nameof(NowType)); }
        }

        /// <summary>
        /// A value of -2 means no status filter. Any other value must match an order's Status in
        /// GetExternOrderList.
        /// </summary>
        public int _nowStatus = -2;
        public int NowStatus
        {
            get { return _nowStatus; }
            set { _nowStatus = value; OnPropertyChanged(nameof(NowStatus)); }
        }

        public int _allCount = 0;

        public int AllCount
        {
            get { return _allCount; }
            // The setter also raises the change for AllCountText, because that label is derived
            // from this count and would otherwise stay stale. The other four count setters below
            // follow the same pattern.
            set
            {
                _allCount = value;
                OnPropertyChanged(nameof(AllCount));
                OnPropertyChanged(nameof(AllCountText));
            }
        }

        public string AllCountText
        {
            // Builds the two-line tab label: a text, a line break, then the count in parentheses.
            get { return "전체\r\n(" + AllCount.ToString() + ")"; }
        }

        public int _orderGetCount = 0;

        public int OrderGetCount
        {
            get { return _orderGetCount; }
            set {
                _orderGetCount = value;
                OnPropertyChanged(nameof(OrderGetCount));
                OnPropertyChanged(nameof(OrderGetCountText));
            }
        }

        public string OrderGetCountText
        {
            get { return "주문접수\r\n(" + OrderGetCount.ToString()  + ")" ; }
        }

        public int _deliveryingCount = 0;

        public int DeliveryingCount
        {
            get { return _deliveryingCount; }
            set
            {
                _deliveryingCount = value;
                OnPropertyChanged(nameof(DeliveryingCount));
                OnPropertyChanged(nameof(DeliveryingCountText));
            }
        }

        public string DeliveryingCountText
        {
            get { return "배달진행\r\n(" + DeliveryingCount.ToString() + ")"; }
        }

        public int _deliveryEndCount = 0;

        public int DeliveryEndCount
        {
            get { return _deliveryEndCount; }
            set
            {
                _deliveryEndCount = value;
                OnPropertyChanged(nameof(DeliveryEndCount));
                OnPropertyChanged(nameof(DeliveryEndCountText));
            }
        }

        public string DeliveryEndCountText
        {
            get { return "완료\r\n(" + DeliveryEndCount.ToString() + ")"; }
        }

        public int _orderCancelCount = 0;

        public int OrderCancelCount
        {
            get { return _orderCancelCount; }
            set
            {
                _orderCancelCount = value;
                OnPropertyChanged(nameof(OrderCancelCount));
                OnPropertyChanged(nameof(OrderCancelCountText));
            }
        }

        public string OrderCancelCountText
        {
            get { return "취소\r\n(" + OrderCancelCount.ToString() + ")"; }
        }

        /// <summary>
        /// This is the page size used by both TotalPageCount and UpdatePagedExternOrderList.
        /// </summary>
        private const int ItemsPerPage = 8;

        private int _currentPage = 0;

        private ObservableCollection<Veldevel.Database.Model.ExternOrder> _pagedExternOrderList;
        public ObservableCollection<Veldevel.Database.Model.ExternOrder> PagedExternOrderList
        {
            get { return _pagedExternOrderList; }
            set { _pagedExternOrderList = value; OnPropertyChanged(nameof(PagedExternOrderList)); }
        }

        /// <summary>
        /// The value is the order count divided by the page size, rounded up. For example, 20
        /// orders give ceil(2.5) = 3 pages, and an empty list gives 0.
        /// </summary>
        public int TotalPageCount => (int)Math.Ceiling(ExternOrderList.Count / (double)ItemsPerPage);

        public int CurrentPage
        {
            // The backing field is zero-based while the property is one-based. Because of this,
            // the radio handlers reset _currentPage to 0 to mean page 1.
            get => _currentPage + 1;
            set
            {
                _currentPage = value - 1;
                OnPropertyChanged(nameof(CurrentPage));
                // Setting the page immediately re-slices the visible list. The page buttons are
                // not rebuilt here, so callers that can move into a new block of ten call
                // UpdatePageButtons themselves.
                UpdatePagedExternOrderList();
            }
        }

        private void UpdatePagedExternOrderList()
        {
            PagedExternOrderList.Clear();
            // Example: on page 3 with 20 orders, start is 16 and end is 24, which is clamped to
            // 20, so four orders show. A page past the end gives start >= end, and the list stays
            // empty.
            var start = (CurrentPage - 1) * ItemsPerPage;
            var end = start + ItemsPerPage;
            if (end > ExternOrderList.Count)
                end = ExternOrderList.Count;

            for (var i = start; i < end; i++)
            {
                PagedExternOrderList.Add(ExternOrderList[i]);
            }

            this.UpdateLayout();
        }

        private ObservableCollection<int> _pageButtons;
        public ObservableCollection<int> PageButtons
        {
            get { return _pageButtons; }
            set { _pageButtons = value; OnPropertyChanged(nameof(PageButtons)); }
        }

        private void GoToSpecificPage(object sender, RoutedEventArgs e)
        {
            // The page number comes from the clicked button's Content, which UpdatePageButtons
            // sets to its int page number.
            if (int.TryParse(((RadioButton)sender).Content?.ToString(), out var page))
            {
                this.CurrentPage = page;
            }
        }

        private void GoToNextPage(object sender, RoutedEventArgs e)
        {
            // The check stops the user moving past the last page. The button highlight is still
            // re-applied either way, so a click on the last page keeps the current button checked.
            if (CurrentPage < TotalPageCount)
            {
                CurrentPage++;
                UpdatePageButtons();
            }
            fnSelectPageButton();
        }

        private void GoToPrePage(object sender, RoutedEventArgs e)
        {
            if (CurrentPage > 1)
            {
                CurrentPage--;
                UpdatePageButtons();
            }
            fnSelectPageButton();
        }

        private void UpdatePageButtons()
        {
            PageButtons.Clear();

            // The pager is hidden when all orders fit on one page, including when there are no
            // orders.
            if (TotalPageCount > 1)
            {
                gridPage.Visibility = Visibility.Visible;
            }
            else
            {
                gridPage.Visibility = Visibility.Hidden;
            }

            var buttonsToShow = 10;
            // Buttons appear in blocks of ten that contain the current page. For example, page 13
            // gives startPage ((12)/10)*10+1 = 11 and endPage = min(total, 20). With 15 pages,
            // that shows buttons 11 to 15.
            var startPage = ((CurrentPage - 1) / buttonsToShow) * buttonsToShow + 1;
            var endPage = Math.Min(TotalPageCount, startPage + buttonsToShow - 1);

            for (var i = startPage; i <= endPage; i++)
            {
                PageButtons.Add(i);
            }

            // The radio buttons are recreated on every call. The click handler is attached to each
            // new button, and the old buttons are dropped with the panel's children.
            splnPage.Children.Clear();

            foreach (var button in PageButtons)
            {
                var radioButton = new RadioButton
                {
                    Content = button,
                    Width = 36,
                    Height = 36,

                    Style = this.FindResource("SelectionRadioStyle") as Style,

                    GroupName = "page",
                    Margin = new Thickness(2, 0, 2, 0)

                };
                radioButton.Click += GoToSpecificPage;
                splnPage.Children.Add(radioButton);


                if (button == CurrentPage)
                {
                    radioButton.Focus();
                }
            }
            fnSelectPageButton();

            this.UpdateLayout();
            OnPropertyChanged(nameof(PageButtons));
        }

        public void fnSelectPageButton()
        {
            // Finds the button whose text equals CurrentPage and checks it. The other buttons in
            // the "page" group clear themselves.
            foreach (RadioButton rb in this.splnPage.Children)
            {
                if (rb != null)
                {
                    if (rb.Content.ToString() == CurrentPage.ToString())
                    {
                        rb.IsChecked = true;
                    }
                }
            }
        }

        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Searches depth-first and returns the first descendant of type T. Returns null when
            // no descendant matches.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    var childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        private void UCExternalOrderSummary_Loaded(object sender, RoutedEventArgs e)
        {
            // Does nothing until App.isLoaded is true. Otherwise the date is set and the list is
            // loaded on each Loaded event.
            if (App.isLoaded)
            {
                if (PosMain.Instance().Saledate != null && PosMain.Instance().Saledate != "")
                {
                    // The stored sale date must be exactly eight digits in yyyyMMdd form. Any
                    // other non-empty text makes ParseExact throw a FormatException.
                    ldpw_saledate.Dp_Date.SelectedDate = DateTime.ParseExact(PosMain.Instance().Saledate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // A null or empty stored sale date falls back to the current date.
                    ldpw_saledate.Dp_Date.SelectedDate = DateTime.Now;
                }
                SetRefresh();
            }
        }

        public void SetRefresh()
        {
            // Resets the page, the type and status filters and the tab and radio selection before
            // reloading. The search button reuses this method, so a search always starts from the
            // unfiltered first page.
            _currentPage = 0;
            NowType = -1;
            NowStatus = -2;
            tiAll.IsSelected = true;
            rbAll.IsChecked = true;

            GetExternOrderList();
        }

        public void GetExternOrderList()
        {
            // The picker's hyphenated date text is turned into digits only to match the query's
            // date format.
            var tmpSaledate = ldpw_saledate.InputText.Replace("-", "");

            List<Veldevel.Database.Model.ExternOrder> tempExOrders = null;

            // The type filter is passed to the query, but the status argument is fixed at -2.
            // Status filtering happens below, so the counts always cover every status of the
            // selected type.
            tempExOrders = SQLite.Instance().DaoExternOrder.GetAllExOrderInfoBySaledate(tmpSaledate, NowType,-2);

            if(ExternOrderList == null)
            {
                ExternOrderList = new ObservableCollection<Database.Model.ExternOrder>();
            }
            if (ExternOrderList.Count > 0)
            {
                ExternOrderList.Clear();
            }

            if (PagedExternOrderList.Count > 0)
            {
                PagedExternOrderList.Clear();
            }

            // These locals shadow the count properties. The final values are written through this.
            // so each property raises its change notification only once.
            int AllCount = 0;
            int OrderGetCount = 0;
            int DeliveryingCount = 0;
            int DeliveryEndCount = 0;
            int OrderCancelCount = 0;
            if (tempExOrders != null)
            { 
                if(tempExOrders.Count > 0)
                {
                    foreach (var exOrder in tempExOrders)
                    {
                        AllCount++;
                        // Statuses 0 and 1 are both counted as order received. Statuses outside
                        // -1, 0, 1, 2 and 5 add only to the total.
                        switch (exOrder.Status)
                        { 
                            case -1:
                                OrderCancelCount++;
                                break;
                            case 0:
                            case 1:
                                OrderGetCount++;
                                break;
                            case 2:
                                DeliveryingCount++;
                                break;
                            case 5:
                                DeliveryEndCount++;
                                break;
                        }

                        if (NowStatus == -2)
                        {
                            ExternOrderList.Add(exOrder);
                        }else if(NowStatus != -2 && exOrder.Status == NowStatus)
                        {
                            ExternOrderList.Add(exOrder);
                        }else if(NowStatus == 0 && exOrder.Status == 1)
                        {
                            ExternOrderList.Add(exOrder);
                        }

                    }
                }

                // When the query returns null, the five counts keep their previous values while
                // the list is still emptied.
                this.AllCount = AllCount;
                this.OrderGetCount = OrderGetCount;
                this.DeliveryingCount = DeliveryingCount;
                this.DeliveryEndCount = DeliveryEndCount;
                this.OrderCancelCount = OrderCancelCount;
            }

            // The refresh must come after the list is rebuilt. It slices the new list at the
            // current page and then redraws the pager.
            UpdatePagedExternOrderList();
            UpdatePageButtons();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

        }

        public void RadioButton1_Click(object sender, RoutedEventArgs e)
        {
            // The backing field is set directly instead of CurrentPage, so the old list is not
            // re-sliced before GetExternOrderList reloads it.
            _currentPage = 0;
            NowStatus = -2;
            GetExternOrderList();
        }
        public void RadioButton2_Click(object sender, RoutedEventArgs e)
        {
            _currentPage = 0;
            // Status 0 here also lists status 1 orders, matching the order-received count.
            NowStatus = 0;
            GetExternOrderList();
        }
        public void RadioButton3_Click(object sender, RoutedEventArgs e)
        {
            _currentPage = 0;
            NowStatus = 2;
            GetExternOrderList();
        }
        public void RadioButton4_Click(object sender, RoutedEventArgs e)
        {
            _currentPage = 0;
            NowStatus = 5;
            GetExternOrderList();
        }
        public void RadioButton5_Click(object sender, RoutedEventArgs e)
        {
            _currentPage = 0;
            NowStatus = -1;
            GetExternOrderList();
        }

        private void PagedExternOrderList_Selected(object sender, RoutedEventArgs e)
        {
            _ = (e.Source as ListBoxItem).Content as Veldevel.Database.Model.ExternOrder;
        }

        private void PagedExternOrderList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each tab sets its own type code, clears the status filter and returns to page 1. Setting
        /// CurrentPage first re-slices the old list, and GetExternOrderList then replaces it.
        /// </summary>
        private void tcTopPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tiAll.IsSelected)
            {
                NowType = -1;
                NowStatus = -2;
                rbAll.IsChecked = true;
                CurrentPage = 1;
                GetExternOrderList();

            }
            else if (tidelivery.IsSelected)
            {
                NowType = 1;
                NowStatus = -2;
                rbAll.IsChecked = true;
                CurrentPage = 1;
                GetExternOrderList();
            }
            else if (tipickup.IsSelected)
            {
                NowType = 0;
                NowStatus = -2;
                rbAll.IsChecked = true;
                CurrentPage = 1;
                GetExternOrderList();
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            SetRefresh();
        }
    }
}
