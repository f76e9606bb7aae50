/*
 * Popup for reordering a product list, using drag and drop or up/down buttons, and saving each
 * product's new position. The constructor copies the given products into ProductSortList and makes
 * the control its own DataContext, so the XAML binds to ProductSortList and to the two scroll
 * flags. Drag state is kept in isDrag and indexDrag: a left press sets isDrag, a mouse move
 * records the dragged item's index and starts the drag, and the drop moves the item and resets
 * both. Reordering only changes the in-memory list. The save button writes 1-based ProductSort
 * values to the database and raises SaveClicked.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ViewModel;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// 상품 순서 편집 팝업 UserControl
    /// 카테고리별 상품의 표시 순서를 변경할 수 있는 UI 제공
    /// 드래그앤드롭과 상하 버튼을 통한 순서 변경 지원
    /// </summary>
    public partial class UCProductSortEditPopup : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 저장 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler SaveClicked;

        /// <summary>
        /// 취소 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler CancelClicked;

        /// <summary>
        /// 속성 변경 알림 이벤트
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 속성 변경을 UI에 알림
        /// </summary>
        /// <param name="propertyName">변경된 속성 이름</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Raised with the literal property names used by the setters below, so a renamed
            // property must also have its string changed.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region 속성 필드

        /// <summary>
        /// 상품 순서 편집 대상 목록
        /// </summary>
        private ObservableCollection<ProductModel> _productSortList;

        /// <summary>
        /// 상품 목록을 위로 스크롤가능 여부 (바인딩)
        /// </summary>
        private bool _canProductScrollUp;

        /// <summary>
        /// 상품 목록을 아래로 스크롤가능 여부 (바인딩)
        /// </summary>
        private bool _canProductScrollDown;

        /// <summary>
        /// 드래그 진행 여부
        /// </summary>
        private bool isDrag;

        #endregion

        #region 속성


        /// <summary>
        /// 상품 순서 편집 대상 목록
        /// </summary>
        public ObservableCollection<ProductModel> ProductSortList
        {
            get => _productSortList;
            set
            {
                // The setter notifies on every assignment, even when the same collection is
                // assigned again.
                _productSortList = value;
                OnPropertyChanged("ProductSortList");
            }
        }

        /// <summary>
        /// 상품 목록을 위로 스크롤가능 여부 (바인딩)
        /// </summary>
        public bool CanProductScrollUp
        {
            get => _canProductScrollUp;
            set
            {
                // Notification is sent only when the value actually changes. CanProductScrollDown
                // below notifies on every set.
                if (_canProductScrollUp != value)
                {
                    _canProductScrollUp = value;
                    OnPropertyChanged("CanProductScrollUp");
                }
            }
        }

        /// <summary>
        /// 상품 목록을 아래로 스크롤가능 여부 (바인딩)
        /// </summary>
        public bool CanProductScrollDown
        {
            get => _canProductScrollDown;
            set
            {
                _canProductScrollDown = value;
                OnPropertyChanged("CanProductScrollDown");
            }
        }

        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public UCProductSortEditPopup(ObservableCollection<ProductModel> list)
        {
            InitializeComponent();
            DataContext = this;
            // Copying into a new ObservableCollection means reordering does not change the
            // caller's collection order. The ProductModel objects are shared, though, so
            // ProductSort values written on save are visible to the caller.
            this.ProductSortList = new ObservableCollection<ProductModel>(list);
        }

        #region 버튼 이벤트


        /// <summary>
        /// 저장 버튼 클릭 이벤트
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Positions are 1-based and follow the current list order. For example, if A has sort
            // 2 and B has sort 1, the list [A, B] gives A=1 and B=2, and both are written.
            int sortIndex = 1;
            foreach (ProductModel productButton in ProductSortList)
            {
                // Only products whose position changed are written, so an unchanged order causes
                // no database updates.
                if (productButton.ProductSort != sortIndex)
                {
                    productButton.ProductSort = sortIndex;
                    SQLite.Instance().DaoProduct.UdateProductInfo(productButton);
                }

                sortIndex++;
            }

            // Raised after all updates have run, so listeners see the saved order.
            SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 취소 버튼 클릭 이벤트
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Product Sort 목록 스크롤 업 버튼 클릭시
        /// </summary>
        private void ProductList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ListBox's internal ScrollViewer is looked up on each click. Nothing happens if
            // the template has none.
            var ScrollViewerAny = ViewHelper.GetDescendantByType(lbProduct, typeof(ScrollViewer)) as ScrollViewer;
            if (ScrollViewerAny != null)
            {
                // Moves one offset unit. What a unit means (item or pixel) depends on the
                // ScrollViewer's content scrolling mode.
                ScrollViewerAny.ScrollToVerticalOffset(ScrollViewerAny.VerticalOffset - 1);
            }
        }

        /// <summary>
        /// Product Sort 목록 스크롤 다운 버튼 클릭시
        /// </summary>
        private void ProductList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var ScrollViewerAny = ViewHelper.GetDescendantByType(lbProduct, typeof(ScrollViewer)) as ScrollViewer;
            if (ScrollViewerAny != null)
            {
                ScrollViewerAny.ScrollToVerticalOffset(ScrollViewerAny.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Product Button List의 스크롤시 이벤트
        ///  - 스크롤의 상하로 더 갈 데가 있는 지 판단
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var ScrollViewerAny = e.OriginalSource as ScrollViewer;

            // ScrollableHeight is 0 when all items fit, and both arrows are then disabled.
            if (ScrollViewerAny.ScrollableHeight > 0)
            {
                if (ScrollViewerAny.VerticalOffset > 0)    // 위로 스크롤 가능
                {
                    CanProductScrollUp = true;
                    // Example: with ViewportHeight 5, VerticalOffset 3 and ExtentHeight 10, 5+3=8
                    // is less than 10, so scrolling down is still possible. At offset 5, 10 is not
                    // less than 10, so it is not.
                    if (ScrollViewerAny.ViewportHeight + ScrollViewerAny.VerticalOffset < ScrollViewerAny.ExtentHeight)  // 아래로 스크롤 가능
                    {
                        CanProductScrollDown = true;
                    }
                    else
                    {
                        CanProductScrollDown = false;
                    }
                }
                else
                {
                    // At offset 0 with something to scroll, the content must extend below the
                    // viewport, so down is enabled without the extent check.
                    CanProductScrollUp = false;
                    CanProductScrollDown = true;
                }
            }
            else
            {
                CanProductScrollDown = false;
                CanProductScrollUp = false;
            }
        }

        #endregion

        /// <summary>
        /// Product Button List에서 ListBoxItem 선택시
        /// </summary>
        private void ProductList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void ProductList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hit test is done on the ListBox at the pointer position, and the press counts as
            // a drag start only if it lands inside a ListBox.
            if (FindAncestor<ListBox>(lbProduct.InputHitTest(e.GetPosition(lbProduct)) as DependencyObject) != null)
            {
                isDrag = true;
            }
        }

        private void ListBoxItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (isDrag == true)
                {
                    // OriginalSource is usually an element inside the item template, so the walk
                    // goes up to its ListBoxItem. Moves over non-item areas start nothing.
                    var listBoxItem = FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);
                    if (listBoxItem == null)
                        return;

                    // The source index is stored before DoDragDrop because ListBoxItem_Drop needs
                    // it to remove the item from its old position.
                    indexDrag = lbProduct.Items.IndexOf(listBoxItem.DataContext as ProductModel);

                    DataObject tempData = new DataObject("TempData", listBoxItem.DataContext as ProductModel);
                    // DoDragDrop runs until the drop or cancel finishes, and it carries the
                    // ProductModel under the "TempData" key that ListBoxItem_Drop checks.
                    DragDrop.DoDragDrop(listBoxItem, tempData, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Index of the dragged item between the mouse move and the drop, or -1 when no drag is
        /// pending.
        /// </summary>
        int indexDrag = -1;
        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("TempData"))
            {
                var dropData = e.Data.GetData("TempData") as ProductModel;
                int index = -1;

                var listBoxItem = FindAncestor<ListBoxItem>(lbProduct.InputHitTest(e.GetPosition(lbProduct)) as DependencyObject);
                if (listBoxItem == null)
                {
                    // Dropping where there is no item, such as empty space below the list, moves
                    // the item to the last position.
                    index = lbProduct.Items.Count - 1;
                }
                else
                {
                    index = lbProduct.Items.IndexOf(listBoxItem.DataContext as ProductModel);
                };

                var collections = lbProduct.ItemsSource as ObservableCollection<ProductModel>;
                // Removing first and then inserting at the target index places the item after the
                // target when dragging down and before it when dragging up. In [A,B,C,D,E,F],
                // dragging B(1) onto E(4) gives [A,C,D,E,B,F], and dragging E(4) onto B(1) gives
                // [A,E,B,C,D,F].
                if (collections != null && indexDrag != index)
                {
                    collections.RemoveAt(indexDrag);
                    collections.Insert(index, dropData);
                }

                lbProduct.Items.Refresh();

                indexDrag = -1;
                isDrag = false;
            }
        }

        /// <summary>
        /// Walks up the visual tree starting with obj itself and returns the nearest element of
        /// type T, or null when the root is passed without a match.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            do
            {
                if (obj is T)
                {
                    return (T)obj;
                }

                obj = VisualTreeHelper.GetParent(obj);
            }
            while (obj != null);

            return null;
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            var tag = lbProduct.SelectedItem as ProductModel;
            if (tag == null)
            {
                (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            int indexSelect = this.ProductSortList.IndexOf(tag);
            // The first item cannot move up, so the click does nothing for it.
            if (indexSelect > 0)
            {
                this.ProductSortList.RemoveAt(indexSelect);
                this.ProductSortList.Insert(indexSelect - 1, tag);
                // Removing the item from the collection clears its selection in the ListBox, so it
                // is reselected so that repeated clicks keep moving the same product.
                lbProduct.SelectedItem = tag;
                lbProduct.Items.Refresh();
                // This keeps the moved product visible when it crosses the edge of the viewport.
                lbProduct.ScrollIntoView(tag);
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            var tag = lbProduct.SelectedItem as ProductModel;
            if (tag == null)
            {
                (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            int indexSelect = this.ProductSortList.IndexOf(tag);
            // The last item cannot move down. The remove and insert then shift the product one
            // place later, with the same reselect and scroll steps as UpButton_Click.
            if (indexSelect < this.ProductSortList.Count - 1)
            {
                this.ProductSortList.RemoveAt(indexSelect);
                this.ProductSortList.Insert(indexSelect + 1, tag);
                lbProduct.SelectedItem = tag;
                lbProduct.Items.Refresh();
                lbProduct.ScrollIntoView(tag);
            }
        }
    }
}
