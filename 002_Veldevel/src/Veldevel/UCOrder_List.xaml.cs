/*
 * Links an order list to the surrounding OrderPage and keeps that page's button states in step
 * with the list. When the control loads, it takes the OrderPage from its DataContext. Selecting an
 * item then switches the page's editing buttons on or off and starts a price change for that item.
 * Scrolling updates the page's scroll-up and scroll-down flags. Until Loaded has run, the page
 * reference is null, so both handlers leave the page untouched.
 */
using log4net;
using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOrder_List.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_List : UserControl
    {
        /// <summary>
        /// Stays null until Loaded runs, and also if the DataContext is not an OrderPage.
        /// </summary>
        private OrderPage _orderPage = null;
        public UCOrder_List()
        {
            InitializeComponent();

            this.Loaded += UCOrder_List_Loaded;
        }

        private void UCOrder_List_Loaded(object sender, RoutedEventArgs e)
        {
            _orderPage = this.DataContext as OrderPage;
        }

        /// <summary>
        /// 리스트박스 아이템 선택시 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_Selected(object sender, RoutedEventArgs e)
        {
            // The selected model is taken from the ListBoxItem that raised the event. When the
            // item holds anything other than an OrderMenuModel, the result is null and the block
            // below is skipped.
            OrderMenuModel _orderMenuModel = (e.Source as ListBoxItem).Content as OrderMenuModel;

            if (_orderMenuModel != null && _orderPage != null)
            {
                // An Option product turns off discount, quantity, minus, plus and cost editing.
                // Any other product type turns all five back on.
                bool isComplexProdcutOption = _orderMenuModel.ProductType == SalesRemark.Option;
                _orderPage.CanDiscount = !isComplexProdcutOption;
                _orderPage.CanQuantity = !isComplexProdcutOption;
                _orderPage.CanMinus = !isComplexProdcutOption;
                _orderPage.CanPlus = !isComplexProdcutOption;
                _orderPage.CanCost = !isComplexProdcutOption;
                _orderPage.tbInput.Focus();

                // The price change runs for every selected item, whether or not it is an Option
                // product.
                _orderPage.ComplexPriceChange(_orderMenuModel);
            }
        }

        private void ListBox_Unselected(object sender, RoutedEventArgs e)
        {
        }


        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_orderPage == null)
                return;

            // OriginalSource is the list's inner ScrollViewer, whose offsets decide which buttons
            // are enabled.
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            // 스크롤이 가능하다면
            if (scrollViewer.ScrollableHeight > 0)
            {
                // 스크롤 가능 Offset이 0보다 크면 상단으로 가능 버튼만 Enable
                if (scrollViewer.VerticalOffset > 0)
                {
                    _orderPage.CanScrollUp = true;

                    // With a viewport of 300, an offset of 100 and an extent of 500, the sum is
                    // 400, which is below 500, so down stays enabled. At offset 200 the sum
                    // reaches 500, so down is disabled.
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        _orderPage.CanScrollDown = true;
                    } else
                    {
                        _orderPage.CanScrollDown = false;
                    }
                } else
                {
                    // At the top of the list, only scrolling down is possible.
                    _orderPage.CanScrollUp = false;
                    _orderPage.CanScrollDown = true;
                }
            } else
            {
                // The content fits in the viewport, so neither direction can scroll.
                _orderPage.CanScrollDown = false;
                _orderPage.CanScrollUp = false;
            }

        }

    }
}
