/*
 * Lets the user reorder categories with up/down buttons or by dragging rows in lbCategory, then
 * saves the order as sort numbers. The control is its own DataContext, and it exposes the working
 * list and two scroll-arrow flags through INotifyPropertyChanged. Mouse-down, mouse-move and drop
 * handlers share drag state through isDrag and indexDrag, and must run in that order for a move to
 * happen. Saving walks the list top to bottom and writes only the rows whose sort number changed,
 * then raises SaveClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Veldevel.ViewModel;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// UCCategorySortEditPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCCategorySortEditPopup : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        ObservableCollection<CategoryModel> _categorySortList;
        /// <summary>
        /// Backing flags for the scroll arrows, recomputed on every ScrollChanged.
        /// </summary>
        bool _canCategoryScrollUp = false;
        bool _canCategoryScrollDown = false;
        /// <summary>
        /// Armed by a left-button press over the list. It is cleared only by a drop that carries
        /// "TempData".
        /// </summary>
        bool isDrag = false;
        /// <summary>
        /// Position of the dragged model in lbCategory.Items during a drag, and -1 otherwise.
        /// </summary>
        int indexDrag = -1;

        public event EventHandler SaveClicked;
        public event System.EventHandler CancelClicked;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public ObservableCollection<CategoryModel> CategorySortList
        {
            get { return this._categorySortList; }
            set
            {
                // Raises the change even when the same collection is assigned again.
                this._categorySortList = value; OnPropertyChanged("CategorySortList");
            }
        }
        public bool CanCategoryScrollUp
        {
            get { return this._canCategoryScrollUp; }
            set
            {
                // Notifies only on a real change. The CanCategoryScrollDown setter below notifies
                // on every assignment.
                if (this._canCategoryScrollUp != value)
                {
                    this._canCategoryScrollUp = value; OnPropertyChanged("CanCategoryScrollUp");
                }
            }
        }
        public bool CanCategoryScrollDown
        {
            get { return this._canCategoryScrollDown; }
            set
            {
                this._canCategoryScrollDown = value; OnPropertyChanged("CanCategoryScrollDown");
            }
        }

        public UCCategorySortEditPopup(ObservableCollection<CategoryModel> list)
        {
            InitializeComponent();

            DataContext = this;

            // Only the collection is new. The CategoryModel objects are the caller's own, so sort
            // numbers set on save also show up on the caller's models.
            CategorySortList = new ObservableCollection<CategoryModel>(list);
        }

        /// <summary>
        /// Reloads the not-deleted categories from the database, replacing the current contents and
        /// mapping each row's fields onto a new CategoryModel. A null or empty result leaves the
        /// list empty.
        /// </summary>
        public void GetCategoryList()
        {
            List<Database.Model.Category> categoryInfoList = null;

            categoryInfoList = Database.SQLite.Instance().DaoCategory.GetNotDeleteCategoryInfo();

            // Clearing first keeps a reload from appending duplicates.
            if (CategorySortList.Count > 0)
            {
                CategorySortList.Clear();
            }

            if (categoryInfoList != null && categoryInfoList.Count > 0)
            {
                foreach (Database.Model.Category item in categoryInfoList)
                {
                    CategoryModel model = new CategoryModel
                    {
                        CategorySeq = item.CategorySeq,
                        CategoryCode = item.CategoryCode,
                        CategoryName = item.CategoryName,
                        CategorySort = item.CategorySort,
                        AddDate = item.Add_date,
                        ModDate = item.Mod_date,
                        UseFlag = item.Useflag,
                        DeleteFlag = item.Deleteflag
                    };

                    CategorySortList.Add(model);
                }

            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int iSort = 1; // DB에 Sort 1부터 시작
            //update category Sort
            foreach (CategoryModel model in CategorySortList)
            {
                // Only rows whose number differs are written. For example, with A=1, B=2, C=3 and
                // B and C swapped, A is skipped, C is written as 2 and B as 3.
                if (model.CategorySort != iSort)
                {
                    model.CategorySort = iSort;
                    Database.SQLite.Instance().DaoCategory.UdateCategoryInfo(model);
                }
                iSort++;
            }

            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, EventArgs.Empty);
            }
        }

        private void CategoryList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbCategory, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Moves the offset by 1. That is one item under logical scrolling, or one pixel
                // under physical scrolling.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void CategoryList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbCategory, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Shows an arrow only when there is somewhere to go. For example, with ExtentHeight 10,
        /// ViewportHeight 4 and VerticalOffset 6, the sum 4+6 is not below 10, so up is enabled and
        /// down is disabled. Content that fits needs no scrolling and disables both.
        /// </summary>
        private void CategoryList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Assumes the routed source is the ScrollViewer itself.
            ScrollViewer scroll = e.OriginalSource as ScrollViewer;

            if (scroll.ScrollableHeight > 0)
            {
                if (scroll.VerticalOffset > 0) //스크롤값이 0보다 초과했을때. 리스트가 스크롤이 존재할 상태일때.
                {
                    CanCategoryScrollUp = true;
                    if ((scroll.ViewportHeight + scroll.VerticalOffset) < scroll.ExtentHeight) //스크롤바를 끝까지 밑으로 내리지 않은상태일때.
                        CanCategoryScrollDown = true;
                    else //스크롤바를 끝까지 밑으로 내린상태일때.
                        CanCategoryScrollDown = false;
                }
                else  //스크롤값이 0일때.
                {
                    CanCategoryScrollUp = false;
                    CanCategoryScrollDown = true;
                }
            }
            else
            {
                CanCategoryScrollDown = false;
                CanCategoryScrollUp = false;
            }
        }

        private void CategoryList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void CategoryList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests lbCategory at the pointer and arms a drag only if the hit lies inside a
            // ListBox.
            ListBox listBox = FindAncestor<ListBox>(lbCategory.InputHitTest(e.GetPosition(lbCategory)) as DependencyObject);
            if (listBox == null)
                return;
            isDrag = true;
        }

        private void ListBoxItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag == true)
            {
                // Finds the row under the pointer and records its index before starting the drag.
                // DoDragDrop does not return until the drag ends, so the drop handler runs while
                // this call is pending.
                ListBoxItem listBoxItem = FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);
                if (listBoxItem == null)
                    return;
                indexDrag = lbCategory.Items.IndexOf(listBoxItem.DataContext as CategoryModel);
                var dragData = new DataObject("TempData", listBoxItem.DataContext as CategoryModel);
                DragDrop.DoDragDrop(listBoxItem, dragData, DragDropEffects.Move);

            }
        }

        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("TempData"))
            {
                var data = e.Data.GetData("TempData") as CategoryModel;
                int indexDrop = -1;
                // Dropping below the last row, where no ListBoxItem is hit, targets the last
                // index.
                ListBoxItem listBoxItem = FindAncestor<ListBoxItem>(lbCategory.InputHitTest(e.GetPosition(lbCategory)) as DependencyObject);
                if (listBoxItem == null)
                {
                    indexDrop = lbCategory.Items.Count - 1;
                }
                else
                {
                    indexDrop = lbCategory.Items.IndexOf(listBoxItem.DataContext as CategoryModel);
                }

                var list = lbCategory.ItemsSource as ObservableCollection<CategoryModel>;
                // The item is removed first and then inserted at the drop index in the shortened
                // list. For [A,B,C,D], dragging A (0) onto C (2) gives [B,C,A,D], so A lands after
                // C. Dragging D (3) onto B (1) gives [A,D,B,C], so D lands before B.
                if (list != null && indexDrag != indexDrop)
                {
                    list.RemoveAt(indexDrag);
                    list.Insert(indexDrop, data);
                }

                // Re-reads the view and clears the drag state, so the next press starts fresh.
                lbCategory.Items.Refresh();
                indexDrag = -1;
                isDrag = false;
            }
        }

        /// <summary>
        /// Checks the starting object itself first, then walks visual parents upward. Returns null
        /// when no ancestor of type T exists.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            do
            {
                if (obj is T)
                    return (T)obj;

                obj = VisualTreeHelper.GetParent(obj);
            }
            while (obj != null);

            return null;
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            CategoryModel selectedItem = lbCategory.SelectedItem as CategoryModel;

            if (selectedItem == null)
            {
                try { (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리를 선택해 주세요", "");
                } catch (Exception ex) { global::EVTELIN.Common.Utility.Util.consoleLog(ex); }
                return;
            }

            // Swaps the selection with the row above. The top row, at index 0, stays put.
            int index = CategorySortList.IndexOf(selectedItem);
            if (index > 0)
            {
                CategorySortList.RemoveAt(index);
                CategorySortList.Insert(index - 1, selectedItem);
                // The selection is set again and scrolled into view, so repeated clicks keep
                // moving the same item.
                lbCategory.SelectedItem = selectedItem;
                lbCategory.Items.Refresh();
                lbCategory.ScrollIntoView(selectedItem);
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            CategoryModel selectedItem = lbCategory.SelectedItem as CategoryModel;

            if (selectedItem == null)
            {
                try { (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리를 선택해 주세요", "");
                } catch (Exception ex) { global::EVTELIN.Common.Utility.Util.consoleLog(ex); }
                return;
            }

            int index = CategorySortList.IndexOf(selectedItem);
            // Mirrors the up move, and the bottom row stays put.
            if (index < CategorySortList.Count - 1)
            {
                CategorySortList.RemoveAt(index);
                CategorySortList.Insert(index + 1, selectedItem);
                lbCategory.SelectedItem = selectedItem;
                lbCategory.Items.Refresh();
                lbCategory.ScrollIntoView(selectedItem);
            }
        }
    }
}
