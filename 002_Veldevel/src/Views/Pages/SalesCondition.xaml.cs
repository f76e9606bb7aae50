/*
 * Hosts the sales-management tab control and guards two of its tabs. A preview mouse handler finds
 * the TabItem under the click. For the settlement tab, it blocks entry when the business day is
 * not open or unpaid orders remain. For the closing-cancel tab, it blocks entry when no finished
 * day exists or a day is open. Blocking sets Handled so the click never reaches the tab and shows
 * a modal popup owned by the PosMain window; most blocking paths also force the first tab back.
 * SetChange lets other code switch tabs by index.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Veldevel.Common;
using Veldevel.Views.Pages.SalesConditions;

namespace Veldevel.Views.Pages
{
    public partial class SalesManagement : Page
    {
        /// <summary>
        /// Holds the most recently shown warning popup; each guard replaces it with a new instance.
        /// </summary>
        private Veldevel.Views.Popups.CommonPopup commonPopup;

        private int _shopType;
        private ICommand _closeCmd;


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public int ShopType
        {
            get { return _shopType; }
            set
            {
                if (_shopType != value)
                {
                    _shopType = value;
                    OnPropertyChanged("ShopType");
                }
            }
        }
        /// <summary>
        /// Created once on first access and reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand CommandClose
        {
            get { return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand)); }
        }
        public void CloseCommand()
        {
            // Navigates forward to the shared main page instead of going back through the journal.
            NavigationService.Navigate(App.MainViewModel.mainPage);
        }
        public SalesManagement()
        {
            InitializeComponent();
            DataContext = this;

            mainTabControl.PreviewKeyDown += mainTabControl_PreviewKeyDown;//tap이동시 backspace 키 
            mainTabControl.PreviewMouseDown += mainTabControl_PreviewMouseDown;//tap이동 
            // Copied once at construction, so later changes in the system settings are not
            // reflected here.
            ShopType = PosMain.Instance().system.Shoptype;

        }

        /// <summary>
        /// Opens with the tab at the given index preselected. This overload attaches only the mouse
        /// guard, not the Backspace key handler, and leaves ShopType at 0.
        /// </summary>
        public SalesManagement(int value)
        {
            InitializeComponent();
            this.DataContext = this;
            mainTabControl.PreviewMouseDown += mainTabControl_PreviewMouseDown;//tap이동 
            mainTabControl.SelectedIndex = value;
        }

        private void mainTabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallowing Backspace while a tab header has focus keeps the key from acting on the
            // tab control.
            if (CheckTextFocused() && e.Key == Key.Back) e.Handled = true;
        }
        /// <summary>
        /// Maps 0 to summary, 1 to cash in/out, 2 to settlement and 3 to closing cancel; any other
        /// value leaves the selection unchanged. Case 2 resets the settlement view on the
        /// App.SalesManagement instance, which need not be this page object.
        /// </summary>
        public void SetChange(int value)
        {
            switch (value)
            {
                case 0: rbSalesSummary.IsSelected = true; break;
                case 1: rbInOutCash.IsSelected = true; break;
                case 2:
                    {
                        App.SalesManagement.UCCloseSalesViewTab.SetCloseSalesViewIndex();
                        App.SalesManagement.UCCloseSalesViewTab.ShowDefaultPage();
                        rbCloseSalesViewTab.IsSelected = true;
                        break;
                    }

                case 3: rbSaleCloseCancel.IsSelected = true; break;
            }
        }

        private void mainTabControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tabControl = sender as TabControl;
            var wtf = e.OriginalSource as FrameworkElement;

            if (tabControl != null && wtf != null)
            {
                // OriginalSource is usually a visual nested inside a header or content, so the
                // tree is walked upward to the owning TabItem. Clicks outside any item yield null
                // and pass through untouched.
                var tabItem = FindParent<TabItem>(wtf);

                if (tabItem != null)
                {
                    // Matching is on the header text, so changing that header in the markup
                    // disables this guard.
                    if (tabItem.Header.ToString() == "마감정산")
                    {
                        // Becomes true when unpaid orders exist. For shop type 0 that means
                        // in-memory sales on the order page; for any other type it means pending
                        // rows returned from the order-wait table.
                        var tempFlag = false;
                        Window wnd;
                        if (PosMain.Instance().system.Shoptype == 0)
                        {
                            if (App.OrderPage.SalesList.Count > 0)
                            {
                                tempFlag = true;
                            }
                            else tempFlag = false;
                        }
                        else
                        {
                            var itemsWait = Database.SQLite.Instance().DaoOrderWait.GetWaitSalesListByOrderDefer();
                            if (itemsWait != null && itemsWait.Count > 0)
                                tempFlag = true;
                            else tempFlag = false;
                        }


                        // An empty sale date or a sale sequence of 0 both count as not open. This
                        // check runs before the unpaid-order check, so a day that is not open
                        // reports only the not-open message.
                        if (PosMain.Instance().Saledate == "" || PosMain.Instance()._currentPosSale.SaleSeq == 0) //개점전일때 
                        {
                            // Setting Handled in the preview phase stops the TabItem from
                            // selecting itself.
                            e.Handled = true;
                            // The handler already runs on the UI thread, so Invoke executes at
                            // once and the first tab is selected before the popup opens.
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                               {
                                   tabControl.SelectedIndex = 0;
                               }));

                            wnd = Window.GetWindow(PosMain.Instance());
                            commonPopup = new Popups.CommonPopup("마감 정산", "개점되지 않았습니다.\n  영업현황으로 돌아갑니다.");

                            commonPopup.Owner = wnd;
                            commonPopup.ShowDialog();

                            return;
                        }
                        else if (tempFlag)
                        {
                            // Unlike the not-open case, the currently selected tab stays selected
                            // here.
                            e.Handled = true;
                            wnd = Window.GetWindow(PosMain.Instance());
                            commonPopup = new Popups.CommonPopup("경고", "미 결제된 주문이 있습니다.\n마감이 불가능합니다.");

                            commonPopup.Owner = wnd;
                            commonPopup.ShowDialog();

                            return;
                        }

                        // Reached only when the day is open and no unpaid orders exist. The
                        // settlement view is reset to its default page before the tab switches.
                        UCCloseSalesViewTab.SetCloseSalesViewIndex();
                        UCCloseSalesViewTab.ShowDefaultPage();
                    }
                    else if (tabItem.Header.ToString() == "마감취소")
                    {
                        // Null when the query returns null or no rows, meaning no finished day is
                        // recorded.
                        var lastFinishedPosSaleInfo = Database.SQLite.Instance().DaoPosSale.LastFinishedPosSaleInfo()?.FirstOrDefault() ?? null;
                        if (lastFinishedPosSaleInfo == null)
                        {
                            e.Handled = true;
                            Window wnd = Window.GetWindow(PosMain.Instance());
                            commonPopup = new Popups.CommonPopup("마감 취소", "마감 정보가 없습니다.\n 영업현황으로 돌아갑니다.");

                            commonPopup.Owner = wnd;
                            commonPopup.ShowDialog();
                            // In this branch the popup is shown first, and the first tab is
                            // selected only after the popup closes.
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                            {
                                tabControl.SelectedIndex = 0;
                            }));
                            return;
                        }

                        // Either a non-empty sale date or a nonzero sale sequence counts as open,
                        // the inverse of the settlement check. Execution falls out of the handler
                        // afterward since nothing follows.
                        if (PosMain.Instance().Saledate != "" || PosMain.Instance()._currentPosSale.SaleSeq != 0)
                        {
                            e.Handled = true;
                            Window wnd = Window.GetWindow(PosMain.Instance());
                            commonPopup = new Popups.CommonPopup("마감 취소", "현재 개점중입니다.\n 마감취소할 수 없습니다.\n영업현황으로 돌아갑니다.");

                            commonPopup.Owner = wnd;
                            commonPopup.ShowDialog();


                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                               {
                                   tabControl.SelectedIndex = 0;
                               }));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Walks VisualTreeHelper parents upward from child and returns the first ancestor of type
        /// T, excluding child itself. It returns null when the root is reached without a match.
        /// </summary>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {

            var parentObject = VisualTreeHelper.GetParent(child);

            while (parentObject != null && !(parentObject is T))
                parentObject = VisualTreeHelper.GetParent(parentObject);

            return (T)parentObject;
        }
        public bool CheckTextFocused()
        {
            // Returns true when keyboard focus is on one of the four tab items; the key handler
            // swallows Backspace in exactly that case.
            if (rbSalesSummary.IsFocused || rbInOutCash.IsFocused || rbCloseSalesViewTab.IsFocused || rbSaleCloseCancel.IsFocused) return true;
            return false;
        }
    }
}
