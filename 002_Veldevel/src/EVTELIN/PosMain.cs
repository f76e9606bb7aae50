/*
 * Runs the main POS window as a single shared instance and connects it to the server push events
 * that DllHandler relays: paid smart orders, delivery cancellations, order reloads, duplicate
 * logins, and room and game status updates. A paid order is fetched from the server and turned
 * into prepaid sale lines. Those lines are merged into the encrypted wait list stored for its
 * table. When no table matches, the order waits in NeedMatchList until staff assign a table
 * through a popup. Three embedded browsers show the order board, the queued receipt sheets
 * (MenuOrderList) and the queued cancellations (MenuOrderCancelList), while a background thread
 * loops a notification sound until the board is opened. Dispatcher timers drive session renewal, a
 * one-second auto sale close check, a one-shot waiting-order reset and retries of failed uploads,
 * and startup creates a virtual serial port pair before listening on one end of it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Com0Com.CSharp;
using Microsoft.Win32;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Globalization;
using Veldevel.ServerAPI;
using static Veldevel.ServerAPI.ServerAPIClass;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Pages;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using Newtonsoft.Json;
using EVTELIN.Common.DllApi;
using EVTELIN.Common.Utility;
using EVTELIN.Dto;
using EVTELIN.Items;
using WinForm = System.Windows.Forms;

namespace Veldevel
{
    public partial class PosMain : Window
    {
        /// <summary>
        /// Backing field for Instance(). Only Instance() assigns it, so a PosMain created with new
        /// anywhere else is a separate object from the one the static handlers in this class reach.
        /// </summary>
        private static PosMain _instance;

        /// <summary>
        /// Player that LoopSong repeats on _soundLoopThread. ChangeNotificationSound replaces it
        /// before each new loop, and StopNotificationSound stops it.
        /// </summary>
        private SoundPlayer notificationSound;
        /// <summary>
        /// Player for one-shot sounds. ChangeNotificationSoundOnce replaces it on each call from
        /// inside a thread-pool task.
        /// </summary>
        private SoundPlayer notificationSoundOnce;
        /// <summary>
        /// Background thread that runs LoopSong. StartSoundLoop creates it, and StopSoundLoop joins
        /// it and sets it back to null, so a live thread here means a sound is looping.
        /// </summary>
        private Thread _soundLoopThread;

        /// <summary>
        /// Retries the entries of UploadFailQueue every five seconds. TimerStart creates it and
        /// TimerStop sets it back to null, so null means no retry cycle is running.
        /// </summary>
        private DispatcherTimer uploadFailTimer;

        /// <summary>
        /// Counts retry ticks that found queued items. The third such tick stops the timer, and
        /// AddData resets the count to zero when it sees three.
        /// </summary>
        private int trycount;

        /// <summary>
        /// Small window that MainW_IsVisibleChanged shows whenever this window is not Visible and
        /// hides whenever it is.
        /// </summary>
        private FloatingWindow _floatingWindow;
        /// <summary>
        /// Popup that hosts the need-match form. It is non-null only while that popup is open, and
        /// AddNewMatchData checks it so a second popup is not opened over the first.
        /// </summary>
        private ControlPopup controlpopup;
        /// <summary>
        /// Tray menu built by InitiateTrayIcon. LoadContextMenuHeader fills it, so it must exist
        /// before that call.
        /// </summary>
        private WinForm.ContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// Kept as a field, unlike the other two tray items, because T_Menu_Foreground_Checked
        /// toggles its Checked state and copies that state into Topmost.
        /// </summary>
        private WinForm.ToolStripMenuItem _menuItem1;
        /// <summary>
        /// Marked volatile because LoopSong reads it on the sound thread while StopSoundLoop writes
        /// it from another thread. Without volatile, the loop could keep a cached false and never
        /// end.
        /// </summary>
        private volatile bool _shouldStop;

        /// <summary>
        /// Creates the window on the first call and returns that same object on every later call.
        /// The static timer handlers below reach instance state only through it.
        /// </summary>
        public static PosMain Instance() 
        {
            if(_instance == null)
            {
                _instance = new PosMain();
            }
            return _instance;
        }

        /// <summary>
        /// Loaded in PosMain_Loaded from the order table, using whatever Saledate holds at load
        /// time.
        /// </summary>
        public int Receiptno { get; set; }
        public int ExternReceiptno { get; set; }
        public POSSystem system { get; set; }
        public User _currentUserInfo { get; set; }
        public List<CardCpname> CardcpnameList { get; set; }
        public List<PrintForm> PrintformList { get; set; }
        public WinForm.NotifyIcon _trayNoti { get; set; }
        public MenuOrder MenuOrder { get; set; }
        /// <summary>
        /// Listens on COM21, the second end of the COM20/COM21 pair made by AsyncCreateVirtualPort.
        /// KillProgram stops it before exiting.
        /// </summary>
        public SerialMonitor _serialMonitor { get; set; }
        public bool showLoading { get; set; }
        public ViewModel.User.UserModel TempUserModel { get; set; }
        /// <summary>
        /// Latch for auto close. It is set while the configured close minute is current, so the
        /// one-second timer acts only once in that minute, and it is cleared in the first tick
        /// after that minute ends.
        /// </summary>
        public bool _autoSaleClose { get; set; }
        /// <summary>
        /// Last waitingOrderCount received in ReloadOrder. For shop types 1 and 2, auto close
        /// refuses to run while this is above zero.
        /// </summary>
        public int _smartOrderCount { get; set; }
        public bool ExternOrderTimerUse { get; set; }
        /// <summary>
        /// Resource name of the sound that is currently looping, or empty when none is.
        /// ChangeNotificationSound compares against it to skip repeats.
        /// </summary>
        public string strPreNotificatioSound { get; set; }
        public List<ParsePattern> ParsePatterns { get; set; }
        public string GolfCompanyName { get; set; } = "";
        public string GolfStoreCode { get; set; } = "";
        /// <summary>
        /// An empty value means no sale day is open. T_Menu_Close and ShowNeedMatchPopup both test
        /// it.
        /// </summary>
        public string Saledate { get; set; } = "";
        /// <summary>
        /// The sale counts as open only when SaleCode is non-empty and SaleSeq is non-zero, which
        /// OnTimedAutoCloseEvent checks each second.
        /// </summary>
        public PosSale _currentPosSale { get; set; } = new PosSale();
        /// <summary>
        /// Countdown label text written by OnTimedAutoCloseEvent. It is empty unless the sale is
        /// open, auto close is on and the close time is at most ten minutes away, and
        /// fnAutofinishtimeAdd offers an extension only when it is non-empty.
        /// </summary>
        public string _remainingAutofinish { get; set; } = "";
        public ReceiptPrintHandler receiptPrintHandler { get; set; } = new ReceiptPrintHandler();
        public SmartRoVCatHandler smartRoVCATHandler { get; set; } = new SmartRoVCatHandler();
        public SmartRoCatHandler smartRoCATHandler { get; set; } = new SmartRoCatHandler();
        public StringParser stringParser { get; set; } = new StringParser();
        public NiceCatHandler niceCatHandler { get; set; } = new NiceCatHandler();
        /// <summary>
        /// Filled once when the object is built and read again in PosMain_Loaded after the database
        /// init call.
        /// </summary>
        public ObservableCollection<PrinterItem> PrinterList { get; set; } = Veldevel.Database.SQLite.Instance().DaoPrinter.GetPrinterListData(null);
        public ObservableCollection<CatItem> CATList { get; set; } = Veldevel.Database.SQLite.Instance().DaoCat.GetCATListData(null);
        /// <summary>
        /// Queue of order sequences whose receipt sheets wait for Browser2. Its head is the one
        /// shown, and CloseReceiptView removes entries.
        /// </summary>
        public List<string> MenuOrderList { get; set; } = new List<string>();
        /// <summary>
        /// Order sequences set aside by CloseReceiptViewCustom. CloseReceiptView puts them back at
        /// the front of MenuOrderList once that list empties.
        /// </summary>
        public List<string> MenuOrderListTemp { get; set; } = new List<string>();
        /// <summary>
        /// Queue of cancelled order sequences for Browser3. DeliveryAgencyCancel adds to it and
        /// CloseOrderCancelView removes from it.
        /// </summary>
        public List<string> MenuOrderCancelList { get; set; } = new List<string>();

        /// <summary>
        /// Wraps the com0com setup tool that AsyncCreateVirtualPort uses to list and create virtual
        /// port pairs.
        /// </summary>
        private readonly Com0ComSetupCFacade SetupCFacade = new Com0ComSetupCFacade(@"C:\Program Files (x86)\com0com\setupc.exe");

        /// <summary>
        /// Session renewal timer. startAlive and stopAlive manage its Tick subscription so that
        /// OnTimedEvent is attached at most once through them.
        /// </summary>
        private DispatcherTimer SessionRefreshTimer = new DispatcherTimer();
        private DispatcherTimer DllSessionRefreshTimer = new DispatcherTimer();
        /// <summary>
        /// One-second tick that drives OnTimedAutoCloseEvent for the whole life of the window.
        /// </summary>
        private DispatcherTimer AutoSaleCloseTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot timer for the waiting-order reset. timer_Tick stops it and detaches itself on
        /// the first tick.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Thread-safe queue of "target&amp;payload" strings. AddData fills it and
        /// uploadFailTimer_Tick drains it.
        /// </summary>
        public BlockingCollection<string> UploadFailQueue { get; set; } = new BlockingCollection<string>();

        /// <summary>
        /// Prepaid orders that still need a table, keyed by NeedMatchseq. ShowNeedMatchPopup always
        /// shows the first entry, and RemoveMatchData deletes an entry once it has been assigned.
        /// </summary>
        private Dictionary<int, NeedMatchOrder> NeedMatchList = new Dictionary<int, NeedMatchOrder>();

        /// <summary>
        /// Pause between repetitions in LoopSong. LoopSong sleeps it in 100 ms steps, so 2000 gives
        /// 20 checks of _shouldStop.
        /// </summary>
        private int _nSoundDelayMilliseconds = 2000;

        /// <summary>
        /// Minutes from a RequestReqOrderInfo message until timer_Tick asks the server to reset all
        /// waiting orders.
        /// </summary>
        public static readonly double ORDER_REFRESH_TICKMINUTE = 3;
        public static readonly double SESSION_EXTENSION_TICKMINUTE = 59;
        /// <summary>
        /// Interval in minutes used by DllExtTimerStart for dllOnTimedEvent.
        /// </summary>
        public static readonly double DLL_SESSION_EXTENSION_TICKMINUTE = 59;

        /// <summary>
        /// Builds the view model and registers the Loaded handler. Database, device and event setup
        /// wait for PosMain_Loaded.
        /// </summary>
        public PosMain()
        {            
            InitializeComponent();
            
            // If the view model cannot be built, the error is logged and reported, and the window
            // goes on without a DataContext.
            try
            {
                var mainViewModel = new ViewModel.MainViewModel(this);
                App.MainViewModel = mainViewModel;
                DataContext = mainViewModel; 
            }  
            catch (Exception e)
            {
                MakeLog.consoleLog("PosMain Error :" + e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }

            // Most setup is deferred to PosMain_Loaded, which runs after the visual tree,
            // including the three browsers, exists.
            Loaded += PosMain_Loaded;

            _floatingWindow = new FloatingWindow(this);

            // Writes EulaAccepted = 1 under the Handle registry key. If SetValue throws, the code
            // retries through Registry.CurrentUser.CreateSubKey with the same path string and then
            // logs and reports the first error.
            try
            { Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\Sysinternals\Handle", "EulaAccepted", 1); }
            catch (Exception ex)
            {
                using (var key = Registry.CurrentUser.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\Sysinternals\Handle"))
                {
                    key.SetValue("EulaAccepted", 1);
                }
                MakeLog.consoleLog("PosMain Error" + ex.ToString());

                App.CallSentryMessageSend(this, ex.ToString());
            }

        }

        /// <summary>
        /// Order matters here. The database is initialised before any DAO read, DLL events are
        /// attached before devices start, the port pair is created before COM21 is opened, and
        /// system info is read before the timers that use it.
        /// </summary>
        private void PosMain_Loaded(object sender, RoutedEventArgs e)
        {
            // init must run before the DAO calls below, which is why PrinterList is read again
            // right after it.
            Veldevel.Database.SQLite.Instance().init();
            PrinterList = Veldevel.Database.SQLite.Instance().DaoPrinter.GetPrinterListData(null); // DB 초기화 뒤에 프린터 목록을 읽는다
            
            // DllHandler에 이벤트 인스턴스 설정
            DllHandler.Instance.PaymentDoneByCust += PaymentDoneByCustomer;
            // DllHandler calls each attached handler for one kind of server message. Several of
            // these handlers move their UI work onto Application.Current.Dispatcher themselves.
            DllHandler.Instance.RequestPay += RequestPay;
            DllHandler.Instance.RequestReqOrderInfo += RequestReqOrderInfo;
            DllHandler.Instance.DuplicateLogin += DuplicateLogin;
            DllHandler.Instance.DeliveryAgencyCancel += DeliveryAgencyCancel;
            DllHandler.Instance.ReloadOrder += ReloadOrder;

            // Room and game status events feed the golf table page through RoomStatusEvent and
            // GameStatusEvent.
            DllHandler.Instance.RoomStatusEvent += RoomStatusEvent;
            DllHandler.Instance.GameStatusEvent += GameStatusEvent;

            // Called when the receipt browser closes. It runs on the dispatcher because it changes
            // visibility and window state.
            this.Browser2.closeAction = () =>
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    // The sequence is captured before it is cleared, so that an open order board
                    // can reload that same order.
                    string orderSeq = this.Browser2.currentOrderSeq;

                    this.Browser2.Visibility = Visibility.Collapsed;
                    this.Browser2.currentOrderSeq = string.Empty;
                    // The main page comes back only when the order board is hidden, and the
                    // need-match popup opens only when all three browsers are collapsed.
                    if (this.Browser1.Visibility == Visibility.Collapsed)
                    {
                        App.MainViewModel.CurrentPage.Visibility = Visibility.Visible;
                        this.WindowState = WindowState.Normal;
                        if (this.Browser1.Visibility == Visibility.Collapsed && this.Browser2.Visibility == Visibility.Collapsed && this.Browser3.Visibility == Visibility.Collapsed)
                        {
                            this.ShowNeedMatchPopup();
                        }
                    }
                    else
                    {
                        // The order board is still open, so it refreshes the order whose receipt
                        // was just closed.
                        this.Browser1.ReloadOrder(orderSeq);
                    }
                }));
            };
            // Called when the cancellation browser closes. It returns to the main page only when
            // neither of the other browsers is visible, and it never reloads the board.
            this.Browser3.closeAction = () =>
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    this.Browser3.Visibility = Visibility.Collapsed;
                    this.Browser3.currentOrderSeq = string.Empty;
                    if (this.Browser1.Visibility == Visibility.Collapsed && this.Browser2.Visibility == Visibility.Collapsed)
                    {
                        App.MainViewModel.CurrentPage.Visibility = Visibility.Visible;
                        this.WindowState = WindowState.Normal;
                        if (this.Browser1.Visibility == Visibility.Collapsed && this.Browser2.Visibility == Visibility.Collapsed && this.Browser3.Visibility == Visibility.Collapsed)
                        {
                            this.ShowNeedMatchPopup();
                        }
                    }
                }));
            };

            // 포트 생성
            Task.Run(AsyncCreateVirtualPort).Wait();

            // COM21
            _serialMonitor = new SerialMonitor();
            // Received serial data is only written to the console here.
            _serialMonitor.OnDataReceived += (data) =>
            {
                Console.WriteLine("Received Data: " + data);

            };
            // Start runs after the blocking Task.Run(AsyncCreateVirtualPort).Wait() above, so the
            // pair exists, or its creation has failed and been logged, before COM21 is opened.
            // Task.Run keeps the awaited calls off the UI thread, so their continuations do not
            // need the thread that is blocked in Wait.
            _serialMonitor.Start("COM21");

            // 대기주문 수신 음원 설정
            notificationSound = new SoundPlayer(Properties.Resources.evdanor_order);
            // Both players start with the same default order sound. Each sound method later swaps
            // in the resource it needs.
            notificationSoundOnce = new SoundPlayer(Properties.Resources.evdanor_order);

            // Loads the CAT list only on the first load, as decided by App.IsFirst.
            CheckCAT();

            system = Veldevel.Database.SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            // Shoptype is copied to the order page. Types 1 and 2 also change which unpaid check
            // auto close applies.
            App.OrderPage.Shoptype = system.Shoptype;

            // Starting receipt numbers for normal and external orders are read for the current
            // Saledate.
            Receiptno = Veldevel.Database.SQLite.Instance().DaoOrder.ReceiptnoOrderData(Saledate);
            ExternReceiptno = Veldevel.Database.SQLite.Instance().DaoExternOrder.GetLastOrderReceiptNo(Saledate);

            // 카드사코드 로딩
            CardcpnameList = Veldevel.Database.SQLite.Instance().DaoCardCPName.GetCardCpNames();
            // Print forms are cached in PrintformList for the print handlers.
            PrintformListSetting();

            // A one-second tick is enough because OnTimedAutoCloseEvent compares times at minute
            // precision.
            AutoSaleCloseTimer.Interval = TimeSpan.FromSeconds(1);
            AutoSaleCloseTimer.Tick += OnTimedAutoCloseEvent;
            AutoSaleCloseTimer.IsEnabled = true;
            AutoSaleCloseTimer.Start();

            // Only Browser1 preloads. The other two browsers load a URL only when an order
            // sequence is assigned to them.
            Browser1._preLoadMode = true;
            Browser1._winMode = OrderWindowMode.ORDER;
            Browser2._winMode = OrderWindowMode.RECEIPT;
            Browser3._winMode = OrderWindowMode.CANCEL;

            // Marks startup as complete for code that waits on App.isLoaded.
            App.isLoaded = true;

            // Starts the uploader process if it is not already running.
            CheckUploaderAlive();
        }

        /// <summary>
        /// Creates the COM20/COM21 virtual pair only when neither order of the two names is already
        /// installed. Any failure is only logged, so startup continues and COM21 may not exist.
        /// </summary>
        private async Task AsyncCreateVirtualPort()
        {
            try
            {
                // setupc asynchronously lists all crossover port pairs installed on the system

                bool exists = (await SetupCFacade.GetCrossoverPortPairsAsync()).Any(pp => (pp.PortNameA == "COM20" && pp.PortNameB == "COM21") || (pp.PortNameA == "COM21" && pp.PortNameB == "COM20"));

                if (!exists)
                { await SetupCFacade.CreatePortPairAsync("COM20", "COM21"); }
            }
            catch (Exception e)
            {
                MakeLog.MakeLogString("AsyncCreateVirtualPort Error" + e.ToString());
            }


        }

        /// <summary>
        /// Loads the CAT list only while App.IsFirst is true and clears the flag first, so later
        /// calls do nothing.
        /// </summary>
        public void CheckCAT()
        {
            if (App.IsFirst == true)
            {
                App.IsFirst = false;
                CATListSetting();
            }
        }

        /// <summary>
        /// Reloads every print form from the database into PrintformList. Call it again after the
        /// forms change.
        /// </summary>
        public void PrintformListSetting()
        {
            PrintformList = Veldevel.Database.SQLite.Instance().DaoPrintForm.GetPrintFormsInfoAll();
        }

        /// <summary>
        /// Reloads CATList from the database and replaces the collection object rather than
        /// updating it in place.
        /// </summary>
        public void CATListSetting()
        {
            CATList = Veldevel.Database.SQLite.Instance().DaoCat.GetCATListData(null);
        }


        /// <summary>
        /// Shows a modal error popup owned by this window. The code argument defaults to an empty
        /// string.
        /// </summary>
        public void showErrorPopup(string msg, string code = "")
        {
            ErrorPopup.Show(this, msg, code);
        }
        /// <summary>
        /// Same as the overload above, but cbAfterClose is passed on to run after the popup closes.
        /// </summary>
        public void showErrorPopup(string msg, string code, Common.EventHandlers.PopupCloseHandler cbAfterClose)
        {
            ErrorPopup.Show(this, msg, code, cbAfterClose);
        }
        /// <summary>
        /// Shuts the application down in this order: serial monitor, tray icon, uploader, a
        /// one-second pause, CEF shutdown, then process exit.
        /// </summary>
        public void KillProgram()
        {
            _serialMonitor.Stop();

            // Hiding the tray icon before exit keeps its icon from staying in the notification
            // area after the process ends.
            if (_trayNoti != null)
            {
                _trayNoti.Visible = false;
            }

            KillUploader();

            // Gives the killed uploader processes a second before CEF shuts down and the process
            // exits.
            System.Threading.Thread.Sleep(1000);

            CefSharp.Cef.Shutdown();

            Environment.Exit(0);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            Close();
        }

        // uploader 프로세스 종료
        public void KillUploader()
        {
            // 이름이 "MPOSUploader"인 모든 프로세스 가져오기
            Process[] processes = Process.GetProcessesByName("MPOSUploader");

            foreach (Process process in processes)
            {
                try
                {
                    Console.WriteLine($"Killing process: {process.ProcessName} (ID: {process.Id})");

                    // 프로세스 강제 종료
                    process.Kill();

                    // 프로세스 종료 완료 대기
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error killing process {process.ProcessName}: {ex.Message}");
                }
            }

            // Only logs when no uploader process was running.
            if (processes.Length == 0)
            {
                Console.WriteLine("No process found with name: MPOSUploader");
            }
        }

        /// <summary>
        /// Creates the tray icon on the first call. Later calls only make the existing icon visible
        /// again.
        /// </summary>
        public void loadSystemTray()
        {

            if (_trayNoti == null)
            {
                InitiateTrayIcon();
            }
            else
            {
                _trayNoti.Visible = true;
            }
        }
        /// <summary>
        /// Adds the Open, Topmost and Exit items to _contextMenuStrip, which must already exist.
        /// InitiateTrayIcon creates it before calling this method.
        /// </summary>
        private void LoadContextMenuHeader()
        {
            WinForm.ToolStripMenuItem _menu1 = new WinForm.ToolStripMenuItem(Message.CAPTION_CONTEXTMENUOPEN);
            _menuItem1 = new WinForm.ToolStripMenuItem(Message.CAPTION_CONTEXTMENUTOPMOST);
            WinForm.ToolStripMenuItem _menu3 = new WinForm.ToolStripMenuItem(Message.CAPTION_CONTEXTMENUEXIT);

            _menu1.Click += T_Menu_Open;
            _menuItem1.Click += T_Menu_Foreground_Checked;
            _menu3.Click += T_Menu_Close;

            _contextMenuStrip.Items.Add(_menu1);
            _contextMenuStrip.Items.Add(_menuItem1);
            _contextMenuStrip.Items.Add(_menu3);
        }

        /// <summary>
        /// Tray "open" item. It restores, activates and shows the window.
        /// </summary>
        public void T_Menu_Open(object sender, System.EventArgs e)
        {
            this.WindowState = WindowState.Normal;
            this.Activate();
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Toggles the topmost item and makes Topmost follow its new Checked state. Normal state
        /// and Activate bring the window forward first.
        /// </summary>
        private void T_Menu_Foreground_Checked(object sender, System.EventArgs e)
        {
            _menuItem1.Checked = !_menuItem1.Checked;
            this.WindowState = WindowState.Normal;
            this.Activate();
            this.Topmost = _menuItem1.Checked;
        }

        /// <summary>
        /// Clears Topmost without touching the menu item's check mark.
        /// </summary>
        private void T_Menu_Foreground_UnChecked(object sender, RoutedEventArgs e)
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Exit from the tray is allowed only when no sale date is set or no sale is open.
        /// Otherwise the window is shown with a modal popup asking the user to close sales before
        /// quitting.
        /// </summary>
        private void T_Menu_Close(object sender, System.EventArgs e)
        {
            if (Instance().Saledate == "" || Instance()._currentPosSale.SaleSeq == 0)
            {
                KillProgram();
            }
            else
            {
                this.WindowState = WindowState.Normal;
                this.Activate();
                this.Visibility = Visibility.Visible;

                Window mywindow = Window.GetWindow(this);
                new CommonPopup("확인", "현재 개점중입니다.\n 마감 진행 후 종료해주세요.") { Owner = mywindow }.ShowDialog();
            }
        }

        /// <summary>
        /// Initiates the tray icon.
        /// </summary>
        private void InitiateTrayIcon()
        {
            // The icon is visible at once. The double-click handler attached below restores the
            // window.
            _trayNoti = new WinForm.NotifyIcon()
            {
                Icon = Properties.Resources.veldevel_icon,
                Text = Message.CAPTION_NOTIFYICON,
                Visible = true,
            };

            _contextMenuStrip = new WinForm.ContextMenuStrip();
            _trayNoti.ContextMenuStrip = _contextMenuStrip;

            LoadContextMenuHeader();

            // A double-click on the icon brings the window back through RestoreMainWindow.
            _trayNoti.DoubleClick += Notify_DoubleClick;
        }

        private void Notify_DoubleClick(object sender, EventArgs e)
        {
            RestoreMainWindow();
        }

        /// <summary>
        /// Leaves a minimized state, activates the window and makes it visible. T_Menu_Open does
        /// the same three steps.
        /// </summary>
        private void RestoreMainWindow()
        {
            WindowState = WindowState.Normal;
            Activate();
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Ends session renewal by stopping the session timer.
        /// </summary>
        public void onCloseSession()
        {
            this.stopAlive();
        }

        /// <summary>
        /// Starts the session renewal timer, using the interval from Util.PosInfo. If it is already
        /// running, only the interval is updated, so OnTimedEvent is not attached a second time.
        /// </summary>
        public void startAlive()
        {
            if (SessionRefreshTimer == null)
            {
                SessionRefreshTimer = new DispatcherTimer();
            }

            if (SessionRefreshTimer.IsEnabled)
            {
                SessionRefreshTimer.Interval = TimeSpan.FromMinutes(Util.PosInfo.SessionExtensionTickMinute);
                return;
            }

            SessionRefreshTimer.Interval = TimeSpan.FromMinutes(Util.PosInfo.SessionExtensionTickMinute);
            SessionRefreshTimer.Tick += OnTimedEvent;
            SessionRefreshTimer.IsEnabled = true;
            SessionRefreshTimer.Start();
        }

        /// <summary>
        /// Renews the server session by sending a login request with loginType "U" and deviceOS "3"
        /// and no callbacks. Without a FixedCode, no request is sent.
        /// </summary>
        private static void OnTimedEvent(Object source, EventArgs e)
        {
            if (string.IsNullOrEmpty(Util.PosInfo.FixedCode))
            {
                return;
            }

            Login_Req loginreq = new Login_Req
            {
                fixedCode = Util.PosInfo.FixedCode,
                loginType = "U",
                deviceOS = "3"
            };
            ServerAPIHandler.ServerSendCallAsync<global::EVTELIN.ApiModel.Res.Login_Res>(ServerAPIHandler.SERVERAPIName.API_LOGIN, loginreq, null, null, true, true);
        }

        /// <summary>
        /// Runs every second. While a sale is open with auto close on, it keeps the countdown label
        /// current, and when the configured minute arrives it checks for unpaid and unreceived
        /// orders before opening sales management to close the day.
        /// </summary>
        private static void OnTimedAutoCloseEvent(Object source, EventArgs e)
        {
            // A sale counts as open only when it has both a code and a sequence. Otherwise the
            // else branch clears the countdown.
            if (Instance()._currentPosSale.SaleCode != "" && Instance()._currentPosSale.SaleSeq != 0)
            {
                // 오픈 상태
                if (Instance().system != null && Instance().system.Autofinishflag == 1)
                {
                    // 자동 마감 On
                    DateTime targetTime;
                    // 마감 10분전 분 체크
                    if (DateTime.TryParseExact(Instance().system.Autofinishtime, "H:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out targetTime))
                    {
                        // The parsed time carries today's date, so a close time earlier than now
                        // is moved to tomorrow on the next line.
                        DateTime currentTime = DateTime.Now;
                        if (targetTime < currentTime) targetTime = targetTime.AddDays(1); // 자정 넘어 마감(0:05, 23:55+10분)은 다음 날 그 시각
                        TimeSpan timeDifference = targetTime - currentTime;

                        // Example: Autofinishtime "23:55" at 23:47:30 gives 7.5 minutes, Floor
                        // gives 7, and adding 1 shows 8. At 23:55:00 exactly the difference is 0
                        // and the label shows 1, so partial minutes round up.
                        if (timeDifference.TotalMinutes <= 10 && timeDifference.TotalMinutes >= 0)
                        {
                            int remainingMinutes = (int)Math.Floor(timeDifference.TotalMinutes) + 1;
                            Instance()._remainingAutofinish = string.Format("자동마감 {0} 분전", remainingMinutes);
                        }
                        else
                        {
                            Instance()._remainingAutofinish = string.Empty;
                        }
                    }

                    // Both sides use "H:mm", so the match holds for the whole configured minute.
                    // The _autoSaleClose latch keeps the 60 ticks in that minute from acting more
                    // than once.
                    if (Instance().system.Autofinishtime == DateTime.Now.ToString("H:mm"))
                    {
                        if (!Instance()._autoSaleClose)
                        {
                            Instance()._autoSaleClose = true;
                            bool isalarm = false;

                            // Shop types 1 and 2 count orders in the deferred wait list. Every
                            // other type counts lines in the order page's current sales list.
                            if (Instance().system.Shoptype == 1 || Instance().system.Shoptype == 2)
                            {
                                List<OrderWait> list = Veldevel.Database.SQLite.Instance().DaoOrderWait.GetWaitSalesListByOrderDefer();
                                if (list != null && list.Count > 0)
                                {
                                    isalarm = true;
                                }
                            }
                            else
                            {
                                if (App.OrderPage.SalesList.Count > 0)
                                {
                                    isalarm = true;
                                }
                            }

                            // The popup is modal and the method returns with the latch still set,
                            // so the warning appears once per close minute. The latch is cleared
                            // in the first tick after that minute.
                            if (isalarm)
                            {
                                Window mywindow = Window.GetWindow(Instance());
                                new CommonPopup("경고", "미 결제된 주문이 있습니다.\n자동마감이 불가능합니다.") { Owner = mywindow }.ShowDialog();
                                return;
                            }


                            // 포장 & 배달 접수되지 않은 내역 체크
                            if (Instance().system.Shoptype == 1 || Instance().system.Shoptype == 2)
                            {
                                // For shop types 1 and 2, orders the server still reports as
                                // waiting also block the close.
                                if (Instance()._smartOrderCount > 0)
                                {
                                    isalarm = true;
                                }
                            }

                            if (isalarm)
                            {
                                Window mywindow = Window.GetWindow(Instance());
                                new CommonPopup("경고", "미 접수된 주문이 있습니다.\n자동마감이 불가능합니다.") { Owner = mywindow }.ShowDialog();
                                return;
                            }

                            // Puts the sales management page into mode 2 before navigating to it,
                            // which starts the close flow there.
                            App.SalesManagement.SetChange(2);
                            Instance().MainFrame.NavigationService.Navigate(App.SalesManagement);
                        }
                    }
                    else
                    {
                        // Clears the latch once the close minute has passed, so the next matching
                        // minute can trigger again.
                        if (Instance()._autoSaleClose)
                        {
                            Instance()._autoSaleClose = false;
                        }
                    }

                }
            }
            else
            {
                // With no open sale there is nothing to count down to.
                Instance()._remainingAutofinish = string.Empty;
            }
        }

        /// <summary>
        /// Offers to push the auto close time ten minutes later, but only while the countdown label
        /// is showing. Only Instance().system.Autofinishtime changes, and nothing here writes it to
        /// the database.
        /// </summary>
        public void fnAutofinishtimeAdd()
        {
            if (Instance()._remainingAutofinish != string.Empty)
            {
                Window mywindow = Window.GetWindow(this);

                CommonPopup popup = new CommonPopup("자동마감 연장", "자동마감을 10분 연장 하시겠습니까?", MessageBoxButton.YesNo);
                popup.Owner = mywindow;
                popup.ShowDialog();
                // A Yes or OK answer moves the time string. Example: "23:55" becomes "0:05", which
                // the one-second check then treats as the next day.
                if (popup.Result == MessageBoxResult.OK || popup.Result == MessageBoxResult.Yes)
                {
                    DateTime targetTime;
                    // 유효한 시간 문자열을 파싱
                    if (DateTime.TryParseExact(Instance().system.Autofinishtime, "H:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out targetTime))
                    {
                        // 시간 추가 (10분)
                        targetTime = targetTime.AddMinutes(10);

                        // 문자열 형식으로 변환
                        Instance().system.Autofinishtime = targetTime.ToString("H:mm");
                    }
                }
            }
        }

        /// <summary>
        /// Stops the session timer and detaches OnTimedEvent, so the next startAlive attaches
        /// exactly one handler.
        /// </summary>
        public void stopAlive()
        {
            SessionRefreshTimer.Stop();
            SessionRefreshTimer.IsEnabled = false;
            SessionRefreshTimer.Tick -= OnTimedEvent;
        }

        /// <summary>
        /// Starts the DLL session renewal timer every DLL_SESSION_EXTENSION_TICKMINUTE minutes.
        /// When it is already running, only the interval is set, which avoids a second Tick
        /// subscription.
        /// </summary>
        public void DllExtTimerStart()
        {
            if (DllSessionRefreshTimer == null)
            {
                DllSessionRefreshTimer = new DispatcherTimer();
            }

            if (DllSessionRefreshTimer.IsEnabled)
            {
                DllSessionRefreshTimer.Interval = TimeSpan.FromMinutes(DLL_SESSION_EXTENSION_TICKMINUTE);
                return;
            }

            DllSessionRefreshTimer.Interval = TimeSpan.FromMinutes(DLL_SESSION_EXTENSION_TICKMINUTE);
            DllSessionRefreshTimer.Tick += dllOnTimedEvent;
            DllSessionRefreshTimer.IsEnabled = true;
            DllSessionRefreshTimer.Start();
        }

        /// <summary>
        /// Renews the DLL session by calling InitForExe with the POS fixed code. Both branches end
        /// the handler after the call.
        /// </summary>
        private static void dllOnTimedEvent(Object source, EventArgs e)
        {
            string apiUrl, apiToken;
            string errorMessage;
            DllHandler.Instance.InitForExe(Util.PosInfo.FixedCode, out apiUrl, out apiToken, out errorMessage);
            if (!string.IsNullOrEmpty(apiUrl) || !string.IsNullOrEmpty(apiToken) || !string.IsNullOrEmpty(errorMessage))
            {
                return;
            }
        }

        /// <summary>
        /// Stops the DLL renewal timer and detaches its handler, so the next start attaches a
        /// single handler.
        /// </summary>
        public void DllExtTimerStop()
        {
            DllSessionRefreshTimer.Stop();
            DllSessionRefreshTimer.IsEnabled = false;
            DllSessionRefreshTimer.Tick -= dllOnTimedEvent;
        }

        /// <summary>
        /// Starts the waiting-order reset countdown of ORDER_REFRESH_TICKMINUTE minutes.
        /// RequestReqOrderInfo calls it on each message it receives.
        /// </summary>
        private void StartOrderRefreshTimer()
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
            }

            timer.Interval = TimeSpan.FromMinutes(ORDER_REFRESH_TICKMINUTE);
            timer.Tick += timer_Tick;
            timer.IsEnabled = true;
            timer.Start();
        }

        /// <summary>
        /// Fires once per start. It stops the timer and detaches itself first, then asks the DLL to
        /// reset all waiting orders and shows errmsg in a message box when the call returns
        /// non-zero.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
            }

            timer.Stop();
            timer.IsEnabled = false;
            timer.Tick -= timer_Tick;

            // 스마트 오더 리셋 요청
            string errmsg;
            string errcode;
            string data;

            int ret = DllHandler.Instance.ResetAllWaitingOrders(out errcode, out data, out errmsg);

            if (ret != 0)
            {
                MessageBox.Show(Globalization.Message.ERROR_FAILEDSENDRESET + errmsg);
            }
        }
        /// <summary>
        /// Handles a customer payment message. Smart-order messages get a sound, and are then
        /// either processed at once or queued as receipt sheets, depending on IsDirectReceiption.
        /// All other messages go to the order page's popup handler.
        /// </summary>
        private void PaymentDoneByCustomer(MqMessage mq)
        {
            // 스마트 오더 테이블 체크
            if (mq.isTelleZaSmartOrder())
            {
                // The order type and the looping sound apply only when the message carries a
                // purchase method.
                if (mq.deliveryPurchaseMethod != null)
                {
                    // Each browser's visibility is compared with this window's own Visibility
                    // property. When neither matches and the order is not received directly, the
                    // sound loops until the board is opened. In every other case it plays once.
                    if (this.Browser1.Visibility != Visibility && this.Browser2.Visibility != Visibility)
                    {
                        if (mq.IsDirectReceiption)
                        {
                            ChangeNotificationSoundOnce(Properties.Resources.T1_evdanor_order_receipt);
                        }
                        else
                        {
                            ChangeNotificationSound(Properties.Resources.T1_evdanor_order_receipt, "T1_evdanor_order_receipt");
                        }
                    }
                    else
                    {
                        ChangeNotificationSoundOnce(Properties.Resources.T1_evdanor_order_receipt);
                    }

                    // Direct receipt only: "0" is a table order, "1" a delivery order of type 0,
                    // and "2" a delivery order of type 1. Any other value adds nothing here.
                    if (mq.deliveryPurchaseMethod == "0")
                    {
                        if (mq.IsDirectReceiption)
                        {
                            this.MakeTableOrderData(mq);
                        }
                    }
                    else if (mq.deliveryPurchaseMethod == "1")
                    {
                        if (mq.IsDirectReceiption)
                        {
                            this.MakeDeliveryOrderData(mq, 0);
                        }
                    }
                    else if (mq.deliveryPurchaseMethod == "2")
                    {
                        if (mq.IsDirectReceiption)
                        {
                            this.MakeDeliveryOrderData(mq, 1);
                        }
                    }
                }

                // When the order is not received directly, its sheet is queued for Browser2
                // whether or not a purchase method was set.
                if (!mq.IsDirectReceiption)
                {
                    this.OrderSheetReceived(mq);
                }
            }
            else
            {
                // Exceptions from the order page handler are logged and reported, so one bad
                // message does not stop later events.
                try
                {
                    App.OrderPage.HandlePopup(mq);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());

                    App.CallSentryMessageSend(this, ex.ToString());
                }
            }
        }

        private void RequestPay(MqMessage mq)
        {
            
        }

        /// <summary>
        /// Starts the reset countdown before checking the message, so even a rejected sequence
        /// schedules the reset. The sequence length must equal the number of digits in affSeq plus
        /// 27, and otherwise the method returns.
        /// </summary>
        private void RequestReqOrderInfo(MqMessage mq)
        {
            StartOrderRefreshTimer();

            int offSet = Util.PosInfo.affSeq.ToString().Length;

            string BEFORE_AFFSEQ;
            string AFTER_AFFSEQ;
            string TABLENO;

            if (offSet + 27 != mq.orderSeq.Length)
            {
                return;
            }

            // Example with affSeq 12345: offSet is 5, so orderSeq must be 32 characters. The first
            // 13 characters, the next 5, and the 13 characters starting at index 18 are cut out.
            string fullKey = mq.orderSeq;

            BEFORE_AFFSEQ = fullKey.Substring(0, 13);
            AFTER_AFFSEQ = fullKey.Substring(13, offSet);
            TABLENO = fullKey.Substring(mq.orderSeq.Length - 14, 13);
        }

        /// <summary>
        /// Shows the duplicate login message on the dispatcher. A Cancel result restarts the
        /// application into logout.
        /// </summary>
        private void DuplicateLogin(MqMessage mq)
        {
            Util.consoleLog("DuplicateLogin");

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                CommonPopup popup = new CommonPopup("확인", Message.MESSAGE_DUPLICATELOGIN);
                var mywindow = Window.GetWindow(this);
                popup.Owner = mywindow;
                popup.ShowDialog();

                if (popup.Result == MessageBoxResult.Cancel)
                {
                    Util.RestartForLogout();
                }
            }));
        }

        /// <summary>
        /// Moves a cancelled order out of the receipt queue and into the cancel queue. It then
        /// plays the cancel sound and opens the cancellation browser when that browser is free.
        /// </summary>
        public void DeliveryAgencyCancel(MqMessage mq)
        {
            MenuOrderCancelList.Add(mq.orderSeq);
            if (MenuOrderList.Contains(mq.orderSeq))
            {
                MenuOrderList.Remove(mq.orderSeq);
            }

            if (this.Browser1.Visibility != Visibility && this.Browser3.Visibility != Visibility) // Order 화면이 아니면
            {
                // The looped cancel sound then blocks other looped sounds in
                // ChangeNotificationSound until StopNotificationSound clears it.
                ChangeNotificationSound(Properties.Resources.T2_evdanor_order_cancle, "T2_evdanor_order_cancle");
            }
            else
            {
                ChangeNotificationSoundOnce(Properties.Resources.T2_evdanor_order_cancle);
            }

            // The cancellation shows immediately only when Browser3 holds no order and Browser1's
            // visibility matches the window's. Otherwise it waits in MenuOrderCancelList for
            // ShowMenuOrderView or CloseOrderCancelView.
            if (string.IsNullOrEmpty(this.Browser3.currentOrderSeq) && Browser1.Visibility == Visibility)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    WindowState = WindowState.Maximized;
                    this.Browser3.Visibility = Visibility.Visible;
                    this.Browser3.menuOrderUrl = MenuOrderUtil.GetMenuOrderCanceltUrl(mq.orderSeq);
                    this.Browser3.currentOrderSeq = mq.orderSeq;
                }));
            }

        }

        /// <summary>
        /// Updates an external order's state from a reload message, plays the pickup or
        /// delivery-complete sound, reloads the board if it is visible, and stores the server's
        /// waiting-order count.
        /// </summary>
        private void ReloadOrder(MqMessage mq)
        {
            // 주문조회
            string orderCode;
            string orderStatus;

            // With an underscore, the part at index 1 must be exactly 25 characters, and its last
            // 14 characters become the order code. A part of any other length changes nothing.
            if (mq.orderSeq.Contains("_"))
            {
                orderStatus = mq.orderSeq.Split('_')[1];
                if ("25".Length + 23 == orderStatus.Length)
                {
                    orderCode = orderStatus.Substring(orderStatus.Length - 14);
                    // State 0 is stored as -1, and states 4 and 5 are stored as their own number
                    // through ChangeEmptytoZero. Any other state leaves the order unchanged.
                    switch (mq.deliveryState)
                    {
                        case 0:
                            App.OrderPage.UpadateExternOrderDataByOrderCode(orderCode, -1);
                            break;
                        case 4:
                        case 5:
                            App.OrderPage.UpadateExternOrderDataByOrderCode(orderCode, CommonUtil.ChangeEmptytoZero(mq.deliveryState.ToString()));
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Without an underscore, the whole sequence is used as the delivery number, with
                // the same state mapping as above.
                switch (mq.deliveryState)
                {
                    case 0:
                        App.OrderPage.UpadateExternOrderDataByDeliveryNum(mq.orderSeq, -1);
                        break;
                    case 4:
                    case 5:
                        App.OrderPage.UpadateExternOrderDataByDeliveryNum(mq.orderSeq, CommonUtil.ChangeEmptytoZero(mq.deliveryState.ToString()));
                        break;
                    default:
                        break;
                }
            }

            // The sound for states 4 and 5 plays even when no matching order was updated.
            if (mq.deliveryState == 4)
            {
                ChangeNotificationSoundOnce(Properties.Resources.N7_evdanor_order_pickup_complete);
            }

            if (mq.deliveryState == 5)
            {
                ChangeNotificationSoundOnce(Properties.Resources.N8_evdanor_order_delivery_complete);
            }

            // The board is reloaded only while visible. It is first pointed back at the main board
            // URL if it had navigated elsewhere.
            if (this.Browser1.Visibility == Visibility.Visible)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    if (this.Browser1.menuOrderUrl != MenuOrderUtil.GetMenuOrderUiUrl())
                    {
                        this.Browser1.menuOrderUrl = MenuOrderUtil.GetMenuOrderUiUrl();
                    }
                    this.Browser1.currentOrderSeq = string.Empty;
                    this.Browser1.ReloadOrder(mq.orderSeq);
                }));
            }

            // A missing count becomes 0, so auto close is not blocked by a message without one.
            _smartOrderCount = mq.waitingOrderCount ?? 0;

        }
        /// <summary>
        /// Always queues the sheet. It is shown right away only when Browser2 is free and
        /// Browser1's visibility matches the window's. Otherwise CloseReceiptView brings it up
        /// later from the queue.
        /// </summary>
        public void OrderSheetReceived(MqMessage mq)
        {
            MenuOrderList.Add(mq.orderSeq);

            if (string.IsNullOrEmpty(this.Browser2.currentOrderSeq)
               && this.Browser1.Visibility == Visibility)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    WindowState = WindowState.Maximized;
                    this.Browser2.Visibility = Visibility.Visible;
                    App.MainViewModel.CurrentPage.Visibility = Visibility.Collapsed;
                    this.Browser2.menuOrderUrl = MenuOrderUtil.GetMenuOrderSheetUrl(mq.orderSeq);
                    this.Browser2.currentOrderSeq = mq.orderSeq;
                }));
            }
        }

        /// <summary>
        /// Maximizes the window and shows the order board when both queues are empty. It then shows
        /// the head of each queue in its browser and stops the looping sound.
        /// </summary>
        public void ShowMenuOrderView()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                this.WindowState = WindowState.Maximized;
            }));

            if (MenuOrderList.Count == 0 && MenuOrderCancelList.Count == 0)
            {
                this.Browser1.Visibility = Visibility.Visible;
                App.MainViewModel.CurrentPage.Visibility = Visibility.Collapsed;
                this.Browser1.currentOrderSeq = string.Empty;
                this.Browser1.OrderMainClick();
            }

            if (MenuOrderList.Count > 0)
            {
                this.Browser2.Visibility = Visibility.Visible;
                this.Browser2.menuOrderUrl = MenuOrderUtil.GetMenuOrderSheetUrl(MenuOrderList[0]);
                this.Browser2.currentOrderSeq = MenuOrderList[0];
            }
            else
            {
                this.Browser2.Visibility = Visibility.Collapsed;
                this.Browser2.menuOrderUrl = "about:blank";
            }

            if (MenuOrderCancelList.Count > 0)
            {
                this.Browser3.Visibility = Visibility.Visible;
                this.Browser3.menuOrderUrl = MenuOrderUtil.GetMenuOrderCanceltUrl(MenuOrderCancelList[0]);
                this.Browser3.currentOrderSeq = MenuOrderCancelList[0];
            }
            else
            {
                this.Browser3.Visibility = Visibility.Collapsed;
                this.Browser3.menuOrderUrl = "about:blank";
            }

            // StopSoundLoop joins the sound thread, which can wait for a whole PlaySync, so it
            // runs on the thread pool instead of blocking the caller.
            Task.Run(() =>
            {
                StopNotificationSound();
            });

        }

        /// <summary>
        /// Hides the order board, restores the main page and resets the board to its main view. It
        /// then gives the need-match popup a chance to open.
        /// </summary>
        public void CloseSOManagementView()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
            {
                this.WindowState = WindowState.Normal;
            }));

            this.Browser1.Visibility = Visibility.Collapsed;
            App.MainViewModel.CurrentPage.Visibility = Visibility.Visible;
            this.Browser1.currentOrderSeq = string.Empty;
            this.Browser1.OrderMainClick();
            if (this.Browser1.Visibility == Visibility.Collapsed)
            {
                Instance().ShowNeedMatchPopup();
            }
        }

        /// <summary>
        /// Drops the sheet just shown and shows the next one. Example: with the queue [A, B] and A
        /// shown, A is removed and B is shown. With the queue empty, the browser goes blank and the
        /// orders set aside in MenuOrderListTemp go back to the front.
        /// </summary>
        public void CloseReceiptView()
        {
            // 불러온 영수증드릴 인덱스 제거
            if (!string.IsNullOrEmpty(this.Browser2.currentOrderSeq))
            {
                MenuOrderList.Remove(this.Browser2.currentOrderSeq);
            }

            if (MenuOrderList.Count > 0)
            {
                this.Browser2.menuOrderUrl = MenuOrderUtil.GetMenuOrderSheetUrl(MenuOrderList[0]);
                this.Browser2.currentOrderSeq = MenuOrderList[0];
            }
            else
            {
                this.Browser2.menuOrderUrl = "about:blank";

                if (MenuOrderListTemp.Count > 0) // 취소하면서 잠시 제거한 주문들
                {
                    MenuOrderList.InsertRange(0, MenuOrderListTemp);
                    MenuOrderListTemp.Clear();
                }
            }
        }

        /// <summary>
        /// Sets the shown sequence aside in MenuOrderListTemp without removing it from
        /// MenuOrderList.
        /// </summary>
        public void CloseReceiptViewCustom()
        {
            if (!string.IsNullOrEmpty(this.Browser2.currentOrderSeq))
            {
                MenuOrderListTemp.Add(this.Browser2.currentOrderSeq);
            }
        }

        /// <summary>
        /// Drops the cancellation just shown and shows the next one in the queue, or blanks the
        /// browser when the queue is empty.
        /// </summary>
        public void CloseOrderCancelView()
        {
            // 불러온 영수증드릴 인덱스 제거
            if (!string.IsNullOrEmpty(this.Browser3.currentOrderSeq))
            {
                MenuOrderCancelList.Remove(this.Browser3.currentOrderSeq);
            }

            if (MenuOrderCancelList.Count > 0)
            {
                this.Browser3.menuOrderUrl = MenuOrderUtil.GetMenuOrderCanceltUrl(MenuOrderCancelList[0]);
                this.Browser3.currentOrderSeq = MenuOrderCancelList[0];
            }
            else
            {
                this.Browser3.menuOrderUrl = "about:blank";
            }
        }

        /// <summary>
        /// Fetches the full table order from the server and fills in the approval fields from the
        /// push message. It rewrites OrderTime from "yyyyMMddHHmmss" to "yyyy-MM-dd HH:mm:ss", the
        /// form ShowNeedMatchPopup parses, and then hands the order to SetOrderData.
        /// </summary>
        public void MakeTableOrderData(MqMessage mq)
        {
            OrderInfo_Req req = new OrderInfo_Req();
            req.fixedCode = Util.PosInfo.FixedCode;
            req.orderSeq = mq.orderSeq;

            ServerAPIHandler.ServerSendCallAsync<OrderInfo_Res>(ServerAPIHandler.SERVERAPIName.API_REQ_ORDERINFO, req, (res) =>
            {
                if (res != null && res.menuOrder != null)
                {
                    res.menuOrder.ApprovalDate = mq.approvalDate;
                    res.menuOrder.ApprovalName = mq.finName;
                    res.menuOrder.ApprovalNo = mq.approvalNo;
                    res.menuOrder.Installment = mq.installment;

                    string strDatetime = res.menuOrder.OrderTime;
                    try
                    {
                        DateTime dateTime;
                        // TryParseExact does not throw on bad text. On failure, dateTime keeps the
                        // default DateTime value and that value is what gets formatted.
                        DateTime.TryParseExact(res.menuOrder.OrderTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime);
                        strDatetime = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        res.menuOrder.OrderTime = strDatetime;
                    }
                    catch (Exception ex)
                    {
                        Util.consoleLog(ex);
                    }

                    this.SetOrderData(res.menuOrder);

                    ThreadPool.QueueUserWorkItem(state =>
                    {
                    });
                }
            }, null, true, true);
        }

        // 배달, 포장 주문 처리
        public void MakeDeliveryOrderData(MqMessage mq, int ordertype)
        {
            OrderInfo_Req req = new OrderInfo_Req();
            req.fixedCode = Util.PosInfo.FixedCode;
            req.orderSeq = mq.orderSeq;

            ServerAPIHandler.ServerSendCallAsync<OrderInfo_Res>(ServerAPIHandler.SERVERAPIName.API_REQ_ORDERINFO, req, (res) =>
            {
                if (res != null && res.menuOrder != null)
                {
                    MenuOrder menuOrder = res.menuOrder;
                    menuOrder.ApprovalDate = mq.approvalDate;
                    menuOrder.ApprovalName = mq.finName;
                    menuOrder.ApprovalNo = mq.approvalNo;
                    menuOrder.Installment = mq.installment;

                    string strDatetime = menuOrder.OrderTime;
                    try
                    {
                        DateTime dateTime;
                        DateTime.TryParseExact(menuOrder.OrderTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTime);
                        strDatetime = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        menuOrder.OrderTime = strDatetime;
                    }
                    catch (Exception ex)
                    {
                        Util.consoleLog(ex);
                    }

                    // Both prints run before the external order is inserted, and they receive the
                    // already reformatted OrderTime.
                    MakeOrderSheetPrint(menuOrder, false);
                    MakeOrderReceiptPrint(menuOrder, false);

                    string address = "";
                    string phone = "";
                    string ownerName = menuOrder.ToOwner;
                    string totalPrice = menuOrder.ToTalPrice.ToString();
                    string productName = "배달상품";
                    string deliveryFee = "0";
                    string deliveryFeeType = "";

                    // Without rider data, the phone and address stay empty and the fee stays "0".
                    if (menuOrder.Rider != null)
                    {
                        phone = menuOrder.Rider.Phone;
                        address = menuOrder.Rider.Address;
                        deliveryFee = menuOrder.Rider.RiderFee.ToString();
                    }

                    int index = 0;
                    // Only menus whose names start with a digit or a Hangul syllable count toward
                    // the summary. Example: a first match with Count 2 and a second with Count 1
                    // give index 3, so the name becomes the first menu's name followed by " 외 2건".
                    foreach (Menu menu in menuOrder.Menus)
                    {
                        if (Regex.IsMatch(menu.Name, @"^[0-9가-힣]"))
                        {
                            if (index == 0)
                            {
                                productName = menu.Name;
                            }
                            index = index + menu.Count;
                        }
                    }

                    if (index > 1)
                    {
                        productName = $"{productName} 외 {index - 1}건";
                    }

                    // Only ordertype 1 gets a fee type label. Type 0 keeps it empty.
                    if (ordertype == 1)
                    {
                        deliveryFeeType = "모든오더";
                    }

                    // The order sequence is passed for two parameters, and ReloadOrder later looks
                    // orders up either by delivery number or by the tail of the sequence.
                    App.OrderPage.InsertExternOrderData(ordertype, menuOrder.OrderTime, phone, address, ownerName, totalPrice, productName, deliveryFee, mq.orderSeq, mq.orderSeq, deliveryFeeType);
                }
            }, null, true, true);
        }


        #region 골프연습장
        /// <summary>
        /// Copies the room number, status and message into a GolfTableInfo and passes it to the
        /// golf table page. The integer status is cast straight to ViewModel.RoomStatus, and any
        /// exception is only logged.
        /// </summary>
        private void RoomStatusEvent(GolfMqMessage mq)
        {
            if (mq == null) return;

            try
            {
                var tableInfo = new GolfTableInfo
                {
                    storeRoomNo = mq.storeRoomNo,
                    roomStatus = (ViewModel.RoomStatus)mq.roomStatus,
                    statusMessage = mq.statusMessage,
                };

                App.GolfTablePage.UpdateRoomStatus(tableInfo);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error processing GameStatusEvent: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the room, course, hole and player count into a GolfTableInfo for the golf table
        /// page. A null message is ignored and exceptions are only logged.
        /// </summary>
        private void GameStatusEvent(GolfMqMessage mq)
        {
            if (mq == null) return;

            try
            {
                var tableInfo = new GolfTableInfo
                {
                    storeRoomNo = mq.storeRoomNo,
                    courseName = mq.courseName,
                    holeNumber = mq.holeNumber,
                    userCount = mq.userCount,
                };

                App.GolfTablePage.UpdateGameStatus(tableInfo);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error processing GameStatusEvent: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Turns a paid table order into prepaid lines and merges them into the wait list of each
        /// matching table. When no table matches a non-delivery order, it stores the order as
        /// needing a match.
        /// </summary>
        public void SetOrderData(MenuOrder menuOrder)
        {
            try
            {
                // A local order already linked to this payment sequence means it has been applied,
                // so a repeated push is ignored.
                List<Veldevel.Database.Model.Order> orderList = SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(menuOrder.OrderSeq, 1);
                if (orderList != null && orderList.Count > 0)
                {
                    return;
                }

                // 선결제 사이드금액
                // menuOrder.TableNo = "탁자번호_구역명", 탁자번호만 있는 경우도됨.
                
                // 대기테이블 리스트 적용
                ObservableCollection<OrderMenuModel> PrepaidSalesList = MakeNewSaleList(menuOrder, false);
                ObservableCollection<OrderMenuModel> finalSalesList;
                List<Veldevel.Database.Model.Table> tableinfolist = null;
                string[] nametemp = new string[0];
                // Example: TableNo "5_A" splits into ["5", "A"], and the lookup gets "A" first and
                // "5" second. "5" alone, or a value with two or more underscores, is looked up
                // whole with an empty second argument.
                if (menuOrder.TableNo.Contains("_"))
                {
                    nametemp = menuOrder.TableNo.Split(new string[] { "_" }, StringSplitOptions.None);
                }

                if (nametemp.Length == 2)
                {
                    tableinfolist = SQLite.Instance().DaoTable.GetTablesByTableName(nametemp[1], nametemp[0]);
                }
                else
                {
                    tableinfolist = SQLite.Instance().DaoTable.GetTablesByTableName(menuOrder.TableNo, "");
                }

                if (tableinfolist != null)
                {
                    if (tableinfolist.Count > 0)
                    {
                        // One table name can match several rows. Each row gets its own merged wait
                        // list, a need-match record flagged as matched, and a page refresh.
                        foreach (Veldevel.Database.Model.Table tableinfo in tableinfolist)
                        {
                            TableInfo tableModel = new TableInfo
                            {
                                TableSeq = tableinfo.TableSeq,
                                SectionSeq = tableinfo.SectionSeq,
                                SectionCode = tableinfo.SectionCode,
                                SectionName = tableinfo.SectionName,
                                TableCode = tableinfo.TableCode,
                                TableName = tableinfo.TableName,
                                TableSort = tableinfo.TableSort,
                                LocationX = tableinfo.LocationX,
                                LocationY = tableinfo.LocationY,
                                Width = tableinfo.Width,
                                Height = tableinfo.Height,
                                AddDate = tableinfo.Add_date,
                                ModDate = tableinfo.Mod_date,
                                Useflag = tableinfo.Useflag,
                                TableMode = TableMode.Setting,
                                TableType = TableType.Order
                            };

                            finalSalesList = MakeTelleZaPlusOrder(PrepaidSalesList, tableModel, menuOrder);
                            tableModel.SalesList = finalSalesList;
                            AddNewMatchData(tableModel, menuOrder, finalSalesList, true);

                            RefreshPage(finalSalesList, tableModel);
                        }

                        // The deferred page sections are rebuilt once after all matched tables are
                        // updated.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate ()
                        {
                            App.OrderDeferPage.SectionReSetting();
                        }));

                    }
                    else if (!menuOrder.IsDelivery)
                    {
                        // With no matching table, a temporary table with sequence 0 is used. The
                        // record is stored as unmatched, which adds it to NeedMatchList and may
                        // open the popup. Delivery orders without a table skip this.
                        TableInfo tableModel = MakeTempTableInfo(menuOrder);
                        MakeTelleZaPlusOrder(PrepaidSalesList, tableModel, menuOrder);
                        AddNewMatchData(tableModel, menuOrder, PrepaidSalesList, false);
                    }
                }
                else if (!menuOrder.IsDelivery)
                {
                    TableInfo tableModel = MakeTempTableInfo(menuOrder);
                    MakeTelleZaPlusOrder(PrepaidSalesList, tableModel, menuOrder);
                    AddNewMatchData(tableModel, menuOrder, PrepaidSalesList, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

                App.CallSentryMessageSend(this, ex.ToString());
            }
        }

        /// <summary>
        /// Removes a cancelled prepaid order's lines from the wait lists of the tables recorded for
        /// it. When no table is recorded, it uses a temporary table instead.
        /// </summary>
        public void SetMinusOrderData(OrderInfo_Res res)
        {
            try
            {
                List<Veldevel.Database.Model.Order> orderList = SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(res.menuOrder.OrderSeq, 1);
                // Continues only when zero or one local order is linked to the payment sequence. A
                // null result or several orders end the call.
                if (orderList == null || orderList.Count > 1)
                {
                    return;
                }

                // 대기테이블 리스트 적용
                ObservableCollection<OrderMenuModel> finalSalesList;
                
                // Tables come from the need-match record of this payment, not from the table name
                // as in SetOrderData.
                List<Veldevel.Database.Model.Table> tableinfoList = SQLite.Instance().DaoNeedMatchOrder.GetTablesByPayOrderSeq(res.menuOrder.OrderSeq);

                if (tableinfoList != null)
                {
                    if (tableinfoList.Count > 0)
                    {
                        // 매칭되는 테이블 리스트가 있으므로 리스트 건 만큼 루프
                        foreach(Veldevel.Database.Model.Table tableinfo in tableinfoList)
                        {
                            TableInfo tableModel = new TableInfo
                            {
                                TableSeq = tableinfo.TableSeq,
                                SectionSeq = tableinfo.SectionSeq,
                                SectionCode = tableinfo.SectionCode,
                                SectionName = tableinfo.SectionName,
                                TableCode = tableinfo.TableCode,
                                TableName = tableinfo.TableName,
                                TableSort = tableinfo.TableSort,
                                LocationX = tableinfo.LocationX,
                                LocationY = tableinfo.LocationY,
                                Width = tableinfo.Width,
                                Height = tableinfo.Height,
                                AddDate = tableinfo.Add_date,
                                ModDate = tableinfo.Mod_date,
                                Useflag = tableinfo.Useflag,
                                TableMode = TableMode.Setting,
                                TableType = TableType.Order
                            };

                            finalSalesList = MakeTelleZaMinusOrder(tableModel, res);
                            tableModel.SalesList = finalSalesList;
                            RefreshPage(finalSalesList, tableModel);
                        }

                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate ()
                        {
                            App.OrderDeferPage.SectionReSetting();
                        }));

                    }
                    else if (!res.menuOrder.IsDelivery)
                    {
                        // In this branch the first query returned no rows. The lookup is repeated,
                        // and its first row, if any, is used.
                        Veldevel.Database.Model.Table needmatchtable = SQLite.Instance().DaoNeedMatchOrder.GetTablesByPayOrderSeq(res.menuOrder.OrderSeq).FirstOrDefault();

                        if (needmatchtable != null)
                        {
                            TableInfo tableModel = new TableInfo
                            {
                                TableSeq = needmatchtable.TableSeq,
                                SectionSeq = needmatchtable.SectionSeq,
                                SectionCode = needmatchtable.SectionCode,
                                SectionName = needmatchtable.SectionName,
                                TableCode = needmatchtable.TableCode,
                                TableName = needmatchtable.TableName,
                                TableSort = needmatchtable.TableSort,
                                LocationX = needmatchtable.LocationX,
                                LocationY = needmatchtable.LocationY,
                                Width = needmatchtable.Width,
                                Height = needmatchtable.Height,
                                AddDate = needmatchtable.Add_date,
                                ModDate = needmatchtable.Mod_date,
                                Useflag = needmatchtable.Useflag,
                                TableMode = TableMode.Setting,
                                TableType = TableType.Order
                            };

                            finalSalesList = MakeTelleZaMinusOrder(tableModel, res);
                            tableModel.SalesList = finalSalesList;
                            RefreshPage(finalSalesList, tableModel);
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate ()
                            {
                                App.OrderDeferPage.SectionReSetting();
                            }));
                        }
                        else
                        {
                            // With no recorded table, the minus order is applied to a temporary
                            // table with sequence 0, and no page refresh follows.
                            MakeTelleZaMinusOrder(MakeTempTableInfo(res.menuOrder), res);
                        }
                    }
                }
                else if (!res.menuOrder.IsDelivery)
                {
                    // Here the first query returned null, so the repeated lookup uses ?. to cope
                    // with another null.
                    Veldevel.Database.Model.Table needmatchtable = SQLite.Instance().DaoNeedMatchOrder.GetTablesByPayOrderSeq(res.menuOrder.OrderSeq)?.FirstOrDefault();

                    if (needmatchtable != null)
                    {
                        TableInfo tableModel = new TableInfo
                        {
                            TableSeq = needmatchtable.TableSeq,
                            SectionSeq = needmatchtable.SectionSeq,
                            SectionCode = needmatchtable.SectionCode,
                            SectionName = needmatchtable.SectionName,
                            TableCode = needmatchtable.TableCode,
                            TableName = needmatchtable.TableName,
                            TableSort = needmatchtable.TableSort,
                            LocationX = needmatchtable.LocationX,
                            LocationY = needmatchtable.LocationY,
                            Width = needmatchtable.Width,
                            Height = needmatchtable.Height,
                            AddDate = needmatchtable.Add_date,
                            ModDate = needmatchtable.Mod_date,
                            Useflag = needmatchtable.Useflag,
                            TableMode = TableMode.Setting,
                            TableType = TableType.Order
                        };

                        finalSalesList = MakeTelleZaMinusOrder(tableModel, res);
                        tableModel.SalesList = finalSalesList;
                        RefreshPage(finalSalesList, tableModel);
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate ()
                        {
                            App.OrderDeferPage.SectionReSetting();
                        }));
                    }
                    else
                    {
                        MakeTelleZaMinusOrder(MakeTempTableInfo(res.menuOrder), res);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

                App.CallSentryMessageSend(this, ex.ToString());
            }
        }



        /// <summary>
        /// Builds one prepaid sale line per menu, with its options serialized into the line.
        /// isminus negates the line for cancellation. Example: Price 5000, Count 2, Amount 10000
        /// gives Price 10000, Quantity 2, Cost 5000, and with isminus Price -10000, Quantity -2,
        /// TotalPrice -10000, while Cost stays 5000.
        /// </summary>
        public ObservableCollection<OrderMenuModel> MakeNewSaleList(MenuOrder menuOrder, bool isminus)
        {
            ObservableCollection<OrderMenuModel> newSalesList = new ObservableCollection<OrderMenuModel>();
            int optionprice = 0;

            foreach (Menu menu in menuOrder.Menus)
            {
                // A code unknown to the POS, or one with an empty name, gets a synthetic product
                // with ProductSeq 0 that carries the pushed code, name and price.
                ProductModel productInfo = SQLite.Instance().DaoProduct.GetProductInfoByProductCode(menu.Code).FirstOrDefault();

                if (productInfo == null || productInfo.ProductName == "")
                {
                    productInfo = new ProductModel();
                    productInfo.CategorySeq = 0;
                    productInfo.CategoryCode = "";
                    productInfo.ProductSeq = 0;         //위에서 productCode에 해당하는 productSeq가 0 인 것은 테블릿에만 존재하는 메뉴이거나 POS의 productcode와 중복안되는 코드
                    productInfo.ProductCode = menu.Code;
                    productInfo.ProductName = menu.Name;
                    productInfo.ProductPrice = menu.Price;
                }

                // With isminus, the product price is also negated, and the product is stored in
                // ProductItem below.
                if (isminus)
                {
                    productInfo.ProductPrice = menu.Price * -1;
                }

                OrderMenuModel salesMenu = new OrderMenuModel
                {
                    ItemID = productInfo.ProductSeq,
                    ItemName = productInfo.ProductName,
                    TotalPrice = menu.Amount,
                    Price = menu.Amount,
                    Quantity = menu.Count,
                    Cost = menu.Price,
                    Discount = 0,
                    Category = productInfo.CategorySeq,
                    Remark = "선결제",
                    ProductItem = productInfo,
                    MenuType = OrderMenuType.PrePaid,
                    Payorderseq = menuOrder.OrderSeq,
                    MenuRequest = menu.Description,
                };
                if (isminus)
                {
                    salesMenu.Price = salesMenu.Price * -1;
                    salesMenu.Quantity = salesMenu.Quantity * -1;
                    salesMenu.TotalPrice = salesMenu.TotalPrice * -1;
                }

                ObservableCollection<OrderMenuModel> OrderOptionDetailList = new ObservableCollection<OrderMenuModel>();
                // Reset for each menu, so OptionTotalPrice holds only that menu's options.
                optionprice = 0;

                foreach (global::EVTELIN.Dto.Option option in menu.Options)
                {
                    // Not Exist in POS => Just Use Input Data
                    // Exist in POS => Use Product, But Use Input Price
                    ProductOptionDetail optionPro = SQLite.Instance().DaoOptionDetail.SelectOptionDetailByDetailCode(option.Code);

                    // An option unknown to the POS is built from the pushed code, name and price.
                    // A known option keeps its POS sequence and name but uses the pushed price.
                    if (optionPro == null || optionPro.Optiondetailname == null || optionPro.Optiondetailname == "")
                    {
                        optionPro = new ProductOptionDetail();
                        optionPro.Optiondetailcode = option.Code;
                        optionPro.Optiondetailname = option.Name;
                        optionPro.Optiondetailprice = option.Price;
                    }

                    OrderMenuModel OrderOptionDetailItem = new OrderMenuModel
                    {
                        ItemID = optionPro.Optiondetailseq,
                        ItemName = optionPro.Optiondetailname,
                        TotalPrice = menu.Amount,
                        Price = option.Price,
                        Cost = option.Price,
                        Discount = 0,
                        Remark = "선결제",
                        MenuType = OrderMenuType.PrePaid,
                        Payorderseq = menuOrder.OrderSeq,
                    };
                    if (isminus)
                    {
                        OrderOptionDetailItem.Price = OrderOptionDetailItem.Price * -1;
                        OrderOptionDetailItem.Quantity = OrderOptionDetailItem.Quantity * -1;
                        OrderOptionDetailItem.TotalPrice = OrderOptionDetailItem.TotalPrice * -1;
                    }


                    // The sum uses the raw option price, so it is not negated when isminus is set.
                    optionprice += option.Price;
                    OrderOptionDetailList.Add(OrderOptionDetailItem);
                }

                // The option lines are stored as JSON in SelectedOptionList, serialized with
                // CustomContractResolver as AddNewMatchData also does.
                var serializerSettings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
                string jsonString = JsonConvert.SerializeObject(OrderOptionDetailList, serializerSettings);

                salesMenu.SelectedOptionList = jsonString;
                salesMenu.OptionTotalPrice = optionprice;
                newSalesList.Add(salesMenu);
            }

            return newSalesList;
        }

        private void This_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        public void CallActivate()
        {
            this.Activate();
        }

        /// <summary>
        /// Returns the SHA-1 of the UTF-8 bytes as 40 lowercase hex characters, two per byte
        /// because of "x2".
        /// </summary>
        public static string ComputeSHA1Hash(string input)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();

                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));  // 16진수 문자열로 변환
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Encrypts trimmed text with AES-256 in CBC mode with PKCS7 padding and returns Base64.
        /// Null, empty or whitespace-only input returns an empty string.
        /// </summary>
        public static string getAESEncString(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString))
            {
                inputString = inputString.Trim();
            }

            if (string.IsNullOrEmpty(inputString))
            {
                return string.Empty;
            }

            byte[] encryptedStringBytes = null;

            RijndaelManaged rij = new RijndaelManaged();
            rij.KeySize = 256;
            rij.BlockSize = 128;
            rij.Mode = CipherMode.CBC;
            rij.Padding = PaddingMode.PKCS7;
            // The key is the UTF-8 bytes of this literal, which must come to 32 bytes for the
            // 256-bit key size. Decryption uses the same key and the same fixed 16-byte IV, so
            // changing either makes stored wait lists unreadable in MakeTelleZaPlusOrder and
            // MakeTelleZaMinusOrder.
            rij.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY____");
            rij.IV = new byte[16];

            ICryptoTransform encryptor = rij.CreateEncryptor(rij.Key, rij.IV);

            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    try
                    {
                        byte[] plainText = Encoding.UTF8.GetBytes(inputString);
                        cs.Write(plainText, 0, plainText.Length);
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.Message);
                        return "";
                    }
                }
                // ToArray is read only after the CryptoStream is disposed, because disposing
                // writes the final padded block into ms.
                encryptedStringBytes = ms.ToArray();
            }

            return Convert.ToBase64String(encryptedStringBytes);
        }

        /// <summary>
        /// Reverses getAESEncString with the same key, IV, mode and padding. Bad Base64, a wrong
        /// key or bad padding shows a message box and returns an empty string.
        /// </summary>
        public static string getAESDecString(string inputString)
        {

            RijndaelManaged rij = new RijndaelManaged();
            rij.Padding = PaddingMode.PKCS7;
            rij.Mode = CipherMode.CBC;
            rij.KeySize = 256;
            rij.BlockSize = 128;

            rij.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY____");
            rij.IV = new byte[16];

            string result = string.Empty;

            try
            {
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(inputString)))
                {
                    using (CryptoStream cs = new CryptoStream(ms, rij.CreateDecryptor(rij.Key, rij.IV), CryptoStreamMode.Read))
                    using (StreamReader sr = new StreamReader(cs))
                    {
                        result = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("ERROR CAUSED IN DEC :: " + exception.Message + " , " + exception.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Keeps exactly one of the two windows on screen. The floating window is shown whenever
        /// this window is not Visible.
        /// </summary>
        private void MainW_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                this._floatingWindow.Visibility = Visibility.Collapsed;
            }
            else
            {
                this._floatingWindow.Visibility = Visibility.Visible;
            }
        }

        #region 알림음 재생 스레드
        /// <summary>
        /// Plays notificationSound to the end, then waits _nSoundDelayMilliseconds in 100 ms steps,
        /// checking _shouldStop before each step so a stop request ends the wait within about 100
        /// ms.
        /// </summary>
        private void LoopSong()
        {
            while (!_shouldStop)
            {
                notificationSound.PlaySync();
                for (int i = 0; i < _nSoundDelayMilliseconds; i += 100) // 100ms 단위로 나눠서 중지 여부 체크
                {
                    if (_shouldStop) break;
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Stops any running loop first, so at most one sound thread plays at a time. The new
        /// thread is a background thread, so it does not keep the process alive.
        /// </summary>
        private void StartSoundLoop()
        {
            Console.WriteLine("Test1111");

            if (_soundLoopThread != null && _soundLoopThread.IsAlive)
            {
                StopSoundLoop();
            }

            _shouldStop = false;
            _soundLoopThread = new Thread(LoopSong);

            _soundLoopThread.IsBackground = true;
            _soundLoopThread.Start();
        }

        /// <summary>
        /// Join waits for the current PlaySync to finish plus up to 100 ms, so callers on the UI
        /// thread block that long. ShowMenuOrderView calls it from a pool thread.
        /// </summary>
        public void StopSoundLoop()
        {
            _shouldStop = true;

            if (_soundLoopThread != null && _soundLoopThread.IsAlive)
            {
                _soundLoopThread.Join();

                _soundLoopThread = null;
            }
        }

        /// <summary>
        /// Starts looping a new notification sound unless the same resource is already looping or
        /// the cancel sound was the last one started.
        /// </summary>
        public void ChangeNotificationSound(System.IO.UnmanagedMemoryStream soundResource, string strSoundResource)
        {
            // NotificationSound 변경 시 SoundPlayer가 플레이중에 서버에서 똑같은 이벤트가 다시 올 경우 소리가 끊긴다.
            if (strPreNotificatioSound == strSoundResource) // 이전에 인포팝업 소리를 켜놨는데, 픽업알림이 또 들어온 경우 무시
                return;
            // After a cancel sound, every looped sound is ignored until StopNotificationSound
            // clears the stored name.
            if (strPreNotificatioSound == "T2_evdanor_order_cancle") // 배달오더가 취소된 후에 들어온 대기조회를 무시
            {
                return; 
            }
            strPreNotificatioSound = strSoundResource;

            // The field is replaced before StartSoundLoop, so LoopSong plays the new resource.
            using (SoundPlayer _sound = notificationSound = new SoundPlayer(soundResource)) // 멤버변수 new 후 Dispose
            {
                StartSoundLoop();
            }


        }

        /// <summary>
        /// Stops the loop thread, halts the player and clears the stored name, which lets
        /// ChangeNotificationSound start again, even after a cancel sound.
        /// </summary>
        private void StopNotificationSound()
        {
            StopSoundLoop();
            notificationSound.Stop();
            strPreNotificatioSound = string.Empty;
        }
        #endregion

        #region 단발성 소리재생
        /// <summary>
        /// Plays a sound once on a thread-pool task, so the caller returns at once. Load and
        /// PlaySync run on that task, and each call replaces notificationSoundOnce.
        /// </summary>
        public void ChangeNotificationSoundOnce(UnmanagedMemoryStream soundResource)
        {
            Task.Run(() =>
            {
                using (SoundPlayer _sound = notificationSoundOnce = new SoundPlayer(soundResource)) // 멤버변수 new 후 Dispose
                {
                    notificationSoundOnce.Load();
                    notificationSoundOnce.PlaySync();
                }
            });
        }
        #endregion


        // 비밀번호3회초과로 잠김상태인지 판단하여 초기화 후, 초기화여부 리턴
        public static bool PasswordReset(string strFixedCode)
        {
            resetPassword_Req resetpasswordreq = new resetPassword_Req();
            resetpasswordreq.fixedCode = strFixedCode;
            resetpasswordreq.resetType = "N";

            // bReturn starts as true and is set to false only inside the callback when the first
            // reply is not a success. The method returns whatever value it holds when
            // ServerSendCallAsync returns.
            bool bReturn = true;

            ServerAPIHandler.ServerSendCallAsync<resetPassword_Res>(ServerAPIHandler.SERVERAPIName.API_RESET_PASSWORD, resetpasswordreq, (resPasswordReqire) =>
            {
                if (ServerAPIHandler.isSuccess(resPasswordReqire.resultCode))
                {
                    // When the server asks for a reset, user "00000" gets the SHA-512 of "9999".
                    // That user is saved locally with Supervisor type and uploaded, kept in
                    // TempUserModel, and a second request with resetType "Y" is sent.
                    if (resPasswordReqire.resetFlag == "Y")
                    {   // 비밀번호 초기화가 필요한 상황                        
                        // 유저 비밀번호 초기화 (9999)
                        List<User> userlist = Veldevel.Database.SQLite.Instance().DaoUser.GetEnableUserInfoByUserNO("00000");
                        if (userlist.Count > 0)
                        {
                            userlist[0].Password = EncUtill.getSha512("9999");

                            ViewModel.User.UserModel usermodel = new ViewModel.User.UserModel();
                            usermodel.UserName = userlist[0].Name;
                            usermodel.UserPw = userlist[0].Password;
                            usermodel.UseFlag = userlist[0].Useflag;
                            usermodel.UserType = ViewModel.User.UserType.Supervisor;
                            usermodel.UserID = userlist[0].UserId;
                            usermodel.UserNo = userlist[0].Userno;

                            // 로컬저장
                            Veldevel.Database.SQLite.Instance().DaoUser.UdateUserInfo(usermodel);

                            // 서버저장
                            ServerAPIHandler.UploadPOSUserPart(userlist);

                            Instance().TempUserModel = usermodel;

                            // 초기화완료신호
                            resetpasswordreq.resetType = "Y";


                            ServerAPIHandler.ServerSendCallAsync<resetPassword_Res>(ServerAPIHandler.SERVERAPIName.API_RESET_PASSWORD, resetpasswordreq, (resPasswordReset) =>
                            {
                                ServerAPIHandler.isSuccess(resPasswordReset.resultCode);

                            }, null, true, true);
                        }
                    }
                }
                else
                {
                    bReturn = false;
                }
            }, null, true, true);

            return bReturn;
        }

        /// <summary>
        /// Prints a temporary receipt for a pushed order through a fresh OrderDataHandleModel.
        /// isminus is passed on unchanged.
        /// </summary>
        public static void MakeOrderReceiptPrint(MenuOrder info, bool isminus)
        {
            OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();
            orderdatahandlemodel.CallTempReceiptPrint(info, isminus);
        }

        /// <summary>
        /// Prints a temporary order sheet through a fresh OrderDataHandleModel.
        /// MakeDeliveryOrderData calls it before the receipt.
        /// </summary>
        public static void MakeOrderSheetPrint(MenuOrder info, bool isminus)
        {
            OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();
            orderdatahandlemodel.CallTempSheetPrint(info, isminus);
        }


        /// <summary>
        /// Rider sheets go through the shared receiptPrintHandler rather than a new
        /// OrderDataHandleModel.
        /// </summary>
        public static void MakeRiderSheetPrint(MenuOrder info)
        {
            Instance().receiptPrintHandler.CallMakeRiderSheetPrint(info);
        }

        

        /// <summary>
        /// Prints the customer copy of a pushed order through a fresh OrderDataHandleModel.
        /// </summary>
        public static void MakeOrderCustomerPrint(MenuOrder info)
        {
            OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();
            orderdatahandlemodel.CallTempCustomerSheetPrint(info);
        }

        /// <summary>
        /// Builds a table with sequence 0 and zero layout for an order whose table name matched
        /// nothing. Only TableName carries data, copied from TableNo.
        /// </summary>
        public TableInfo MakeTempTableInfo(MenuOrder menuOrder)
        {
            return new TableInfo
            {
                TableSeq = 0,
                SectionSeq = 0,
                SectionCode = "",
                SectionName = "",
                TableCode = "",
                TableName = menuOrder.TableNo,
                TableSort = 0,
                LocationX = "0",
                LocationY = "0",
                Width = "0",
                Height = "0",
                AddDate = "",
                ModDate = "",
                Useflag = 1,
                TableMode = TableMode.Setting,
                TableType = TableType.Order
            };
        }

        /// <summary>
        /// Records the prepaid order through MakeTellezaOrderData. It then appends the new lines to
        /// the table's existing wait list, decrypted from the first wait row, saves the result and
        /// returns it.
        /// </summary>
        public static ObservableCollection<OrderMenuModel> MakeTelleZaPlusOrder(ObservableCollection<OrderMenuModel> PrepaidSalesList, TableInfo tableModel, MenuOrder menuOrder)
        {
            ObservableCollection<OrderMenuModel> finalSalesList;

            OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();

            orderdatahandlemodel.MakeTellezaOrderData(PrepaidSalesList, tableModel, menuOrder);
            
            finalSalesList = PrepaidSalesList;

            List<OrderWait> waitSalesInfoList = SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(tableModel);
            if (waitSalesInfoList.Count > 0)  // 임시데이터가 있는 경우
            {
                // Only the first wait row of the table is read. Its SalesList is stored encrypted,
                // so it is decrypted before the JSON is read.
                ObservableCollection<OrderMenuModel> prevWaitMenu = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(getAESDecString(waitSalesInfoList[0].SalesList));
                
                foreach(OrderMenuModel priceinfo in PrepaidSalesList)
                {
                    prevWaitMenu.Add(priceinfo);
                }

                finalSalesList = prevWaitMenu;
            }

            // 예약목록 추가

            tableModel.SalesList = finalSalesList;

            // fnSaveWaitList receives the merged list through tableModel.SalesList, which is set
            // just above.
            orderdatahandlemodel.fnSaveWaitList(tableModel);

            return finalSalesList;
        }

        /// <summary>
        /// Records the cancellation through MakeMinusTellezaOrderData. It then rebuilds the wait
        /// list of the first wait row linked to the payment, keeping only lines from other
        /// payments, and saves the result.
        /// </summary>
        public static ObservableCollection<OrderMenuModel> MakeTelleZaMinusOrder(TableInfo tableModel, OrderInfo_Res res)
        {
            // 매칭되는 선결제 대기 임시목록 제거
            ObservableCollection<OrderMenuModel> finalSalesList = new ObservableCollection<OrderMenuModel>();
            OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();

            orderdatahandlemodel.MakeMinusTellezaOrderData(tableModel, res);

            List<OrderWait> waitSalesInfoList = SQLite.Instance().DaoOrderWait.GetWaitSalesListByPayOrderSeq(res.menuOrder.OrderSeq);

            if (waitSalesInfoList.Count > 0)  // 임시데이터가 있는 경우
            {
                ObservableCollection<OrderMenuModel> prevWaitMenu = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(getAESDecString(waitSalesInfoList[0].SalesList));
                foreach (OrderMenuModel ordersales in prevWaitMenu)
                {
                    // Lines are matched by Payorderseq, so lines from other prepaid orders on the
                    // same table survive. Example: lines from payments P1 and P2, cancelling P1,
                    // leaves the P2 lines.
                    if (ordersales.Payorderseq != res.menuOrder.OrderSeq)
                    {
                        finalSalesList.Add(ordersales);
                    }
                }
            }

            // 예약목록 추가

            tableModel.SalesList = finalSalesList;

            orderdatahandlemodel.fnSaveWaitList(tableModel);

            // With nothing left, the wait row's status is set to "1".
            if (finalSalesList.Count == 0)
            {
                SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(tableModel, "1", "");
            }

            return finalSalesList;
        }

        /// <summary>
        /// Updates the order page on the dispatcher. A non-empty list replaces the page's sales
        /// only when the selected table is tableModel. An empty list is applied to whichever table
        /// is selected, and then the wait row status or the page row status is set to "1". The
        /// receipt search view is rebuilt in every case.
        /// </summary>
        public void RefreshPage(ObservableCollection<OrderMenuModel> SalesList, TableInfo tableModel)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    Veldevel.Views.Pages.OrderPage orderpage = App.OrderPage;

                    if (App.OrderPage.SelectTableInfo != null)
                    {
                        if (SalesList.Count > 0)
                        {
                            if (App.OrderPage.SelectTableInfo.TableSeq == tableModel.TableSeq)
                            {
                                orderpage.SalesList = SalesList;
                                orderpage.SaleListDataChange();
                            }
                        }
                        else
                        {
                            orderpage.SalesList = SalesList;

                            // 대기목록이 존재하는 경우 정보를 라벨에 갱신해주고 아니면 원래 방식대로 업데이트한다.
                            List<OrderWait> waitorderlist = SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(tableModel);

                            if (waitorderlist.Count > 0)
                            {
                                SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(tableModel, "1", "");
                            }
                            else
                            {
                                orderpage.CallUpdateStatusWaitOrderRow(orderpage.SelectTableInfo.TableSeq, "1", "", 0);
                            }
                        }
                    }

                    // 영수증드릴 화면을 업데이트해준다.
                    App.UCOrder_ReceiptSearch.MakeDefaultUI();
                }));
            }
            catch (Exception exx)
            {
                Util.consoleLog(exx);
            }
        }

        /// <summary>
        /// Stores a need-match record holding the sale lines as JSON. Matched orders get flag 1 and
        /// are stored only. Unmatched orders get flag 0, are added to NeedMatchList, and open the
        /// popup when the main page is showing, no popup is open and all three browsers are
        /// collapsed.
        /// </summary>
        public void AddNewMatchData(TableInfo tableinfo, MenuOrder menuOrder, ObservableCollection<OrderMenuModel> saleslist, bool ismatched)
        {
            var serializerSettings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
            string jsonString = JsonConvert.SerializeObject(saleslist, serializerSettings);

            NeedMatchOrder needOrder = new NeedMatchOrder();
            needOrder.TableName = menuOrder.TableNo;
            needOrder.PayOrderSeq = menuOrder.OrderSeq;
            needOrder.OrderTime = menuOrder.OrderTime;
            needOrder.TotalPrice = menuOrder.ToTalPrice;
            needOrder.SalesList = jsonString;
            // DesSalesList keeps the live list so RemoveMatchData can print it without parsing the
            // JSON.
            needOrder.DesSalesList = saleslist;

            if (ismatched)
            {
                needOrder.NeedMatchseq = SQLite.Instance().DaoNeedMatchOrder.InsertNeedMatchOrderInfo(tableinfo.TableSeq, menuOrder.OrderSeq, needOrder.TableName, jsonString, menuOrder.ToTalPrice, menuOrder.OrderTime, 1);
            }
            else
            {
                needOrder.NeedMatchseq = SQLite.Instance().DaoNeedMatchOrder.InsertNeedMatchOrderInfo(tableinfo.TableSeq, menuOrder.OrderSeq, needOrder.TableName, jsonString, menuOrder.ToTalPrice, menuOrder.OrderTime, 0);

                AddMatchDicData(needOrder);

                if (App.MainViewModel.CurrentPage.Visibility == Visibility.Visible && controlpopup == null)
                {
                    if (Browser1.Visibility == Visibility.Collapsed && Browser2.Visibility == Visibility.Collapsed && Browser3.Visibility == Visibility.Collapsed)
                    {
                        ShowNeedMatchPopup();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the need-match record as assigned to tableInfo. For the first linked order with
        /// Status 1, it moves that order to the table, prints the order sheet and kitchen copy from
        /// the stored lines, and removes the entry from NeedMatchList.
        /// </summary>
        public void RemoveMatchData(int needmatchseq, string payorderseq, TableInfo tableInfo)
        {
            SQLite.Instance().DaoNeedMatchOrder.UpdateNeedMatchOrderInfo(needmatchseq, tableInfo.TableSeq, tableInfo.TableCode, tableInfo.TableName, 1);

            List<Veldevel.Database.Model.Order> orderList = SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(payorderseq, 1);

            // Orders are moved and printed only when the entry is in NeedMatchList. The database
            // record is updated either way.
            if (NeedMatchList.ContainsKey(needmatchseq))
            {
                NeedMatchOrder content = NeedMatchList[needmatchseq];

                if (orderList != null)
                {
                    //여기서 시간에 따른 테이블명을 업데이트 해줌
                    foreach (Veldevel.Database.Model.Order item in orderList)
                    {
                        if (item.Status == 1)
                        {
                            item.Sectioncode = tableInfo.SectionCode;
                            item.Sectionname = tableInfo.SectionName;
                            item.Tablecode = tableInfo.TableCode;
                            item.Tablename = tableInfo.TableName;

                            SQLite.Instance().DaoOrder.UpdateOrderTableData(item.Orderseq, tableInfo.SectionCode, tableInfo.SectionName, tableInfo.TableCode, tableInfo.TableName, Instance()._currentUserInfo.Userno, Instance()._currentUserInfo.Name);

                            ObservableCollection<OrderMenuModel> s = content.DesSalesList;

                            List<OrderPrintRow> rowsToInsert = new List<OrderPrintRow>();

                            List<OrderPayment> orderpaymentList = SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(item.Ordercode);

                            // Shared by menu and option rows, so receipt row numbers run in order
                            // across both. Example: a menu with two options gives the rows 0, 1
                            // and 2.
                            int count = 0;

                            // 영수증출력용 준비작업
                            foreach (OrderMenuModel order in s)
                            {
                                OrderPrintRow row = new OrderPrintRow();
                                row.Printrowseq = order.PrintRowSeq;
                                row.Orderseq = item.Orderseq;
                                row.Ordercode = item.Ordercode;
                                row.Receiptrowno = count++;
                                row.Typeflag = 1;
                                row.Rowseq = order.ItemID;
                                row.Rowcode = order.ItemID.ToString();
                                row.Rowname = order.ItemName;
                                row.Rowcost = order.Cost;
                                row.Rowcount = order.Quantity;
                                row.Rowprice = order.Price;
                                row.Status = 1;
                                rowsToInsert.Add(row);
                                foreach (OrderMenuModel orderoption in order.ToOrderMenuModel())
                                {
                                    OrderPrintRow optionrow = new OrderPrintRow();
                                    optionrow.Printrowseq = orderoption.PrintRowSeq;
                                    optionrow.Orderseq = item.Orderseq;
                                    optionrow.Ordercode = item.Ordercode;
                                    optionrow.Receiptrowno = count++;
                                    // Option rows use type 0 with count and price 0, so only the
                                    // menu row, type 1, carries the amount.
                                    optionrow.Typeflag = 0;
                                    optionrow.Rowseq = orderoption.ItemID;
                                    optionrow.Rowname = orderoption.ItemName;
                                    optionrow.Rowcost = orderoption.Cost;
                                    optionrow.Rowcount = 0;
                                    optionrow.Rowprice = 0;
                                    optionrow.Status = 1;
                                    rowsToInsert.Add(optionrow);
                                }

                                // A menu request adds a type 2 row with status 3 and receipt row
                                // 0, whose text holds the request.
                                if(order.MenuRequest != null && order.MenuRequest != "")
                                {
                                    OrderPrintRow deliveryrequestrow = new OrderPrintRow();
                                    deliveryrequestrow.Printrowseq = -1;
                                    deliveryrequestrow.Orderseq = item.Orderseq;
                                    deliveryrequestrow.Ordercode = item.Ordercode;
                                    deliveryrequestrow.Receiptrowno = 0;
                                    deliveryrequestrow.Typeflag = 2;
                                    deliveryrequestrow.Rowseq = -1;
                                    deliveryrequestrow.Rowcode = "";
                                    deliveryrequestrow.Rowname = $"*요청 : {order.MenuRequest}";
                                    deliveryrequestrow.Rowcost = 0;
                                    deliveryrequestrow.Rowcount = 0;
                                    deliveryrequestrow.Rowprice = 0;
                                    deliveryrequestrow.Status = 3;

                                    rowsToInsert.Add(deliveryrequestrow);
                                }
                            }

                            // 주문서출력
                            Instance().receiptPrintHandler.SettingPrintData(item, tableInfo, orderpaymentList, rowsToInsert, null);

                            Instance().receiptPrintHandler.CallMakeOrderSheetPrint(false);

                            //주방 프린트(외)
                            Instance().receiptPrintHandler.SettingPrintData(item, tableInfo, orderpaymentList, rowsToInsert, null);

                            Instance().receiptPrintHandler.CallMakeOrderCustomerPrint(2);

                            // Only the first order with status 1 is moved and printed.
                            break;
                        }
                    }
                }
                RemoveMatchDicData(needmatchseq);
            }
        }
        /// <summary>
        /// Appends prepaid lines to the table's existing wait list, saves it, and refreshes the
        /// order page and the deferred sections. Unlike MakeTelleZaPlusOrder, it records no order
        /// data, and exceptions end the call silently.
        /// </summary>
        public void UpdateOrderDeferPage(TableInfo tableModel, ObservableCollection<OrderMenuModel> PrepaidSalesList)
        {
            try
            {
                ObservableCollection<OrderMenuModel> finalSalesList;

                OrderDataHandleModel orderdatahandlemodel = new OrderDataHandleModel();

                finalSalesList = PrepaidSalesList;

                List<OrderWait> waitSalesInfoList = SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(tableModel);
                if (waitSalesInfoList.Count > 0)  // 임시데이터가 있는 경우
                {
                    ObservableCollection<OrderMenuModel> prevWaitMenu = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(getAESDecString(waitSalesInfoList[0].SalesList));
                    foreach (OrderMenuModel ordersales in PrepaidSalesList)
                    {
                        prevWaitMenu.Add(ordersales);
                    }

                    finalSalesList = prevWaitMenu;
                }

                tableModel.SalesList = finalSalesList;

                orderdatahandlemodel.fnSaveWaitList(tableModel);

                RefreshPage(finalSalesList, tableModel);

                Application.Current.Dispatcher.Invoke(new Action(delegate ()
                {
                    App.OrderDeferPage.SectionReSetting();
                }));
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Shows the oldest need-match order in a modal popup. It does so only while a sale of
        /// Postype 1 is open and no order or payment view is active, and it closes any popup left
        /// over once the list is empty.
        /// </summary>
        public void ShowNeedMatchPopup()
        {
            if (Saledate != "" && _currentPosSale.Postype == 1 && _currentPosSale.SaleSeq != 0 && !CheckNowPaying())
            {
                try
                {
                    if (NeedMatchList.Count == 0)
                    {
                        if (controlpopup != null)
                        {
                            this.Dispatcher.Invoke(new Action(delegate ()
                            {
                                controlpopup.Close();
                                controlpopup = null;
                            }));
                        }
                    }
                    else
                    {
                        NeedMatchOrder matchOrder = NeedMatchList.First().Value;
                        string datetime = matchOrder.OrderTime;
                        try
                        {
                            DateTime orderTime;
                            // This expects the "yyyy-MM-dd HH:mm:ss" form that MakeTableOrderData
                            // writes. Example: "…09:30:00" becomes "MM.dd 09:30:00" with the
                            // order's month and day.
                            DateTime.TryParseExact(matchOrder.OrderTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out orderTime);
                            datetime = orderTime.ToString("MM.dd HH:mm:ss");
                        }
                        catch (Exception ex)
                        {
                            MakeLog.MakeLogString("matchOrder.OrderTime ConvertError" + matchOrder.OrderTime + " " + ex.ToString());
                        }

                        try
                        {
                            this.Dispatcher.Invoke(new Action(delegate ()
                            {
                                UCOrder_ShowSetNeedOrderPopup needOrderPopup = new UCOrder_ShowSetNeedOrderPopup();
                                needOrderPopup.lbtTableName.InputText = matchOrder.TableName;
                                needOrderPopup.lbOrderTime.InputText = datetime;
                                needOrderPopup.KeepOrderItemList = matchOrder.GetSalesList;
                                needOrderPopup.PayOrderSeq = matchOrder.PayOrderSeq;

                                controlpopup = new ControlPopup(null);
                                controlpopup.rootGrid.Children.Add(needOrderPopup);
                                controlpopup.Owner = this;

                                // Saving closes this popup and calls the method again, which shows
                                // the next entry. When the list is empty, nothing more opens.
                                needOrderPopup.SaveClicked += (s, args) =>
                                {
                                    if (controlpopup != null)
                                    {
                                        this.Dispatcher.Invoke(new Action(delegate ()
                                        {
                                            controlpopup.Close();
                                            controlpopup = null;
                                        }));
                                        ShowNeedMatchPopup();
                                    }
                                };

                                // ShowDialog blocks inside Dispatcher.Invoke until the popup
                                // closes.
                                controlpopup.ShowDialog();
                            }));
                        }
                        catch (Exception ex)
                        {
                            MakeLog.consoleLog("UCOrder_ShowSetNeedOrderPopup error" + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Util.consoleLog(ex);
                }
            }
        }

        /// <summary>
        /// Treats the order page being current as busy, as well as any of its discount, receipt
        /// search, complex sale or sub sale views being shown. Need-match popups wait while this
        /// returns true.
        /// </summary>
        public static bool CheckNowPaying()
        {
            Veldevel.Views.Pages.OrderPage orderpage = App.OrderPage;

            if (App.MainViewModel.CurrentPage is Veldevel.Views.Pages.OrderPage)
            {
                return true;
            }

            if (orderpage.IsShowDiscount || orderpage.IsShowReceiptSearch || orderpage.IsShowSalesComplex || orderpage.IsShowSalesSub)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds only new keys, so a record already waiting keeps its first entry.
        /// </summary>
        public void AddMatchDicData(NeedMatchOrder needMatchOrder)
        {
            if (!NeedMatchList.ContainsKey(needMatchOrder.NeedMatchseq))
            {
                NeedMatchList.Add(needMatchOrder.NeedMatchseq, needMatchOrder);
            }
        }

        /// <summary>
        /// Removes the entry if present. A missing key is ignored.
        /// </summary>
        public void RemoveMatchDicData(int needMatchseq)
        {
            if (NeedMatchList.ContainsKey(needMatchseq))
            {
                NeedMatchList.Remove(needMatchseq);
            }
        }

        /// <summary>
        /// Queues an upload that failed, but only if its text contains "/backup/". Duplicate text
        /// is not queued twice, and every call also checks that the uploader is running.
        /// </summary>
        public void AddData(string objectstring)
        {
            if (objectstring.Contains("/backup/"))
            {
                if (!UploadFailQueue.Contains(objectstring))
                {
                    UploadFailQueue.Add(objectstring);
                }

                // The first failure starts the five-second retry timer. When a call sees trycount
                // at 3, it stops the timer and resets the count, so the next failure starts a new
                // cycle.
                if (trycount == 0)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        TimerStart();
                    }));
                }
                else if (trycount == 3)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        TimerStop();
                        trycount = 0;
                    }));
                }
            }

            CheckUploaderAlive();
        }

        /// <summary>
        /// Creates the timer on first use with a five-second interval and one Tick handler. Later
        /// calls only restart it.
        /// </summary>
        public void TimerStart()
        {
            if (uploadFailTimer == null)
            {
                uploadFailTimer = new DispatcherTimer();
                uploadFailTimer.Interval = TimeSpan.FromSeconds(5);
                uploadFailTimer.Tick += uploadFailTimer_Tick;
                uploadFailTimer.IsEnabled = true;
            }

            uploadFailTimer.Start();
        }

        /// <summary>
        /// Detaches and stops the timer and drops it, so TimerStart builds a fresh one next time.
        /// trycount is left as it is.
        /// </summary>
        public void TimerStop()
        {
            if (uploadFailTimer != null)
            {
                uploadFailTimer.Tick -= uploadFailTimer_Tick;
                uploadFailTimer.IsEnabled = false;
                uploadFailTimer.Stop();
                uploadFailTimer = null;
            }
        }

        /// <summary>
        /// Each tick retries at most the number of entries queued when it began, so entries added
        /// during the tick wait for the next one. An empty queue stops the timer.
        /// </summary>
        private void uploadFailTimer_Tick(object sender, EventArgs e)
        {
            if (UploadFailQueue.Count > 0)
            {
                int processed = 0;
                int total = UploadFailQueue.Count;
                while (UploadFailQueue.Any() && processed < total)
                {
                    processed++;

                    // Each entry is "target&payload" split on '&'. Example: "t&p" gives target "t"
                    // and payload "p". An entry with no '&' has no parts[1].
                    string[] parts = UploadFailQueue.Take().Split('&');
                    string target = parts[0];
                    string payload = parts[1];

                    try
                    {
                        // A failed resend is logged and not re-queued here.
                        ServerAPIHandler.recallServerWebRequest(payload, target);
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                }

                // Only ticks that found entries count. After three of them the timer stops even if
                // entries remain.
                trycount++;

                if (trycount == 3)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                    {
                        TimerStop();
                    }));
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    TimerStop();
                }));
            }
        }

        /// <summary>
        /// Sets ExternOrderTimerUse to the given value. Nothing else happens.
        /// </summary>
        public void ExternOrderBoolSetting(bool value)
        {
            ExternOrderTimerUse = value;
        }

        /// <summary>
        /// Looks for the hidden message window of the uploader process. When none is found and the
        /// uploader exe sits in the application folder, it starts the exe and waits half a second.
        /// Errors are only logged.
        /// </summary>
        public void CheckUploaderAlive()
        {
            try
            {
                if (CommonUtil.GetMessageWindowHandleByProcessName("MPOSUploader", "HiddenMessageWindow") == IntPtr.Zero)
                {
                    Console.WriteLine("uploader를 찾을 수 없습니다.");

                    string uploaderPath = AppDomain.CurrentDomain.BaseDirectory + "MPOSUploader.exe";
                    if (File.Exists(uploaderPath))
                    {
                        Process.Start(uploaderPath);
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }
    }
}
