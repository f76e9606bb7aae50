/*
 * Shows the external orders recorded for the current sale, eight per page, filtered by an
 * order-type tab and a status radio group, and lets the operator add or edit an order, change the
 * selected order's status, or request delivery for it. GetExternOrderList is the one refresh path.
 * It reads orders for the current sale seq and NowType from SQLite, tallies per-status counts,
 * keeps the orders matching NowStatus in ExternOrderList, then rebuilds PagedExternOrderList and
 * the numbered page buttons. Tab and filter handlers, the status buttons and AddAndRefresh set
 * NowType or NowStatus first and then call it, so those two fields are the state every refresh
 * depends on. Changes are written to SQLite first and then pushed to the server with
 * UploadPOSExternOrder, while a delivery request goes out as an asynchronous server API call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.EVTELIN.Common;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using static Veldevel.ServerAPI.ServerAPIClass;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// Interaction logic for ExternOrderListPage.xaml
    /// </summary>
    public partial class ExternOrderListPage : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Filtered result of the last refresh; PagedExternOrderList is sliced from it and
        /// TotalPageCount is computed from its count.
        /// </summary>
        private ObservableCollection<ExternOrder> _externorderList;
        private ExternOrder _currentExternOrderInfo;

        /// <summary>
        /// Public backing fields for the filter-button flags; writing these fields directly skips
        /// the change notification that the matching properties raise.
        /// </summary>
        public bool _AllClicked = false;
        public bool _GetClicked = false;
        public bool _IngClicked = false;
        public bool _FinClicked = false;
        public bool _CanCelClicked = false;

        /// <summary>
        /// Per-status tallies from the last refresh, counted over every loaded order whatever
        /// NowStatus is.
        /// </summary>
        public int _allCount = 0;
        public int _orderGetCount = 0;
        public int _deliveryingCount = 0;
        public int _deliveryEndCount = 0;
        public int _orderCancelCount = 0;

        // 페이징 처리
        private const int ItemsPerPage = 8;
        /// <summary>
        /// Zero-based page index; the CurrentPage property exposes it one-based.
        /// </summary>
        private int _currentPage = 0;
        private ObservableCollection<ExternOrder> _pagedExternOrderList;
        /// <summary>
        /// Page numbers of the set of buttons currently shown.
        /// </summary>
        private ObservableCollection<int> _pageButtons;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<ExternOrder> ExternOrderList
        {
            get => _externorderList;
            set
            {
                _externorderList = value;
                OnPropertyChanged(nameof(ExternOrderList));
            }
        }
        /// <summary>
        /// Raises PropertyChanged only when a different object is assigned, unlike the other
        /// setters here, which notify on every write.
        /// </summary>
        public ExternOrder CurrentExternOrderInfo
        {
            get => _currentExternOrderInfo;
            set
            {
                if (_currentExternOrderInfo != value)
                {
                    _currentExternOrderInfo = value;
                    OnPropertyChanged(nameof(CurrentExternOrderInfo));
                }
            }
        }

        /// <summary>
        /// NowType is passed to the database query as the order-type filter: -1 on the all tab, 1
        /// on tidelivery and 0 on tipickup.
        /// </summary>
        public int _nowtype = -1;
        public int _nowStatus = -2; //기본값은 전체출력

        public int NowType
        {
            get => _nowtype;
            set
            {
                _nowtype = value;
                OnPropertyChanged(nameof(NowType));
            }
        }

        /// <summary>
        /// -2 turns off status filtering in GetExternOrderList; any other value keeps matching
        /// statuses, with 0 and 1 treated as one group and 2 also taking 3 and 4.
        /// </summary>
        public int NowStatus
        {
            get => _nowStatus;
            set
            {
                _nowStatus = value;
                OnPropertyChanged(nameof(NowStatus));
            }
        }

        public bool AllClicked
        {
            get => _AllClicked;
            set
            {
                _AllClicked = value;
                OnPropertyChanged(nameof(AllClicked));
            }
        }

        public bool GetClicked
        {
            get => _GetClicked;
            set
            {
                _GetClicked = value;
                OnPropertyChanged(nameof(GetClicked));
            }
        }

        public bool IngClicked
        {
            get => _IngClicked;
            set
            {
                _IngClicked = value;
                OnPropertyChanged(nameof(IngClicked));
            }
        }

        public bool FinClicked
        {
            get => _FinClicked;
            set
            {
                _FinClicked = value;
                OnPropertyChanged(nameof(FinClicked));
            }
        }

        public bool CanCelClicked
        {
            get => _CanCelClicked;
            set
            {
                _CanCelClicked = value;
                OnPropertyChanged(nameof(CanCelClicked));
            }
        }

        /// <summary>
        /// Setting a count also notifies its Text property, because that label is computed from the
        /// count and has no setter of its own.
        /// </summary>
        public int AllCount
        {
            get => _allCount;
            set
            {
                _allCount = value;
                OnPropertyChanged(nameof(AllCount));
                OnPropertyChanged(nameof(AllCountText));
            }
        }

        /// <summary>
        /// Label, line break, then the count in parentheses, so an AllCount of 12 shows the label
        /// above "(12)".
        /// </summary>
        public string AllCountText
        {
            get => "전체" + "\r\n" + "(" + AllCount.ToString() + ")";
        }
        public int OrderGetCount
        {
            get => _orderGetCount;
            set
            {
                _orderGetCount = value;
                OnPropertyChanged(nameof(OrderGetCount));
                OnPropertyChanged(nameof(OrderGetCountText));
            }
        }

        public string OrderGetCountText
        {
            get => "주문접수" + "\r\n" + "(" + OrderGetCount.ToString() + ")";
        }
        public int DeliveryingCount
        {
            get => _deliveryingCount;
            set
            {
                _deliveryingCount = value;
                OnPropertyChanged(nameof(DeliveryingCount));
                OnPropertyChanged(nameof(DeliveryingCountText));
            }
        }
        public string DeliveryingCountText
        {
            get => "배달진행" + "\r\n" + "(" + DeliveryingCount.ToString() + ")";
        }
        public int DeliveryEndCount
        {
            get => _deliveryEndCount;
            set
            {
                _deliveryEndCount = value;
                OnPropertyChanged(nameof(DeliveryEndCount));
                OnPropertyChanged(nameof(DeliveryEndCountText));
            }
        }
        public string DeliveryEndCountText
        {
            get => "완료" + "\r\n" + "(" + DeliveryEndCount.ToString() + ")";
        }
        public int OrderCancelCount
        {
            get => _orderCancelCount;
            set
            {
                _orderCancelCount = value;
                OnPropertyChanged(nameof(OrderCancelCount));
                OnPropertyChanged(nameof(OrderCancelCountText));
            }
        }
        public string OrderCancelCountText
        {
            get => "취소" + "\r\n" + "(" + OrderCancelCount.ToString() + ")";
        }

        public ObservableCollection<ExternOrder> PagedExternOrderList
        {
            get => _pagedExternOrderList;
            set
            {
                _pagedExternOrderList = value;
                OnPropertyChanged(nameof(PagedExternOrderList));
            }
        }

        /// <summary>
        /// Rounds up so that a partial last page counts: 17 orders at 8 per page gives ceil(2.125)
        /// = 3, and an empty list gives 0.
        /// </summary>
        public int TotalPageCount
        {
            get => (int)Math.Ceiling(ExternOrderList.Count / (double)ItemsPerPage);
        }

        /// <summary>
        /// The getter adds one to the zero-based field and the setter subtracts one, so
        /// CurrentPage++ moves _currentPage forward by one; every set refills the visible page.
        /// </summary>
        public int CurrentPage
        {
            get => _currentPage + 1;
            set
            {
                _currentPage = value - 1;
                OnPropertyChanged(nameof(CurrentPage));
                UpdatePagedExternOrderList();
            }
        }
        /// <summary>
        /// Refills PagedExternOrderList in place, so bindings to that same collection instance see
        /// the change. For page 3 of 17 orders the start is 16, the end of 24 is clamped to 17, and
        /// one order is shown.
        /// </summary>
        private void UpdatePagedExternOrderList()
        {
            PagedExternOrderList.Clear();
            var startIndex = (CurrentPage - 1) * ItemsPerPage;
            var endIndex = startIndex + ItemsPerPage;
            if (endIndex > ExternOrderList.Count)
            {
                endIndex = ExternOrderList.Count;
            }
            for (var i = startIndex; i < endIndex; i++)
            {
                PagedExternOrderList.Add(ExternOrderList[i]);
            }

            // Forces a layout pass at once so the list reflects the new items before control
            // returns.
            this.UpdateLayout();
        }

        public ObservableCollection<int> PageButtons
        {
            get => _pageButtons;
            set
            {
                _pageButtons = value;
                OnPropertyChanged(nameof(PageButtons));
            }
        }
        public ExternOrder SelectedExternOrder { get; set; }
        /// <summary>
        /// Handler for the generated page buttons: their Content is the page number, so it is
        /// parsed back and assigned; the button set is not rebuilt because the target lies in the
        /// set already shown.
        /// </summary>
        private void GoToSpecificPage(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(((RadioButton)sender).Content?.ToString(), out var page))
            {
                CurrentPage = page;
            }
        }
        /// <summary>
        /// Moves one page forward only while a later page exists, rebuilding the buttons so that
        /// going from page 10 to 11 shows the next set; the current button is checked again even
        /// when the move is refused.
        /// </summary>
        private void GoToNextPage(object sender, RoutedEventArgs e)
        {
            if (CurrentPage < TotalPageCount)
            {
                CurrentPage++;
                UpdatePageButtons();
            }
            fnSelectPageButton();
        }
        /// <summary>
        /// Mirror of GoToNextPage: it stops at page 1, and going back from page 11 to 10 rebuilds
        /// the previous set of ten.
        /// </summary>
        private void GoToPrePage(object sender, RoutedEventArgs e)
        {
            if (CurrentPage > 1)
            {
                CurrentPage--;
                UpdatePageButtons();
            }
            fnSelectPageButton();
        }
        /// <summary>
        /// Rebuilds the numbered radio buttons for the set of ten pages that contains CurrentPage,
        /// and hides the pager when there is at most one page.
        /// </summary>
        private void UpdatePageButtons()
        {
            PageButtons.Clear();

            if (TotalPageCount > 1)
            {
                gridPage.Visibility = Visibility.Visible;
            }
            else
            {
                gridPage.Visibility = Visibility.Collapsed;
            }
            var pagesPerSet = 10;
            // Integer division snaps to the first page of the set: page 13 gives (12 / 10) * 10 +
            // 1 = 11, and with 15 pages endPage is min(15, 20) = 15, so buttons 11 to 15 appear.
            var startPage = (CurrentPage - 1) / pagesPerSet * pagesPerSet + 1;
            var endPage = Math.Min(TotalPageCount, startPage + pagesPerSet - 1);

            for (var i = startPage; i <= endPage; i++)
            {
                PageButtons.Add(i);
            }

            // Buttons are recreated from scratch each time; the shared GroupName "page" lets
            // checking one button uncheck the others.
            splnPage.Children.Clear();

            foreach (var num in PageButtons)
            {
                var rb = new RadioButton
                {
                    Content = num,
                    Width = 36,
                    Height = 36,
                    Style = this.FindResource("SelectionRadioStyle") as Style,
                    GroupName = "page",
                    Margin = new Thickness(2, 0, 2, 0),
                };
                rb.Click += GoToSpecificPage;
                splnPage.Children.Add(rb);
                if (num == CurrentPage)
                    rb.Focus();
            }
            fnSelectPageButton();
            this.UpdateLayout();

            // PageButtons is cleared and refilled in place rather than replaced, so the property
            // notification is raised here explicitly.
            OnPropertyChanged(nameof(PageButtons));
        }

        /// <summary>
        /// DataContext is the page itself, so the XAML binds straight to the properties above. The
        /// three collections are created here because GetExternOrderList and the paging code call
        /// Clear and Add on them without creating them first.
        /// </summary>
        public ExternOrderListPage()
        {
            InitializeComponent();
            DataContext = this;

            ExternOrderList = new ObservableCollection<ExternOrder>();
            PagedExternOrderList = new ObservableCollection<ExternOrder>();
            PageButtons = new ObservableCollection<int>();

            tiAll.IsSelected = true;

            Loaded += ExternOrderListPage_Loaded;
        }

        /// <summary>
        /// Runs on every Loaded event, so the list is read again from the database each time the
        /// page is shown; ExternOrderBoolSetting(false) is called on the PosMain singleton before
        /// that read.
        /// </summary>
        private void ExternOrderListPage_Loaded(object sender, RoutedEventArgs e)
        {
            PosMain.Instance().ExternOrderBoolSetting(false);
            GetExternOrderList();
        }

        /// <summary>
        /// Checks the button whose text equals CurrentPage. The foreach casts every child to
        /// RadioButton, which holds while UpdatePageButtons is the only code adding children to
        /// splnPage.
        /// </summary>
        public void fnSelectPageButton()
        {
            foreach (RadioButton rb in splnPage.Children)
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

        private void ExternOrderControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Depth-first search of the visual tree: each child is tested before its own subtree is
        /// searched, the first match in that order is returned, and null comes back when no
        /// descendant has type T.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds everything the page shows: filtered list, status counts, page slice and page
        /// buttons.
        /// </summary>
        public void GetExternOrderList()
        {
            List<ExternOrder> externorderList = null;

            // Status -2 is passed to the query, so every status for the current sale and NowType
            // is read. The status filter is applied below, which lets the counts cover all
            // statuses while the list shows only the selected ones.
            externorderList = SQLite.Instance().DaoExternOrder.GetAllExOrderInfoBySaleSeq(PosMain.Instance()._currentPosSale.SaleSeq, NowType, -2);

            try
            {
                // The collections are bound to the UI, so the update runs on the page's
                // dispatcher; an exception inside the delegate is rethrown by Invoke and reported
                // through the catch below.
                Dispatcher.Invoke(new Action(() =>
                {
                    if (ExternOrderList == null)
                    {
                        ExternOrderList = new ObservableCollection<ExternOrder>();
                    }
                    if (ExternOrderList.Count > 0)
                    {
                        ExternOrderList.Clear();
                    }
                    if (PagedExternOrderList.Count > 0)
                    {
                        PagedExternOrderList.Clear();
                    }

                    var all_count = 0;
                    var get_count = 0;
                    var ing_count = 0;
                    var fin_count = 0;
                    var cancel_count = 0;

                    // When the query returns null the counts keep their previous values; an empty
                    // list sets them all to zero.
                    if (externorderList != null)
                    {
                        if (externorderList.Count > 0)
                        {
                            foreach (var item in externorderList)
                            {
                                all_count++;

                                // Statuses outside -1 to 5 add to the total only.
                                switch (item.Status)
                                {
                                    case -1: //취소
                                        cancel_count++;
                                        break;
                                    case 0: //주문접수
                                    case 1:
                                        get_count++;
                                        break;
                                    case 2: //배달중
                                    case 3:
                                    case 4:
                                        ing_count++;
                                        break;
                                    case 5: //배달완료
                                        fin_count++;
                                        break;
                                }

                                // With statuses 0, 1, 3, 5 and -1 loaded and NowStatus at 0, the
                                // first two orders are kept, while the counts read 5 in all, 2
                                // received, 1 in delivery, 1 finished and 1 cancelled.
                                if (NowStatus == -2)
                                {
                                    ExternOrderList.Add(item);
                                }
                                else
                                {
                                    // Besides an exact match, 0 and 1 pick up each other, and 2
                                    // also takes 3 and 4; a NowStatus of 3 or 4 keeps only that
                                    // exact status.
                                    if (NowStatus != -2 && item.Status == NowStatus)
                                    {
                                        ExternOrderList.Add(item);
                                    }
                                    else if (NowStatus == 0 && item.Status == 1)
                                    {
                                        ExternOrderList.Add(item);
                                    }
                                    else if (NowStatus == 1 && item.Status == 0)
                                    {
                                        ExternOrderList.Add(item);
                                    }
                                    else if (NowStatus == 2 && (item.Status == 3 || item.Status == 4))
                                    {
                                        ExternOrderList.Add(item);
                                    }
                                }
                            }
                        }

                        AllCount = all_count;
                        OrderGetCount = get_count;
                        DeliveryingCount = ing_count;
                        DeliveryEndCount = fin_count;
                        OrderCancelCount = cancel_count;
                    }

                    // The slice is filled, then CurrentPage = 1 goes back to the first page and
                    // refills it through the setter, then the buttons are rebuilt for the first
                    // set.
                    UpdatePagedExternOrderList();
                    CurrentPage = 1;
                    UpdatePageButtons();
                }));
            }
            catch (Exception e)
            {
                App.CallSentryMessageSend(this, e.Message);
            }

        }

        /// <summary>
        /// Opens the add/edit control for the selected order inside a ControlPopup window;
        /// ShowDialog blocks until the save or cancel event closes that window. The control's
        /// DataContext is this page, so its bindings resolve against the page.
        /// </summary>
        private void btnOrderEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedExternOrder == null)
            {
                var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "선택된 주문정보가 없습니다.");
                var window = Window.GetWindow(this);
                popup_.Owner = window;
                popup_.ShowDialog();
                return;
            }

            var popup = new UCOrder_ExternOrderAddPopup(SelectedExternOrder.Exorderseq, SelectedExternOrder);
            var cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(popup);

            popup.DataContext = this;
            popup.ExorderSetting(SelectedExternOrder.Exorderseq, SelectedExternOrder);

            popup.SaveClicked += (s, args) => Dispatcher.Invoke(new Action(() => cup.Close()));
            popup.CancelClicked += (s, args) => Dispatcher.Invoke(new Action(() => cup.Close()));

            cup.ShowDialog();
        }

        /// <summary>
        /// Same hosting as btnOrderEdit_Click, but DefaultSetting prepares an empty form and no
        /// selection is needed.
        /// </summary>
        private void btnOrderResiger_Click(object sender, RoutedEventArgs e)
        {
            var popup = new UCOrder_ExternOrderAddPopup();
            var cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(popup);

            popup.DataContext = this;

            popup.DefaultSetting();

            popup.SaveClicked += (s, args) => Dispatcher.Invoke(new Action(() => cup.Close()));
            popup.CancelClicked += (s, args) => Dispatcher.Invoke(new Action(() => cup.Close()));

            cup.ShowDialog();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }
        /// <summary>
        /// Each status button writes one fixed status to the selected order: this one writes 0,
        /// btnStatusFinish writes 5, btnStatusRiderSet writes 2, btnStatusRiderWait writes 1 and
        /// btnOrderCancel writes -1.
        /// </summary>
        private void btnOrderGet_Click(object sender, RoutedEventArgs e)
        {
            UpdateExternOrderStatus(0);
        }

        private void btnStatusFinish_Click(object sender, RoutedEventArgs e)
        {
            UpdateExternOrderStatus(5);
        }

        private void btnStatusRiderSet_Click(object sender, RoutedEventArgs e)
        {
            UpdateExternOrderStatus(2);
        }

        private void btnStatusRiderWait_Click(object sender, RoutedEventArgs e)
        {
            UpdateExternOrderStatus(1);
        }
        private void btnOrderCancel_Click(object sender, RoutedEventArgs e)
        {
            UpdateExternOrderStatus(-1);
        }
        /// <summary>
        /// Only an order with Ordertype 1, status 0 or 1, and every field that CheckCanDelivery
        /// requires goes on to the request popup. Ordertype 0 and other statuses between -1 and 5
        /// get a warning, while any other Ordertype or status returns with no message.
        /// </summary>
        private void btnOrderDeliveryRequest_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedExternOrder == null)
            {
                ShowErrorPopup();
                return;
            }

            if (SelectedExternOrder.Ordertype == 0)
            {
                var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "포장주문은\n 배달 요청 불가능합니다.");
                var window = Window.GetWindow(this);
                popup_.Owner = window;
                popup_.ShowDialog();
                return;
            }

            if (SelectedExternOrder.Ordertype == 1)
            {
                if (!CheckCanDelivery())
                {
                    var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "적합한 주문정보가 아닙니다.");
                    var window = Window.GetWindow(this);
                    popup_.Owner = window;
                    popup_.ShowDialog();
                    return;
                }

                if (SelectedExternOrder.Status == 0 || SelectedExternOrder.Status == 1)
                {
                    var popup = new UCOrder_OrderDeliveryRequestPopup();
                    var cup = new ControlPopup(null);
                    cup.rootGrid.Children.Add(popup);

                    popup.DataContext = this;
                    popup.SettingData(SelectedExternOrder.PayamountText, SelectedExternOrder.Products, SelectedExternOrder.Address);

                    // Runs when the request popup is saved. AddressSplitter splits the stored
                    // address, and the detail part is sent with both the number-based and the
                    // road-based address.
                    popup.SaveClicked += (s, args) =>
                    {
                        var splitter = new AddressSplitter();
                        var (ADDR, NUMBERADDR, DETAILADDR) = splitter.SplitAddress(SelectedExternOrder.Address);

                        // AddressSplitter를 이용한 주소분리
                        var DESTINATIONADDRESS = NUMBERADDR;
                        var DESTROADADDRESS = ADDR;
                        // A missing road or number part stops the request: a warning is shown and
                        // the request window is closed without anything being sent.
                        if (string.IsNullOrEmpty(ADDR) || string.IsNullOrEmpty(NUMBERADDR))
                        {
                            var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "주소 정보가 적합하지 않습니다.");
                            var window = Window.GetWindow(this);
                            popup_.Owner = window;
                            popup_.ShowDialog();
                            Dispatcher.Invoke(new Action(() => cup.Close()));
                            return;
                        }

                        var returnstring = "UserPassword Check : ";

                        // 배달 요청 API
                        requestOrderDelivery_Req reqData = new requestOrderDelivery_Req();

                        // The order number joins a 14-digit local timestamp, the store's affSeq
                        // and the order's Exordercode.
                        reqData.orderNo = DateTime.Now.ToString("yyyyMMddHHmmss") + global::EVTELIN.Common.Utility.Util.PosInfo.affSeq + SelectedExternOrder.Exordercode;
                        reqData.companyType = 6;
                        reqData.fixedCode = PosMain.Instance().system.Fixedcode;
                        reqData.storeCode = global::EVTELIN.Common.Utility.Util.PosInfo.affSeq.ToString();
                        // int.Parse and DateTime.Parse throw on text they cannot read, and these
                        // lines run before the try below, so such an exception leaves this
                        // handler; CheckCanDelivery only tests that the strings are non-empty.
                        reqData.totalPayAmt = int.Parse(SelectedExternOrder.Payamount);
                        reqData.deliveryFee = int.Parse(SelectedExternOrder.Deliveryamount);
                        reqData.orderPhoneNo = SelectedExternOrder.Callnum; // API와 궂맞춤 : 주문자 휴대폰번호
                        reqData.destPhoneNo = SelectedExternOrder.Callnum; // API와 궂맞춤 : 고객 휴대폰번호
                        reqData.destJibunAddr = DESTINATIONADDRESS; // API와 궂맞춤 : 고객 지번주소
                        reqData.destJibunDetailAddr = DETAILADDR; // API와 궂맞춤 : 고객 지번상세주소
                        reqData.destRoadAddr = DESTROADADDRESS; // API와 궂맞춤 : 고객 도로명주소
                        reqData.destRoadDetailAddr = DETAILADDR; // API와 궂맞춤 : 고객 도로명상세주소
                        reqData.actualPayAmt = int.Parse(SelectedExternOrder.Payamount);
                        // Pickup time is the value chosen in the request popup.
                        reqData.pickup_in = popup._selectedTimeInSeconds;
                        reqData.menuList = new List<string>();
                        reqData.menuList.Add(SelectedExternOrder.Products);
                        reqData.orderTime = DateTime.Parse(SelectedExternOrder.Ordertime);
                        reqData.toOwner = SelectedExternOrder.Requestmemo;
                        reqData.toRider = "";
                        reqData.deliveryTime = 0;
                        reqData.isEvdanorOrder = 1;
                        try
                        {
                            // The request window is closed before the call goes out, and the
                            // result arrives later in the callback.
                            Dispatcher.Invoke(new Action(() => cup.Close()));
                            ServerAPIHandler.ServerSendCallAsync<requestOrderDelivery_Res>(ServerAPIHandler.SERVERAPIName.API_REQ_ORDERDELIVERY, reqData, (result) =>
                            {
                                returnstring = returnstring + result.resultMsg;

                                // SelectedExternOrder is read when the callback runs, not when the
                                // request was built, and on success its Exorderseq is passed to
                                // App.OrderPage.UpdateExternOrderStatus with status 1.
                                if (ServerAPIHandler.isSuccess(result.resultCode))
                                {
                                    App.OrderPage.UpdateExternOrderStatus(SelectedExternOrder.Exorderseq, "모든오더", 1);
                                }
                                else
                                {
                                    // Failures are shown through the main window's error popup,
                                    // invoked on the application dispatcher.
                                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                        delegate()
                                        {
                                            ((PosMain)Application.Current.MainWindow).showErrorPopup(result.resultMsg, result.resultCode);
                                        }
                                    ));
                                }
                            }, null, true, false);
                        }
                        catch (Exception ex)
                        {
                            App.CallSentryMessageSend(this, ex.Message);
                        }

                    };

                    popup.CancelClicked += (s, args) => Dispatcher.Invoke(new Action(() => cup.Close()));

                    cup.ShowDialog();
                }
                else if (SelectedExternOrder.Status >= -1 && SelectedExternOrder.Status <= 5)
                {
                    var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "적합한 주문정보가 아닙니다.");
                    var window = Window.GetWindow(this);
                    popup_.Owner = window;
                    popup_.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The five filter buttons set NowStatus to -2, 0, 2, 5 and -1 and reload; NowType stays as
        /// the current tab set it.
        /// </summary>
        public void RadioButton1_Click(object sender, RoutedEventArgs e)
        {
            NowStatus = -2;
            GetExternOrderList();
        }

        public void RadioButton2_Click(object sender, RoutedEventArgs e)
        {
            NowStatus = 0;
            GetExternOrderList();
        }

        public void RadioButton3_Click(object sender, RoutedEventArgs e)
        {
            NowStatus = 2;
            GetExternOrderList();
        }

        public void RadioButton4_Click(object sender, RoutedEventArgs e)
        {
            NowStatus = 5;
            GetExternOrderList();
        }

        public void RadioButton5_Click(object sender, RoutedEventArgs e)
        {
            NowStatus = -1;
            GetExternOrderList();
        }

        /// <summary>
        /// Increments the receipt counter kept on PosMain and uses it in the order code, which is
        /// Saledate followed by the counter padded to five digits, so a counter of 7 appends 00007.
        /// Exorderseq starts at 0 and is replaced by the value InsertExternOrderData returns before
        /// the upload. New orders start at status 0, and the list is not refreshed here.
        /// </summary>
        public void InsertExternOrder(int ordertype, string ordertime, string callnum, string address, string requestmemo, string payamount, string products, string deliveryamount
            , string ordernumber, string deliverynumber )
        {
            var POSMAIN = PosMain.Instance();
            ExternOrder externorder;
            var receiptno = POSMAIN.ExternReceiptno + 1;
            POSMAIN.ExternReceiptno = receiptno;

            externorder = new ExternOrder()
            {
                Exorderseq = 0
                ,
                Exordercode = PosMain.Instance().Saledate + String.Format("{0:D5}", PosMain.Instance().ExternReceiptno)
                ,
                Saleseq = PosMain.Instance()._currentPosSale.SaleSeq
                ,
                Ordertype = ordertype
                ,
                Ordertime = ordertime
                ,
                Callnum = callnum
                ,
                Address = address
                ,
                Requestmemo = requestmemo
                ,
                Payamount = payamount
                ,
                Products = products
                ,
                Deliveryamount = deliveryamount
                ,
                Comname = ""
                ,
                Ordernumber = ordernumber
                ,
                Deliverynumber = deliverynumber
                ,
                Status = 0
                ,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                ,
                Mod_date = ""
            };

            externorder.Exorderseq = SQLite.Instance().DaoExternOrder.InsertExternOrderData(externorder.Exordercode, externorder.Saleseq
                , externorder.Ordertype, externorder.Ordertime, externorder.Callnum, externorder.Address, externorder.Requestmemo
                , externorder.Payamount, externorder.Products, externorder.Deliveryamount, externorder.Comname
                , externorder.Ordernumber, externorder.Deliverynumber, externorder.Status);

            ServerAPIHandler.UploadPOSExternOrder(new List<ExternOrder> { externorder });
        }
        /// <summary>
        /// Writes the edited fields to SQLite, copies them onto the same object so the in-memory
        /// order matches the stored row, then uploads it. Products, Ordernumber, Deliverynumber and
        /// Status are left unchanged by this method.
        /// </summary>
        public void UpdateExternOrder(ExternOrder externOrder, int ordertype, string ordertime, string callnum, string address, string requestmemo
            , string payamount, string deliveryamount)
        {
            SQLite.Instance().DaoExternOrder.UpdateExternOrderData(externOrder.Exorderseq, ordertype, ordertime, callnum, address, requestmemo
                , payamount, deliveryamount);
            externOrder.Ordertype = ordertype;
            externOrder.Ordertime = ordertime;
            externOrder.Callnum = callnum;
            externOrder.Address = address;
            externOrder.Requestmemo = requestmemo;
            externOrder.Payamount = payamount;
            externOrder.Deliveryamount = deliveryamount;

            ServerAPIHandler.UploadPOSExternOrder(new List<ExternOrder> { externOrder });
        }

        /// <summary>
        /// Goes back to the all tab with no status filter, checks the matching controls and
        /// reloads, all on the dispatcher; errors are written through MakeLog rather than
        /// App.CallSentryMessageSend.
        /// </summary>
        public void AddAndRefresh()
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    NowType = -1;
                    NowStatus = -2;
                    tiAll.IsSelected = true;
                    rbAll.IsChecked = true;
                    GetExternOrderList();
                }));
            }
            catch (Exception ex)
            {
                MakeLog.MakeLogString($"AddAndRefresh Error{ex.ToString()}");
            }
        }

        /// <summary>
        /// Changes the selected order's status in memory and in SQLite, switches the view to that
        /// status, reloads and uploads the order. NowStatus takes the exact status, so status 1
        /// filters on 1 and, through the 1-to-0 branch in GetExternOrderList, also shows 0, the
        /// same orders rbOrderGet shows.
        /// </summary>
        public void UpdateExternOrderStatus(int status)
        {
            if (SelectedExternOrder == null)
            {
                ShowErrorPopup();
                return;
            }
            SelectedExternOrder.Status = status;
            SQLite.Instance().DaoExternOrder.UdateExternOrderStatus(SelectedExternOrder.Exorderseq, SelectedExternOrder.Comname, status);

            NowStatus = status;
            List<ExternOrder> orders = new List<ExternOrder>();
            orders.Add(SelectedExternOrder);

            // Checks the radio button for the group the status falls in; setting IsChecked in code
            // raises no Click event, so the reload happens through the explicit call below.
            switch (status)
            {
                case -1:
                    rbOrderCancel.IsChecked = true;
                    break;
                case 0:
                case 1:
                    rbOrderGet.IsChecked = true;
                    break;
                case 2:
                case 3:
                case 4:
                    rbDeliverying.IsChecked = true;
                    break;
                case 5:
                    rbDeliveryEnd.IsChecked = true;
                    break;
            }
            GetExternOrderList();
            ServerAPIHandler.UploadPOSExternOrder(orders);
        }
        /// <summary>
        /// Keeps the order of the list item that raised the event; if its content is not an
        /// ExternOrder, the previous selection stays. Nothing shown clears SelectedExternOrder on
        /// reload or unselect, so it keeps the last order selected.
        /// </summary>
        private void PagedExternOrderList_Selected(object sender, RoutedEventArgs e)
        {
            var selectedItem = (e.Source as ListBoxItem).Content as ExternOrder;

            if (selectedItem != null)
            {
                SelectedExternOrder = selectedItem;
            }
        }

        private void PagedExternOrderList_Unselected(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// True only when a selection exists and all six strings the delivery request reads are
        /// non-empty; it does not check that they parse.
        /// </summary>
        public bool CheckCanDelivery()
        {
            if (SelectedExternOrder == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(SelectedExternOrder.Ordertime) ||
                String.IsNullOrEmpty(SelectedExternOrder.Address) ||
                String.IsNullOrEmpty(SelectedExternOrder.Callnum) ||
                String.IsNullOrEmpty(SelectedExternOrder.Payamount) ||
                String.IsNullOrEmpty(SelectedExternOrder.Products) ||
                String.IsNullOrEmpty(SelectedExternOrder.Deliveryamount))
            {
                return false;
            }

            return true;
        }

        public void ShowErrorPopup()
        {
            var popup_ = new Veldevel.Views.Popups.CommonPopup("경고", "선택된 주문정보가 없습니다.");
            var window = Window.GetWindow(this);
            popup_.Owner = window;
            popup_.ShowDialog();
        }

        /// <summary>
        /// Each tab sets the order-type filter passed to the query (-1 for all, 1 for tidelivery, 0
        /// for tipickup), resets the status filter to -2, checks rbAll and reloads; if none of the
        /// three tabs is selected, nothing happens.
        /// </summary>
        private void tcTopPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tiAll.IsSelected)
            {
                NowType = -1;
                NowStatus = -2;
                rbAll.IsChecked = true;
                GetExternOrderList();
            }
            else if (tidelivery.IsSelected)
            {
                NowType = 1;
                NowStatus = -2;
                rbAll.IsChecked = true;
                GetExternOrderList();
            }
            else if (tipickup.IsSelected)
            {
                NowType = 0;
                NowStatus = -2;
                rbAll.IsChecked = true;
                GetExternOrderList();
            }
        }
    }
}
