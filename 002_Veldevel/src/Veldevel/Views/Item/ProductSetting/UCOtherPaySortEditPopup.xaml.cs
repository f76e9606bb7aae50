/*
 * Lets the user reorder payment methods by dragging rows or with up and down buttons, working on a
 * new collection built from the list passed in. On save, each entry's 1-based position is written
 * as its sort order, only for rows whose position changed, and then SaveClicked is raised; cancel
 * raises CancelClicked without writing. The control is its own DataContext and raises
 * PropertyChanged for the list and the scroll-button flags. Drag state lives in isDrag and
 * indexDrag, set on mouse down and move and cleared on drop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Veldevel.ViewModel;
using Veldevel.Database;
using Veldevel.Common;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// UCOtherPaySortEditPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOtherPaySortEditPopup : UserControl, INotifyPropertyChanged
    {
        #region 변수 set Get

        #region OtherPay
        /// <summary>
        /// 결제수단
        /// </summary>
        private ObservableCollection<OtherPayModel> _otherpaySortList;

        /// <summary>
        /// 브랜드결제수단 목록
        /// </summary>
        public ObservableCollection<OtherPayModel> OtherPaySortList
        {
            get
            {
                return _otherpaySortList;
            }
            set
            {
                // Notifies on every assignment, even of the same collection instance.
                _otherpaySortList = value;
                OnPropertyChanged("OtherPaySortList");
            }
        }

        /// <summary>
        ///  스크롤업 / 다운 버튼 컨트롤 - 공통 부분
        /// </summary>
        private bool _canOtherPayScrollUp;

        /// <summary>
        ///  스크롤업 버튼 사용가능 여부
        /// </summary>
        public bool CanOtherPayScrollUp
        {
            get { return _canOtherPayScrollUp; }
            set
            {
                // Notifies only on a real change, unlike the scroll-down flag, which notifies on
                // every set.
                if (_canOtherPayScrollUp != value)
                {
                    _canOtherPayScrollUp = value;
                    OnPropertyChanged("CanOtherPayScrollUp");
                }
            }
        }

        /// <summary>
        ///  스크롤다운 버튼 사용가능 여부
        /// </summary>
        private bool _canOtherPayScrollDown;

        public bool CanOtherPayScrollDown
        {
            get { return _canOtherPayScrollDown; }
            set
            {
                _canOtherPayScrollDown = value;
                OnPropertyChanged("CanOtherPayScrollDown");
            }
        }
        #endregion

        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; does nothing while no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Move
        /// <summary>
        /// Armed when a left press lands inside the list box; PreviewMouseMove starts a drag only
        /// while it is set, and a drop clears it.
        /// </summary>
        private bool isDrag;
        /// <summary>
        /// Index the dragged row held when the drag began; -1 when no drag is under way.
        /// </summary>
        private int indexDrag = -1;
        #endregion


        public UCOtherPaySortEditPopup(ObservableCollection<OtherPayModel> list)
        {
            InitializeComponent();

            this.DataContext = this;

            // A new collection is built from the passed items, so moving entries here does not
            // reorder the caller's collection.
            OtherPaySortList = new ObservableCollection<OtherPayModel>(list);
        }

        #region OtherPayList
        /// <summary>
        /// Replaces the list contents with the non-deleted database rows in the order the DAO
        /// returns them; a null or empty result leaves the list empty.
        /// </summary>
        public void GetOtherPayList()
        {
            List<Database.Model.OtherPay> otherPayList = null;
            otherPayList = SQLite.Instance().DaoOtherPay.GetNotDeleteOtherPayInfo();

            if (OtherPaySortList.Count > 0) OtherPaySortList.Clear();

            if (otherPayList != null && otherPayList.Count > 0)
            {
                foreach (Database.Model.OtherPay otherpay in otherPayList)
                {
                    OtherPayModel otherpayModel = new OtherPayModel()
                    {
                        OtherPaySeq = otherpay.OtherPaySeq,
                        OtherPayCode = otherpay.OtherPayCode,
                        OtherPayName = otherpay.OtherPayName,
                        OtherPaySort = otherpay.OtherPaySort,
                        AddDate = otherpay.Add_date,
                        ModDate = otherpay.Mod_date,
                        UseFlag = otherpay.Useflag,
                        DeleteFlag = otherpay.Deleteflag
                    };
                    OtherPaySortList.Add(otherpayModel);
                }
            }
        }

        #endregion


        /// <summary>
        /// 버튼이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Positions are 1-based: if A,B,C stored with sorts 1,2,3 are reordered to C,A,B, each
            // gets its new position (C 1, A 2, B 3), all three differ, and so all three rows are
            // updated.
            int index = 1;
            foreach (OtherPayModel model in OtherPaySortList)
            {
                if (model.OtherPaySort != index)
                {
                    model.OtherPaySort = index;
                    SQLite.Instance().DaoOtherPay.UdateOtherPayInfo(model);
                }
                index++;
            }
            if (SaveClicked != null)
                SaveClicked(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, EventArgs.Empty);
        }

        private void OtherPayList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is looked up inside the list box on each click; if none is found
            // the click does nothing.
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbOtherPay, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Steps one unit of offset, which is one item when the viewer scrolls by content
                // and one device-independent pixel otherwise.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void OtherPayList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbOtherPay, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Sets both flags from the viewer's position: nothing to scroll disables both, at the top
        /// only down is enabled, otherwise up is enabled and down stays enabled until the viewport
        /// reaches the end. E.g. extent 10, viewport 4, offset 6: 4 + 6 is not below 10, so down is
        /// disabled.
        /// </summary>
        private void OtherPayList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanOtherPayScrollUp = true;

                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        CanOtherPayScrollDown = true;
                    }
                    else
                    {
                        CanOtherPayScrollDown = false;
                    }
                }
                else
                {
                    CanOtherPayScrollUp = false;
                    CanOtherPayScrollDown = true;
                }
            }
            else
            {
                CanOtherPayScrollDown = false;
                CanOtherPayScrollUp = false;
            }
        }

        private void OtherPayList_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void OtherPayList_Unselected(object sender, RoutedEventArgs e)
        {

        }


        #region Move
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the press point and walks up the visual tree; the drag is armed only when
            // a ListBox lies on that path.
            if (FindAncestor<ListBox>((DependencyObject)lbOtherPay.InputHitTest(e.GetPosition(lbOtherPay))) != null)
            {
                isDrag = true;
            }
        }

        private void ListBoxItem_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag == true)
            {
                // The row under the pointer is found from the event source; moves over empty space
                // return without starting a drag.
                ListBoxItem lbi = FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);

                if (lbi == null) return;

                // 이전의 인덱스 값을 변수에 할당
                indexDrag = lbOtherPay.Items.IndexOf(lbi.DataContext as OtherPayModel);

                // The dragged model travels under the custom format key TempData, which the drop
                // handler checks for; DoDragDrop blocks until the drop ends or is cancelled.
                DataObject data = new DataObject("TempData", lbi.DataContext as OtherPayModel);
                DragDrop.DoDragDrop(lbi, data, DragDropEffects.Move);
            }
        }

        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("TempData"))
            {
                OtherPayModel model = e.Data.GetData("TempData") as OtherPayModel;

                int nIdx = -1;
                // The target index comes from hit-testing the drop point; dropping below the last
                // row finds no ListBoxItem, so the entry goes to the end.
                ListBoxItem lbi = FindAncestor<ListBoxItem>((DependencyObject)lbOtherPay.InputHitTest(e.GetPosition(lbOtherPay)));

                // 맨 밑으로 드랍했을 경우
                if (lbi == null)
                {
                    nIdx = lbOtherPay.Items.Count - 1;
                }
                else
                {
                    nIdx = lbOtherPay.Items.IndexOf(lbi.DataContext as OtherPayModel);
                }

                // The move applies only when ItemsSource is an ObservableCollection of
                // OtherPayModel.
                if (lbOtherPay.ItemsSource is ObservableCollection<OtherPayModel> items)
                {
                    if (indexDrag != nIdx)  //순서가 바뀐경우
                    {
                        // Remove, then insert at the target index: dragging index 0 onto index 2
                        // in A,B,C removes A to get B,C, then inserts at 2 to get B,C,A.
                        items.RemoveAt(indexDrag);
                        items.Insert(nIdx, model);
                    }
                }


                lbOtherPay.Items.Refresh();
                // Drag state is reset after every drop that carries TempData, whether or not the
                // order changed.
                indexDrag = -1;
                isDrag = false;
            }
        }

        /// <summary>
        /// Returns the object itself if it is already a T, otherwise its nearest visual ancestor of
        /// type T, or null once the tree root is passed.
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
        #endregion

        /// <summary>
        /// Moves the selected entry one place up by removing and reinserting it, then reselects it
        /// and scrolls it into view; the first entry stays put. With nothing selected an error
        /// popup shows, and a failure to show it is only logged.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            OtherPayModel selecteditem = lbOtherPay.SelectedItem as OtherPayModel;
            if (selecteditem == null)
            {
                try
                {
                    ((PosMain)System.Windows.Application.Current.MainWindow).showErrorPopup("결제수단을 선택해 주세요", "");
                }
                catch (Exception e1)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e1);
                }
                return;
            }

            int index = OtherPaySortList.IndexOf(selecteditem);

            if (index > 0)
            {
                OtherPaySortList.RemoveAt(index);
                OtherPaySortList.Insert(index - 1, selecteditem);

                // Removing the selected entry from the collection can drop the selection, so it is
                // set again.
                lbOtherPay.SelectedItem = selecteditem;
                lbOtherPay.Items.Refresh();

                lbOtherPay.ScrollIntoView(selecteditem);
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            OtherPayModel selecteditem = lbOtherPay.SelectedItem as OtherPayModel;
            if (selecteditem == null)
            {
                try
                {
                    ((PosMain)System.Windows.Application.Current.MainWindow).showErrorPopup("결제수단을 선택해 주세요", "");
                }
                catch (Exception e1)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e1);
                }
                return;
            }

            int index = OtherPaySortList.IndexOf(selecteditem);

            // The last entry cannot move down: with three entries only indices 0 and 1 pass.
            if (index < OtherPaySortList.Count - 1)
            {
                OtherPaySortList.RemoveAt(index);
                OtherPaySortList.Insert(index + 1, selecteditem);

                lbOtherPay.SelectedItem = selecteditem;
                lbOtherPay.Items.Refresh();

                lbOtherPay.ScrollIntoView(selecteditem);
            }
        }
    }
}
