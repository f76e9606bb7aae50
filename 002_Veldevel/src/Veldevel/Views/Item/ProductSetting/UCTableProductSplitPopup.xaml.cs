/*
 * A popup control for moving order items between two tables. The constructor copies each
 * TableInfo's SalesList into two working ObservableCollections, and the arrow buttons move items
 * only between those copies. An item with a non-empty Payorderseq moves together with every item
 * in the same list that shares it, and a group larger than one needs confirmation first. Save
 * applies the working target list to the real tables, sets each table's TableType from its item
 * count, and raises SaveClicked. Cancel raises CancelClicked without touching either table, and
 * the host reacts to both events.
 */
using Veldevel.Common;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.ProductSetting
{
    public partial class UCTableProductSplitPopup : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region 이벤트
        /// <summary>
        /// Raised after Save has already changed both TableInfo objects; the host decides what
        /// happens next, such as closing the popup.
        /// </summary>
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;
        #endregion

        #region 프로퍼티
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private TableInfo _sourceTableInfo;
        public TableInfo SourceTableInfo
        {
            get { return _sourceTableInfo; }
            set { _sourceTableInfo = value; OnPropertyChanged("SourceTableInfo"); }
        }

        private TableInfo _targetTableInfo;
        public TableInfo TargetTableInfo
        {
            get { return _targetTableInfo; }
            set { _targetTableInfo = value; OnPropertyChanged("TargetTableInfo"); }
        }

        /// <summary>
        /// Working copies of the tables' item lists that the move buttons edit; the TableInfo lists
        /// change only in btnSave_Click.
        /// </summary>
        private ObservableCollection<OrderMenuModel> _sourceSalesList;
        public ObservableCollection<OrderMenuModel> SourceSalesList
        {
            get { return _sourceSalesList; }
            set { _sourceSalesList = value; OnPropertyChanged("SourceSalesList"); }
        }

        private ObservableCollection<OrderMenuModel> _targetSalesList;
        public ObservableCollection<OrderMenuModel> TargetSalesList
        {
            get { return _targetSalesList; }
            set { _targetSalesList = value; OnPropertyChanged("TargetSalesList"); }
        }

        private bool _canSourceScrollUp;
        /// <summary>
        /// This setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool CanSourceScrollUp 
        {
            get => _canSourceScrollUp;
            set
            {
                if (_canSourceScrollUp != value)
                {
                    _canSourceScrollUp = value;
                    OnPropertyChanged(nameof(CanSourceScrollUp));
                }
            }
        }

        private bool _canSourceScrollDown;
        /// <summary>
        /// Unlike the scroll-up flag, this setter raises PropertyChanged on every assignment.
        /// </summary>
        public bool CanSourceScrollDown 
        {
            get => _canSourceScrollDown;
            set
            {
                _canSourceScrollDown = value;
                OnPropertyChanged(nameof(CanSourceScrollDown));
            }
        }

        private bool _canTargetScrollUp;
        public bool CanTargetScrollUp
        {
            get => _canTargetScrollUp;
            set
            {
                if (_canTargetScrollUp != value)
                {
                    _canTargetScrollUp = value;
                    OnPropertyChanged(nameof(CanTargetScrollUp));
                }
            }
        }

        private bool _canTargetScrollDown;
        public bool CanTargetScrollDown
        {
            get => _canTargetScrollDown;
            set
            {
                _canTargetScrollDown = value;
                OnPropertyChanged(nameof(CanTargetScrollDown));
            }
        }
        #endregion

        #region 생성자
        /// <summary>
        /// Setting DataContext to this lets the XAML bind straight to this control's properties.
        /// The lists are copied into new collections, so moves in the popup leave the tables' own
        /// lists untouched until Save. A null SalesList makes the ObservableCollection constructor
        /// throw.
        /// </summary>
        public UCTableProductSplitPopup(TableInfo source, TableInfo target)
        {
            InitializeComponent();
            this.DataContext = this;
            SourceTableInfo = source;
            TargetTableInfo = target;
            SourceSalesList = new ObservableCollection<OrderMenuModel>(source.SalesList);
            TargetSalesList = new ObservableCollection<OrderMenuModel>(target.SalesList);
        }
        #endregion

        #region 버튼 클릭 이벤트
        /// <summary>
        /// Takes every item now in the working target list, removes it from the source table's
        /// SalesList and adds it to the target table's SalesList.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            foreach (OrderMenuModel model in TargetSalesList)
            {
                SourceTableInfo.SalesList.Remove(model);
                TargetTableInfo.SalesList.Add(model);
                // TotalPrice notifications go out for both tables on each moved item so anything
                // bound to the totals refreshes; if the target list is empty, no notification is
                // sent.
                TargetTableInfo.OnPropertyChanged("TotalPrice");
                SourceTableInfo.OnPropertyChanged("TotalPrice");
            }
            
            // A table left with zero items becomes Empty and any other becomes Order; this runs
            // for both tables after the moves, so their state always matches the final counts.
            if(SourceTableInfo.SalesList.Count() <= 0)
            {
                SourceTableInfo.TableType = TableType.Empty;
            } else
            {
                SourceTableInfo.TableType = TableType.Order;
            }

            if (TargetTableInfo.SalesList.Count() <= 0)
            {
                TargetTableInfo.TableType = TableType.Empty;
            }
            else
            {
                TargetTableInfo.TableType = TableType.Order;
            }

            // Raised last, after both tables have been updated.
            SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only notifies the host; the working lists are dropped and the tables keep their
            // original items.
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region 상품 목록 스크롤 관련 및 리스트 박스 선택 상태 관련 메소드
        private void SourceSalesList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is found inside the ListBox's visual tree; if none is found yet,
            // the click does nothing.
            var scrollViewer = ViewHelper.GetDescendantByType(lbSourceSalesList, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null)
            {
                // Moves by one unit of VerticalOffset, which is one item when the viewer scrolls
                // by item and one device-independent pixel when it scrolls by pixel.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void SourceSalesList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbSourceSalesList, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Recomputes the up/down flags from the ScrollViewer that raised the event, so the arrow
        /// states follow every scroll or resize.
        /// </summary>
        private void SourceSalesList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;

            // Example: ExtentHeight 20 and ViewportHeight 5 give ScrollableHeight 15. At offset 0,
            // up is off and down is on. At offset 7, both are on. At offset 15, 5 + 15 = 20 is not
            // below 20, so down turns off. Content that fits the viewport turns both off.
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanSourceScrollUp = true;

                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        CanSourceScrollDown = true;
                    }
                    else
                    {
                        CanSourceScrollDown = false;
                    }
                }
                else
                {
                    CanSourceScrollUp = false;
                    CanSourceScrollDown = true;
                }
            }
            else
            {
                CanSourceScrollDown = false;
                CanSourceScrollUp = false;
            }
        }

        private void SourceSalesList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void SourceSalesList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void TargetSalesList_ScrollUp(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbTargetSalesList, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void TargetSalesList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbTargetSalesList, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        private void TargetSalesList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;

            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanTargetScrollUp = true;

                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        CanTargetScrollDown = true;
                    }
                    else
                    {
                        CanTargetScrollDown = false;
                    }
                }
                else
                {
                    CanTargetScrollUp = false;
                    CanTargetScrollDown = true;
                }
            }
            else
            {
                CanTargetScrollDown = false;
                CanTargetScrollUp = false;
            }
        }       

        private void TargetSalesList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void TargetSalesList_Unselected(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 상품 이동 관련 버튼 클릭 이벤트
        private void SourceToAll_Click(object sender, RoutedEventArgs e)
        {
            if (SourceSalesList.Count > 0)
            {
                // All items are added in the loop and the list is cleared afterwards, because
                // removing items from a collection while enumerating it with foreach would throw.
                foreach (OrderMenuModel m in SourceSalesList) TargetSalesList.Add(m);
                SourceSalesList.Clear();
            }
        }

        private void SourceToEach_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the button does nothing.
            if (lbSourceSalesList.SelectedItem != null)
            {
                OrderMenuModel model = (OrderMenuModel)lbSourceSalesList.SelectedItem;

                // Items that share a non-empty Payorderseq belong together and move as a group; an
                // item without one moves alone.
                if (!string.IsNullOrEmpty(model.Payorderseq))
                {
                    // The group is collected into a separate List, which also contains the
                    // selected item, so the loops below can remove from SourceSalesList while
                    // enumerating the snapshot.
                    List<OrderMenuModel> order = SourceSalesList.Where(x => x.Payorderseq == model.Payorderseq).ToList();

                    // Only a group of two or more asks for confirmation; if the user declines,
                    // nothing moves. A group of one is just the selected item and moves at once.
                    if (order.Count > 1)
                    {
                        if (ShowPopup(order))
                        {
                            foreach (OrderMenuModel m in order)
                            {
                                TargetSalesList.Add(m);
                                SourceSalesList.Remove(m);
                            }
                        }
                    }
                    else
                    {
                        foreach (OrderMenuModel m in order)
                        {
                            TargetSalesList.Add(m);
                            SourceSalesList.Remove(m);
                        }
                    }
                }
                else
                {
                    TargetSalesList.Add(model);
                    SourceSalesList.Remove(model);
                }
            }
        }

        private void TargetToAll_Click(object sender, RoutedEventArgs e)
        {
            if (TargetSalesList.Count > 0)
            {
                // Same pattern as SourceToAll_Click: copy everything across, then clear the source
                // list once the loop ends.
                foreach (OrderMenuModel m in TargetSalesList) SourceSalesList.Add(m);
                TargetSalesList.Clear();
            }
        }

        private void TargetToEach_Click(object sender, RoutedEventArgs e)
        {
            if (lbTargetSalesList.SelectedItem != null)
            {
                OrderMenuModel model = (OrderMenuModel)lbTargetSalesList.SelectedItem;

                if (!string.IsNullOrEmpty(model.Payorderseq))
                {
                    // Mirror of SourceToEach_Click: the snapshot of the shared Payorderseq group
                    // is taken from the target list, and the items move back to the source list.
                    List<OrderMenuModel> order = TargetSalesList.Where(x => x.Payorderseq == model.Payorderseq).ToList();

                    if (order.Count > 1)
                    {
                        if (ShowPopup(order))
                        {
                            foreach (OrderMenuModel m in order)
                            {
                                SourceSalesList.Add(m);
                                TargetSalesList.Remove(m);
                            }
                        }
                    } else
                    {
                        foreach (OrderMenuModel m in order)
                        {
                            SourceSalesList.Add(m);
                            TargetSalesList.Remove(m);
                        }
                    }
                } else
                {
                    SourceSalesList.Add(model);
                    TargetSalesList.Remove(model);
                }
            }
        }
        #endregion
        /// <summary>
        /// Builds a confirmation message that lists the group's product names and shows it modally;
        /// it returns true only if the user confirms.
        /// </summary>
        public bool ShowPopup(List<OrderMenuModel> orderMenuModels)
        {
            ObservableCollection<OrderMenuModel> selectedList = new ObservableCollection<OrderMenuModel>();
            string strMsg = "";

            strMsg += "동일한 주문의\n 선결제 상품이 존재합니다.\r\n";
            strMsg += "상품명 : ";

            foreach (OrderMenuModel model in orderMenuModels)
            {
                selectedList.Add(model);
                strMsg += model.ProductItem.ProductName + ", ";
            }

            // Strips the trailing ", " left by the loop; for products A and B the list ends as "A,
            // B". This relies on at least one item, and the callers pass groups of two or more.
            strMsg = strMsg.Substring(0, strMsg.Length - 2);
            strMsg += "\r\n이동하시겠습니까?";

            // Making the hosting window the owner keeps the dialog above it; ShowDialog blocks
            // until the dialog closes.
            Window win = Window.GetWindow(this);
            CommonPopup commonPopup = new CommonPopup("알림", strMsg, MessageBoxButton.OKCancel);
            commonPopup.Owner = win;
            commonPopup.ShowDialog();

            // OK or Yes counts as confirmation; any other Result, including closing the dialog,
            // counts as declining.
            if (commonPopup.Result == MessageBoxResult.OK || commonPopup.Result == MessageBoxResult.Yes)
            {
                return true;
            }

            return false;
        }
    }
}
