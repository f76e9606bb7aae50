/*
 * Lists the kept items of an order and, on load, opens a nested table-setting dialog for
 * PayOrderSeq, passing its save back to this control's listeners. KeepOrderItemList and the scroll
 * flags are bound properties on the control itself. The flags are recomputed on each scroll
 * change, and the arrow handlers nudge the list's inner ScrollViewer. The nested dialog is kept in
 * cup, so CloseDialog can close it from outside, and its SaveClicked closes it and forwards the
 * event args. PayOrderSeq must be set before the load button is pressed.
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
    /// UCOrder_ShowSetNeedOrderPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_ShowSetNeedOrderPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when the nested table-setting popup saves. It carries that popup's args as
        /// SuccessEventArgs, or null if they are of another type.
        /// </summary>
        public event EventHandler SaveClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //키핑 된 값
        private ObservableCollection<OrderMenuModel> _keepOrderItemList;
        public ObservableCollection<OrderMenuModel> KeepOrderItemList
        {
            get { return _keepOrderItemList; }
            set
            {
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
            // Same rule as the other kept-order list. Example: viewport 150 plus offset 50 against
            // extent 300 gives 200 < 300, so up and down both stay on; offset 0 with scrollable
            // content gives up off and down on.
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
            // Steps one unit using the ScrollViewer found in lbKeepOrder's visual tree; if none is
            // found, nothing happens.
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

        public UCOrder_ShowSetNeedOrderPopup()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Holds the latest nested dialog so that the save handler and CloseDialog can close it;
        /// the reference is kept after the dialog closes.
        /// </summary>
        private ControlPopup cup;
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            //loadbutton 추가 버튼 생성
            if (KeepOrderItemList != null)
            {
                // The list is only checked for null; its items are not handed to the nested popup,
                // which gets PayOrderSeq instead.
                UCOrder_OrderTableSetting popup = new UCOrder_OrderTableSetting();
                popup.PayOrderSeq = PayOrderSeq;
                // The settings control is hosted in the popup's rootGrid, with this control's
                // window as owner.
                cup = new ControlPopup(null); //window 사용안함.
                cup.rootGrid.Children.Add(popup);
                var owner = Window.GetWindow(this);
                cup.Owner = owner;
                popup.SaveClicked += (s, args) =>
                {
                    var successEventArgs = args as Common.SuccessEventArgs;
                    // The close is marshalled through the Dispatcher onto the UI thread, and the
                    // forward to this control's listeners happens after that call returns.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (cup != null) cup.Close();
                    }));
                    SaveClicked?.Invoke(this, successEventArgs);
                };
                // Blocks until the dialog closes, so this handler returns only after a save, a
                // CloseDialog call or another close.
                cup.ShowDialog();
            }
        }

        /// <summary>
        /// Lets a host close the nested dialog from outside; if no dialog has been opened yet, it
        /// does nothing.
        /// </summary>
        public void CloseDialog()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (cup != null)
                    cup.Close();
            }));
        }

        public string PayOrderSeq { get; set; }
    }
}
