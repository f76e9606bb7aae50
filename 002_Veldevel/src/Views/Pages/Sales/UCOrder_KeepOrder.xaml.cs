/*
 * Shows the held orders for the order page and opens a detail popup for the chosen one. On load,
 * KeepOrderList is rebuilt from SQLite's DaoOrderWait: rows are numbered from 1 and the raw
 * OrderWait records are kept in waitorderlist. Selecting a row stores it in keeporderModel.
 * ShowKeepOrderDetailPopup matches that row back to its OrderWait by OrderWaitSeq, turns the
 * stored SalesList into OrderMenuModel items and shows them in a modal ControlPopup. Saving there
 * closes the popup, hides the sales sub-view and sets the record's wait status to "1".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veldevel.ViewModel.Sales;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Veldevel.Views.Popups;
using Veldevel.ViewModel;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json.Linq;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOrder_KeepOrder.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_KeepOrder : UserControl, INotifyPropertyChanged
    {
        #region # Declare
        /// <summary>
        /// Rows for the held-order list. Each rebuild assigns a new collection through
        /// KeepOrderList, so bindings get the change notice.
        /// </summary>
        private ObservableCollection<KeepOrderModel> _keepOrderList;
        /// <summary>
        /// Scroll-button enable flags, kept in step with the list by KeepOrderList_ScrollChanged.
        /// </summary>
        private bool _canScrollUp;
        private bool _canScrollDown;

        /// <summary>
        /// Created on the first read of CommandBack and reused afterwards.
        /// </summary>
        private ICommand _backCmd;

        #endregion
        #region # Public Properties

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<KeepOrderModel> KeepOrderList { get => _keepOrderList ; set { _keepOrderList = value; OnPropertyChanged(nameof(KeepOrderList)); } }
        public bool CanScrollUp { get => _canScrollUp; set { _canScrollUp = value; OnPropertyChanged(nameof(CanScrollUp)); } }
        public bool CanScrollDown { get => _canScrollDown; set { _canScrollDown = value; OnPropertyChanged(nameof(CanScrollDown)); } }

        public ICommand CommandBack => _backCmd ?? (_backCmd = new RelayCommand2(() => BackCommand()));

        // 부모 클래스의 참조를 저장하기 위한 속성
        private OrderPage _orderPage { get; set; }

        /// <summary>
        /// Raw OrderWait records from the last MakeKeepOrderList call. ShowKeepOrderDetailPopup
        /// finds the selected row here, and its save handler removes it.
        /// </summary>
        public List<OrderWait> waitorderlist { get; set; }

        /// <summary>
        /// Row last selected in the list, or null; ShowKeepOrderDetailPopup refuses to open without
        /// one.
        /// </summary>
        public KeepOrderModel keeporderModel { get; set; }

        #endregion

        #region # 생성자
        /// <summary>
        /// DataContext is the control itself so its bindings reach these properties. This
        /// constructor leaves _orderPage null, so BackCommand only resets the button flags.
        /// </summary>
        public UCOrder_KeepOrder()
        {
            
            InitializeComponent();

            DataContext = this;
            Loaded += UCKeepOrder_Loaded;
        }

        /// <summary>
        /// Keeps the parent OrderPage so BackCommand can hand the back step to it.
        /// </summary>
        public UCOrder_KeepOrder(OrderPage parent)
        {
            InitializeComponent();

            DataContext = this;
            _orderPage = parent;
            Loaded += UCKeepOrder_Loaded;
        }

        #endregion

        #region # 초기 함수
        private void UCKeepOrder_Loaded(object sender, RoutedEventArgs e)
        {
            KeepOrderList = new ObservableCollection<KeepOrderModel>
            {
                new KeepOrderModel() { Seq = 1, OrderCode = "11111",OrderDate = "2023-06-30 12:30", OrderPrice=30000,ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 2, OrderCode = "22222", OrderDate = "2023-06-30 12:30", OrderPrice = 30000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 3, OrderCode = "33333", OrderDate = "2023-06-30 12:30", OrderPrice =20000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 4, OrderCode = "44444", OrderDate = "2023-06-30 12:30", OrderPrice = 30000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 5, OrderCode = "55555", OrderDate = "2023-06-30 12:30", OrderPrice = 20000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 6, OrderCode = "66666", OrderDate = "2023-06-30 12:30", OrderPrice =30000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 7, OrderCode = "77777", OrderDate = "2023-06-30 12:30", OrderPrice = 20000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 7, OrderCode = "77777", OrderDate = "2023-06-30 12:30", OrderPrice = 20000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 7, OrderCode = "77777", OrderDate = "2023-06-30 12:30", OrderPrice = 20000, ReceivedPrice = 0 },
                new KeepOrderModel() { Seq = 7, OrderCode = "77777", OrderDate = "2023-06-30 12:30", OrderPrice = 20000, ReceivedPrice = 0 },
            };
            
            // MakeKeepOrderList assigns a new collection, so the rows set just above are replaced
            // by the database contents.
            MakeKeepOrderList();
        }


        #endregion
        #region # Event
        /// <summary>
        /// Sets both button-group flags on App.OrderPage, and their _old copies, to true, then lets
        /// the parent page run its own BackCommand if a parent was given.
        /// </summary>
        private void BackCommand()
        {
            App.OrderPage.IsVertButtonsEnable = App.OrderPage._oldIsVertButtonsEnable = true;
            App.OrderPage.IsHorzButtonsEnable = App.OrderPage._oldIsHorzButtonsEnable = true;
            _orderPage?.BackCommand();
        }

        /// <summary>
        /// Up is enabled once scrolled past the top; down stays enabled until the viewport's bottom
        /// reaches the extent. Example: ViewportHeight 5, ExtentHeight 10, VerticalOffset 5 gives 5
        /// + 5 = 10, not below 10, so CanScrollDown becomes false. Content that fits
        /// (ScrollableHeight 0) disables both.
        /// </summary>
        private void KeepOrderList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewr = e.OriginalSource as ScrollViewer;
            if (scrollViewr.ScrollableHeight > 0)
            {
                if (scrollViewr.VerticalOffset > 0)
                {
                    CanScrollUp = true;
                    if (scrollViewr.ViewportHeight + scrollViewr.VerticalOffset < scrollViewr.ExtentHeight)
                    {
                        CanScrollDown = true;
                    }
                    else
                    {
                        CanScrollDown = false;
                    }
                }
                else
                {
                    CanScrollUp = false;
                    CanScrollDown = true;
                }

            }
            else
            {
                CanScrollDown = false;
                CanScrollUp = false;
            }
        }

        /// <summary>
        /// Moves lbKeepOrder's inner ScrollViewer up by one unit of vertical offset; does nothing
        /// if none is found.
        /// </summary>
        private void KeepOrderList_ScrollUp(object sender, RoutedEventArgs e)
        {
            var scr = ViewHelper.GetDescendantByType(this.lbKeepOrder, typeof(ScrollViewer)) as ScrollViewer;
            if (scr != null)
            {
                scr.ScrollToVerticalOffset(scr.VerticalOffset - 1);
            }
        }

        /// <summary>
        /// Mirror of KeepOrderList_ScrollUp, moving one unit down.
        /// </summary>
        private void KeepOrderList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var scr = ViewHelper.GetDescendantByType(this.lbKeepOrder, typeof(ScrollViewer)) as ScrollViewer;
            if (scr != null)
            {
                scr.ScrollToVerticalOffset(scr.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Records the row whose ListBoxItem raised Selected; content that is not a KeepOrderModel
        /// clears the choice.
        /// </summary>
        private void KeepOrderList_Selected(object sender, RoutedEventArgs e)
        {
            ListBoxItem item = e.Source as ListBoxItem;

            var selected = item.Content as KeepOrderModel;

            if (selected != null)
            {
                keeporderModel = selected;
            }
            else
            {
                keeporderModel = null;
            }
        }

        private void KeepOrderList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void btnKeepOrderDetailOpen_Click(object sender, RoutedEventArgs e)
        {
            ShowKeepOrderDetailPopup();
        }
        #endregion

        #region # function 1
        /// <summary>
        /// Rebuilds KeepOrderList from the wait-order rows returned for a newly constructed
        /// TableInfo. On a null result the list stays empty and waitorderlist is null.
        /// </summary>
        public void MakeKeepOrderList()
        {
            int no = 0;
            // 대기DB에서 현재 TableSeq 조회
            no = 1;
            KeepOrderList = new ObservableCollection<KeepOrderModel>();
            TableInfo tableinfo = new TableInfo();
            waitorderlist = SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(tableinfo);

            if(waitorderlist == null)
            {
                return;
            }

            foreach (var item in waitorderlist)
            {

                // Seq numbers the rows 1, 2, 3 in query order. OrderSeq holds OrderWaitSeq as
                // text, the key later used to find the record again. OrderCode is not set here.
                KeepOrderModel keepOrder = new KeepOrderModel()
                {
                    Seq = no++,
                    OrderSeq = item.OrderWaitSeq.ToString(),
                    OrderDate = item.Add_date,
                    OrderPrice = item.TotalPrice,
                    ReceivedPrice = 0
                };
                KeepOrderList.Add(keepOrder);
            }
        }

        #endregion
        /// <summary>
        /// Opens the detail popup for keeporderModel, or warns and returns if no row is selected.
        /// Nothing is shown when no OrderWait matches the selected OrderSeq.
        /// </summary>
        public void ShowKeepOrderDetailPopup()
        {
            if(keeporderModel == null)
            {
                var owner = Window.GetWindow(this);

                CommonPopup popup = new CommonPopup("경고", $"대기 주문이 선택되어 있지 않습니다.")
                {
                    Owner = owner
                };
                popup.ShowDialog();
                return;
            }

            var keepOrderDetailPopup = new UCOrder_KeepOrderDetailPopup();

            List<OrderWait> orderWaits = waitorderlist.Where(x => x.OrderWaitSeq.ToString() == keeporderModel.OrderSeq).ToList();
            if (orderWaits != null && orderWaits.Any())
            {

                // The stored SalesList is passed through PosMain.getAESDecString, and the result
                // is parsed as JSON into OrderMenuModel items. Only the first matching record is
                // used.
                string salesList = PosMain.getAESDecString(orderWaits[0].SalesList);
                keepOrderDetailPopup.KeepOrderItemList = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(salesList);
                keepOrderDetailPopup.OrderCode = keeporderModel.OrderCode;
                keepOrderDetailPopup.DataContext = this.DataContext;


                // The detail view is hosted in the ControlPopup's rootGrid and shown modally; the
                // handlers below close it.
                var cup = new Veldevel.Views.Popups.ControlPopup(null);
                cup.rootGrid.Children.Add(keepOrderDetailPopup);
                cup.DataContext = this;

                // On save, the dialog is closed on the UI thread, the order page's sales sub-view
                // is hidden, and the record is dropped from waitorderlist. Its wait status is then
                // set to "1" in SQLite.
                keepOrderDetailPopup.SaveClicked += (s, args) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        cup.Close();
                    }));                    

                    App.OrderPage.IsShowSalesSub = false;

                    waitorderlist.RemoveAll(x => x.OrderWaitSeq.ToString() == keeporderModel.OrderSeq);

                    SQLite.Instance().DaoOrderWait.UpdateOrderWaitStatusByOrderWait(orderWaits[0], "1");
                };
                // Cancel only closes the dialog and leaves the record and both lists as they were.
                keepOrderDetailPopup.CancelClicked += (s, args) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        cup.Close();
                    }));
                };

                cup.ShowDialog();
            }
        }

        



    }
}
