/*
 * Shows a kept order's menu items in a list and, on load, hands them to the shared order page so
 * the sale can go on from them. A caller sets OrderCode and then calls MakeKeepOrderItemList,
 * which fills KeepOrderItemList from App.OrderPage. The control is its own DataContext, so its
 * properties feed the XAML bindings directly. Scroll flags are recomputed on each scroll change of
 * the list and drive the up and down buttons, which nudge the list's inner ScrollViewer. The host
 * listens to SaveClicked and CancelClicked to close the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCOrder_KeepOrderDetailPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_KeepOrderDetailPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only by the load button, after the kept items have been pushed into
        /// App.OrderPage, and never raised while KeepOrderItemList is null.
        /// </summary>
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public string OrderCode { get; set; }

        //키핑 된 값
        private ObservableCollection<OrderMenuModel> _keepOrderItemList;
        /// <summary>
        /// The setter raises change notification, so replacing the whole list rebinds the ListBox;
        /// adds and removes inside the collection notify on their own through ObservableCollection.
        /// </summary>
        public ObservableCollection<OrderMenuModel> KeepOrderItemList
        {
            get { return _keepOrderItemList; }
            set {
                _keepOrderItemList = value;
                OnPropertyChanged("KeepOrderItemList");
            }
        }

        //키핑된 주문의 ListBox 스크롤 상태
        private Boolean _orderlistCanScrollDown;
        public Boolean OrderListCanScrollDown
        {
            get { return _orderlistCanScrollDown; }
            set { _orderlistCanScrollDown = value; OnPropertyChanged("OrderListCanScrollDown"); }
        }

        private Boolean _orderlistCanScrollUp;
        public Boolean OrderListCanScrollUp
        {
            get { return _orderlistCanScrollUp; }
            set { _orderlistCanScrollUp = value; OnPropertyChanged("OrderListCanScrollUp"); }
        }
        //주문리스트 스크롤
        private void KeepOrderItemList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer src = e.OriginalSource as ScrollViewer;
            // ScrollableHeight is extent minus viewport, so zero means everything fits and both
            // buttons turn off. Example: extent 500, viewport 200 and offset 300 give 200 + 300 =
            // 500, which is not less than 500, so up stays on and down turns off; offset 0 gives
            // up off and down on.
            if (src.ScrollableHeight > 0)
            {
                if (src.VerticalOffset > 0)
                {
                    OrderListCanScrollUp = true;
                    if (src.ViewportHeight + src.VerticalOffset < src.ExtentHeight)
                    {
                        OrderListCanScrollDown = true;
                    }
                    else
                    {
                        OrderListCanScrollDown = false;
                    }
                }
                else
                {
                    OrderListCanScrollUp = false;
                    OrderListCanScrollDown = true;
                }
            }
            else
            {
                OrderListCanScrollDown = false;
                OrderListCanScrollUp = false;
            }
        }
        private void KeepOrderItemList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void KeepOrderItemList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void KeepOrderItemList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // Finds the ScrollViewer inside lbKeepOrder's visual tree and moves it one unit, which
            // is one item under item-based scrolling or one pixel otherwise; if no ScrollViewer is
            // found, nothing scrolls.
            ScrollViewer t = Common.ViewHelper.GetDescendantByType(lbKeepOrder, typeof(ScrollViewer)) as ScrollViewer;
            if (t != null)
            {
                t.ScrollToVerticalOffset(t.VerticalOffset - 1);
            }
        }

        private void KeepOrderItemList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer t = Common.ViewHelper.GetDescendantByType(lbKeepOrder, typeof(ScrollViewer)) as ScrollViewer;
            if (t != null)
            {
                t.ScrollToVerticalOffset(t.VerticalOffset + 1);
            }
        }

        public UCOrder_KeepOrderDetailPopup()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += UCOrder_KeepOrderDetailPopup_Loaded;
        }

        private void UCOrder_KeepOrderDetailPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {//loadbutton 추가 버튼 생성
            // A null list leaves the order page untouched and raises no event, so the popup stays
            // open.
            if (KeepOrderItemList != null)
            {
                // The list is assigned first and SaleListDataChange is called only afterwards, so
                // that call works on the kept items.
                App.OrderPage.SalesList = KeepOrderItemList;
                App.OrderPage.SaleListDataChange();
                //중복주문 선택 시, 주문내역을 출력할 때, 선택했던 테이블 정보 유지
                App.OrderPage.SelectTableInfo.SalesList = App.OrderPage.SalesList;
                // The chained assignment sets the _old value and the current flag to true
                // together, so a later read of either one gives true, for the vertical and the
                // horizontal buttons alike.
                App.OrderPage.IsVertButtonsEnable
                    = App.OrderPage._oldIsVertButtonsEnable
                    = true;
                App.OrderPage.IsHorzButtonsEnable
                    = App.OrderPage._oldIsHorzButtonsEnable
                    = true;
                SaveClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        public void MakeKeepOrderItemList()
        {
            // OrderCode must be set beforehand; the result goes through the setter, so the
            // bindings refresh.
            KeepOrderItemList = App.OrderPage.ChangeToSaleList(OrderCode);
        }
    }
}
