/*
 * Sales screen frame that hosts a shop-type-specific order page through CurrentSalesPage and shows
 * the clock, an auto-finish countdown and blinking smart-order and external-order indicators. It
 * is its own DataContext, so the XAML binds directly to CurrentSalesPage, ShopType and the three
 * commands. Timers poll state held on PosMain.Instance() and redraw named elements on each tick,
 * while the Loaded handler picks the inner page and decides which order buttons are visible. Key
 * handlers swallow F5, and swallow Backspace unless a text field on the order or receipt-search
 * views has focus.
 */
using Veldevel.Common;
using Veldevel.Enums;
using Veldevel.Views.Popups;
using EVTELIN.Common.Utility;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// Interaction logic for SalesPage.xaml
    /// </summary>
    public partial class SalesPage : Page, INotifyPropertyChanged
    {
        Window _parent = null;

        #region Member Variable

        /// <summary>
        /// Backing field for CurrentSalesPage; changing it through the property raises a
        /// notification so the bound view swaps pages.
        /// </summary>
        private Page _currentSalesPage;

        /// <summary>
        /// Starts at 10 ms so the first clock update happens almost at once, after which Timer_Tick
        /// slows it to one second.
        /// </summary>
        private DispatcherTimer CurrentDatetimer;

        private ICommand _closeCmd;
        
        private ICommand _smartOrderCmd;

        private ICommand _externOrderCmd;

        /// <summary>
        /// Only created for smart-order merchants, so it stays null for every other shop.
        /// </summary>
        private DispatcherTimer SmartOrderCountTimer;
        
        /// <summary>
        /// Always created; its tick checks ExternOrderTimerUse and the button's visibility itself.
        /// </summary>
        private DispatcherTimer ExternOrderCountTimer;

        /// <summary>
        /// 상점 타입 0:포스1,1:예약테이블,2:골프테이블
        /// </summary>
        private int _shopType;

        #endregion

        #region public Properity

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises a notification on every set, even for the same page; SetShoptype avoids
        /// reassigning when the page type already matches.
        /// </summary>
        public Page CurrentSalesPage
        {
            get { return _currentSalesPage; }
            set
            {
                _currentSalesPage = value;
                OnPropertyChanged("CurrentSalesPage");
            }
        }

        public ICommand CommandClose
        {
            get
            {
                // Creates the command on first read and returns that same instance on later reads;
                // CommandSmartOrder and CommandExternOrder follow the same pattern.
                return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand));
            }
        }

        /// <summary>
        /// 스마트오더
        /// </summary>
        public ICommand CommandSmartOrder
        {
            get
            {
                return _smartOrderCmd ?? (_smartOrderCmd = new RelayCommand2(SmartOrderCommand));
            }
        }

        /// <summary>
        /// 웨이팅 주문
        /// </summary>
        public ICommand CommandExternOrder
        {
            get
            {
                return _externOrderCmd ?? (_externOrderCmd = new RelayCommand2(ExternOrderCommand));
            }
        }

        /// <summary>
        /// 상점 타입 0:포스1,1:예약테이블,2:골프테이블
        /// </summary>
        public int ShopType
        {
            get { return _shopType; }
            set
            {
                // Notifies only on a real change, so setting the same shop type again on each load
                // raises no event.
                if (_shopType != value)
                {
                    _shopType = value;
                    OnPropertyChanged("ShopType");
                }
            }
        }

        #endregion
        #region Timer

        /// <summary>
        /// 시간 표시용 타이머
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // The 10 ms interval only exists before the first tick, so this switch runs once: 10
            // ms, then 1 s for every later tick.
            if (CurrentDatetimer.Interval == TimeSpan.FromMilliseconds(10))
            {
                CurrentDatetimer.Interval = TimeSpan.FromSeconds(1);
            }

            // The "ddd" pattern adds the abbreviated weekday name from the current culture in
            // parentheses after the date.
            tbCurDate.Text = DateTime.Now.ToString("yyyy.MM.dd(ddd)");

            tbCurTime.Text = DateTime.Now.ToString("HH:mm");

            // A non-empty remaining-time string means an auto-finish countdown is active; its text
            // is copied as is.
            if(PosMain.Instance()._remainingAutofinish != string.Empty) // 마감 남은 시간 표시
            {
                AutofinishtimeGrid.Visibility = Visibility.Visible;

                tbAutofinishtime.Text = PosMain.Instance()._remainingAutofinish;

                // Brushes are recreated each time, so the state is read by comparing colours:
                // white becomes yellow (255, 243, 135), the next tick back to white, which gives a
                // one-second blink.
                if(AutofinishtimeSub1.Background is SolidColorBrush brush && brush.Color == Colors.White)
                {
                    AutofinishtimeSub1.Background = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                    AutofinishtimeSub2.Stroke = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                    AutofinishtimeSub2.Fill = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                }
                else
                {
                    AutofinishtimeSub1.Background = new SolidColorBrush(Colors.White);
                    AutofinishtimeSub2.Stroke = new SolidColorBrush(Colors.White);
                    AutofinishtimeSub2.Fill = new SolidColorBrush(Colors.White);
                }
            }
            else
            {
                // With no countdown the panel is hidden and reset to yellow, so when a countdown
                // starts the first visible tick switches it to white.
                AutofinishtimeGrid.Visibility = Visibility.Collapsed;
                AutofinishtimeSub1.Background = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                AutofinishtimeSub2.Stroke = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                AutofinishtimeSub2.Fill = new SolidColorBrush(Color.FromRgb(255, 243, 135));
            }
        }

        private void SmartOrderCountTimer_Tick(object sender, EventArgs e)
        {
            // Blinks every 500 ms only while orders are waiting and the smart-order button is
            // shown; otherwise the border is held white.
            if (PosMain.Instance()._smartOrderCount != 0 && btnSmartOrder.Visibility == Visibility.Visible) // 대기건수 존재 & 스마트오더 기능 On
            {
                if(SmartOrderBorder.Background is SolidColorBrush brush && brush.Color == Colors.White)
                {
                    SmartOrderBorder.Background = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                }
                else
                {
                    SmartOrderBorder.Background = new SolidColorBrush(Colors.White);
                }
            }
            else
            {
                SmartOrderBorder.Background = new SolidColorBrush(Colors.White);
            }

            // The count text is refreshed on every tick, even when it is zero or the button is
            // hidden.
            tbWaitOrderCount.Text = PosMain.Instance()._smartOrderCount.ToString();
        }

        /// <summary>
        /// 외부주문 대기건수 카운트
        /// </summary>
        private void ExternOrderCountTimer_Tick(object sender, EventArgs e)
        {
            // Unlike the smart-order tick, this blinks on a flag rather than a count and writes no
            // count text.
            if (PosMain.Instance().ExternOrderTimerUse && btnExternalOrder.Visibility == Visibility.Visible) // 타이머 사용 여부
            {
                if(ExternalOrderBorder.Background is SolidColorBrush brush && brush.Color == Colors.White)
                {
                    ExternalOrderBorder.Background = new SolidColorBrush(Color.FromRgb(255, 243, 135));
                }
                else
                {
                    ExternalOrderBorder.Background = new SolidColorBrush(Colors.White);
                }
            }
            else
            {
                ExternalOrderBorder.Background = new SolidColorBrush(Colors.White);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run before the timers start, because every tick handler writes
        /// to named elements created by it.
        /// </summary>
        public SalesPage(Window parent)
        {
            _parent = parent;

            InitializeComponent();

            DataContext = this;

            CurrentDatetimer = new DispatcherTimer();
            CurrentDatetimer.Interval = TimeSpan.FromMilliseconds(10);
            CurrentDatetimer.Tick += new EventHandler(Timer_Tick);
            CurrentDatetimer.Start();

            // Non-merchants get no smart-order timer, so SmartOrderCountTimer_Tick never runs for
            // them.
            if(Util.PosInfo.IsSmartOrderMerchant)
            {
                SmartOrderCountTimer = new DispatcherTimer();
                SmartOrderCountTimer.Interval = TimeSpan.FromMilliseconds(500);
                SmartOrderCountTimer.Tick += new EventHandler(SmartOrderCountTimer_Tick);
                SmartOrderCountTimer.Start();
            }

            ExternOrderCountTimer = new DispatcherTimer();
            ExternOrderCountTimer.Interval = TimeSpan.FromMilliseconds(500);
            ExternOrderCountTimer.Tick += new EventHandler(ExternOrderCountTimer_Tick);
            ExternOrderCountTimer.Start();

            // Page selection and button visibility wait until Loaded, so they are set again each
            // time the page is shown.
            Loaded += SalesPage_Loaded;

            PreviewKeyDown += SalesPage_PreviewKeyDown;
        }

        /// <summary>
        /// Handled in the tunnelling preview phase so the key is swallowed before child controls or
        /// navigation see it. Backspace is blocked only when neither the order page nor the receipt
        /// search reports focused text, so it can still delete characters in those fields.
        /// </summary>
        private void SalesPage_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F5버튼 키 방지 /////////////////////////////////////////

            if (!App.OrderPage.CheckTextFocused() && !App.UCOrder_ReceiptSearch.CheckTextFocused())
            {
                // 백스페이스키 화면 뒤로가기 방지
                if (e.Key == Key.Back)
                {
                    e.Handled = true;
                }
            }
            if (e.Key == Key.F5)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Maps the current shop type to its shared App page: POS_Store to OrderPage, Reserve_Table
        /// to OrderDeferPage, Golf_Table to GolfTablePage. The type check skips reassigning an
        /// already matching page, and any other value leaves the current page unchanged.
        /// </summary>
        public void SetShoptype()
        {
            if (PosMain.Instance().system.Shoptype == (int)enumShopType.POS_Store)
            {
                if (!(CurrentSalesPage is OrderPage))
                {
                    CurrentSalesPage = App.OrderPage;
                }
            }
            else if(PosMain.Instance().system.Shoptype == (int)enumShopType.Reserve_Table)
            {
                if (!(CurrentSalesPage is OrderDeferPage))
                {
                    CurrentSalesPage = App.OrderDeferPage;
                }
            }
            else if(PosMain.Instance().system.Shoptype == (int)enumShopType.Golf_Table)
            {
                if (!(CurrentSalesPage is GolfTablePage))
                {
                    CurrentSalesPage = App.GolfTablePage;
                }
            }
        }

        #endregion

        private void SalesPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers this page as the main view model's current page each time it loads.
            App.MainViewModel.CurrentPage = this;

            SetShoptype();

            // 테이블 구역 정보에 그룹이 여러개 일수 있으므로
            // 로드 시 첫번째 그룹 선택됨이 발생하도록 한다.

            if (PosMain.Instance().system.Shoptype == (int)enumShopType.Reserve_Table)
            {
                // The section list is reloaded and the first group selected so that
                // group-selection handling runs on load; with no groups nothing is selected.
                App.OrderDeferPage.GetSectionAreaList();

                if (App.OrderDeferPage.lbGroup.Items.Count > 0)
                {
                    App.OrderDeferPage.lbGroup.SelectedIndex = 0;
                }
            }
            else if (PosMain.Instance().system.Shoptype == (int)enumShopType.Golf_Table)
            {
                App.GolfTablePage.GetSectionAreaList();

                if (App.GolfTablePage.lbGroup.Items.Count > 0)
                {
                    App.GolfTablePage.lbGroup.SelectedIndex = 0;
                }
            }


            // Only POS_Store and Reserve_Table shops get order buttons; smart order also needs the
            // merchant flag. Collapsing a button also stops its blink, because the timer ticks
            // check its visibility.
            if (PosMain.Instance().system.Shoptype == (int)enumShopType.POS_Store || PosMain.Instance().system.Shoptype == (int)enumShopType.Reserve_Table)
            {
                if (Util.PosInfo.IsSmartOrderMerchant)
                    btnSmartOrder.Visibility = Visibility.Visible;
                else
                    btnSmartOrder.Visibility = Visibility.Collapsed;

                // 테이블 주문 연동 사용 여부
                btnExternalOrder.Visibility = Visibility.Visible;
            }
            else // 포스매장이 아닌 구분은 스마트오더 못함.
            {
                btnSmartOrder.Visibility = Visibility.Collapsed;
                btnExternalOrder.Visibility = Visibility.Collapsed;
            }

            // Mirrors the system shop type into the bound ShopType property after the page has
            // been chosen.
            ShopType = PosMain.Instance().system.Shoptype;

            if (PosMain.Instance()._currentUserInfo != null)
            {
                spnlCurUser.Visibility = Visibility.Visible;
                // Shows the user as "Name(Userno)", for example a user "Admin" with number 3
                // appears as "Admin(3)".
                tbCurUser.Text = string.Format("{0}({1})", PosMain.Instance()._currentUserInfo.Name, PosMain.Instance()._currentUserInfo.Userno);
            }
            else
            {
                spnlCurUser.Visibility = Visibility.Collapsed;
                tbCurUser.Text = string.Empty;
            }


            // The business name appears only when a sale session exists, meaning a non-empty
            // SaleCode and a SaleSeq other than zero.
            if (PosMain.Instance()._currentPosSale.SaleCode != "" && PosMain.Instance()._currentPosSale.SaleSeq != 0)
            {
                spnlCurPosName.Visibility = Visibility.Visible;
                tbCurPosName.Text = PosMain.Instance().system.Businessnamestring;
            }
            else
            {
                spnlCurPosName.Visibility = Visibility.Collapsed;
                tbCurPosName.Text = string.Empty;
            }
        }

        #region Command Handler

        /// <summary>
        /// 닫기 버튼 이벤트 핸들러
        /// </summary>
        private void CloseCommand()
        {
            // Closing is refused while a payment is under way, either a complex payment control
            // with a total above zero or a pending payment change; a modal popup owned by this
            // window explains why.
            if (App.OrderPage.ucpay_Complex != null && App.OrderPage.PaymentTotalPrice > 0)
            {
                var parentWin = Window.GetWindow(this);
                CommonPopup popup = new CommonPopup("확인", "현재 결제중입니다.\n 결제 완료 후 이용해주세요.")
                {
                    Owner = parentWin
                };
                popup.ShowDialog();
                return;
            }
            if (App.OrderPage.ChangePaymentFlag)
            {
                var parentWin = Window.GetWindow(this);
                CommonPopup popup = new CommonPopup("확인", "현재 결제중입니다.\n 결제 완료 후 이용해주세요.")
                {
                    Owner = parentWin
                };
                popup.ShowDialog();
                return;
            }
            // The order page's own back handling runs before this page navigates back through the
            // frame's journal.
            App.OrderPage.BackCommand();
            NavigationService.GoBack();
        }

        /// <summary>
        /// 스마트오더 버튼 이벤트 핸들러
        /// </summary>
        public void SmartOrderCommand()
        {
            // Opening the smart-order view is refused with the same popup while the order page
            // reports a payment in progress.
            if(App.OrderPage.isNowPaying())
            {
                Window parentWin = Window.GetWindow(this);
                CommonPopup popup = new CommonPopup("확인", "현재 결제중입니다.\n 결제 완료 후 이용해주세요.")
                {
                    Owner = parentWin
                };
                popup.ShowDialog();
            }
            else
            {
                // The main window is cast to PosMain so its smart-order menu view can be shown.
                PosMain pos = (PosMain)Application.Current.MainWindow;
                pos.ShowMenuOrderView();
            }
        }

        /// <summary>
        /// 주문연동 버튼 커맨드
        /// </summary>
        public void ExternOrderCommand()
        {
            // A new list page is built on every press and recorded as the current page before
            // navigating to it.
            App.MainViewModel.CurrentPage = new ExternOrderListPage();
            NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        #endregion

        /// <summary>
        /// Swallows F5 in the bubbling KeyDown phase as well, matching the preview handler.
        /// </summary>
        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // F5버튼 키 방지 /////////////////////////////////////////
            if (e.Key == Key.F5)
            {
                e.Handled = true;
            }
        }

        private void TimeButton_Click(object sender, RoutedEventArgs e)
        {
            // Delegates the time button to PosMain.Instance().fnAutofinishtimeAdd; this page keeps
            // no countdown state of its own.
            PosMain.Instance().fnAutofinishtimeAdd();
        }
    }
}
