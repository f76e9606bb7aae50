using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// 주문 유저컨트롤 > 상품 옵션 미니 유저컨트롤
    /// </summary>
    public partial class UCOrder_ProductOption : UserControl, INotifyPropertyChanged
    {
        private OrderPage _orderPage;
        public UCOrder_ProductOption()
        {
            InitializeComponent();
            Loaded += UCOrder_ProductOption_Loaded;
        }

        /// <summary>
        /// DataContext is read once the control is loaded. If it is not an OrderPage, _orderPage
        /// stays null and scroll updates are skipped.
        /// </summary>
        private void UCOrder_ProductOption_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _orderPage = DataContext as OrderPage;   
        }

        #region INotifyPropertyChanged

        //! INotifyPropertyChanged 구현부
        public event PropertyChangedEventHandler PropertyChanged;

        //! 속성 값 변경 알림 Helper Method
        private void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion 

        /// <summary>
        /// 옵션상품 ListBox의 ScrollChanged 시 위/아래 버튼 Visibility 적용함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Option_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged can arrive during layout, before Loaded has set _orderPage.
            if (_orderPage == null) return;
            
            //ListBox가 ScrollView의 행동(이벤트 핸들러)에 관여하지는 않지만, ScrollView의 정보를 확인하는 것은 가능하다.
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            //스크롤 이동 가능 튜가 있는 상태에서,
            if (scrollViewer.ScrollableHeight > 0)
            {
                //지난 스크롤 특정 지역 상단이 되었다면,
                if (scrollViewer.VerticalOffset > 0)
                {
                    // Example: viewport 5, extent 12, offset 7 gives 5 + 7 = 12, which is not
                    // below 12, so only the up button shows.
                    _orderPage.CanOptionSelectScrollUp = true;

                    //또한, 스크롤상의 아래가 모자르므로 해서, 스크롤될 수 있는 아이템이 남았다면
                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        _orderPage.CanOptionSelectScrollDown =  true;
                    }
                    else
                    {
                        _orderPage.CanOptionSelectScrollDown = false;
                    }
                }
                else
                {
                    _orderPage.CanOptionSelectScrollUp = false;
                    _orderPage.CanOptionSelectScrollDown = true;
                }
            }
            else
            {
                _orderPage.CanOptionSelectScrollDown = false;
                _orderPage.CanOptionSelectScrollUp = false;
            }
        }

        private void OptionList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer lives inside the ListBox template, so it is found by walking the
            // visual tree. Before the template is applied none is found and the click does
            // nothing.
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbOtion, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Moves one offset unit per click. The scroll viewer clamps offsets past either
                // end.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void OptionList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbOtion, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }
    }
}
