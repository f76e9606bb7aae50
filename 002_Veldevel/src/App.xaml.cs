/*
 * Starts the POS application. OnStartup sets the Korean culture for every thread, configures file
 * logging and starts Sentry reporting when a DSN is configured. It then creates and shows the
 * single PosMain window and its tray icon, and OnExit disposes the Sentry handle. Static members
 * hold the main view model and lazily built pages so any screen can reach the same instances.
 * CallSentryMessageSend writes an error to the log file and, when Sentry is on, to Sentry.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Sentry;
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using Veldevel.ViewModel;
using Veldevel.Views.Pages;
using Veldevel.Views.Pages.Sales;

namespace Veldevel
{
    /// <summary>
    /// POS 프로그램 시작점: 로그(log4net)와 오류 보고(Sentry)를 켜고 메인 창(PosMain)을 띄운다.
    /// 전역 상태와, 메인 창의 화면 전환 뷰모델, 프로그램 내내 하나씩 쓰는 화면들(처음 쓸 때 만든다)을 가진다.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Logger used by CallSentryMessageSend; it writes to the file appender set up in
        /// ConfigureLog.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(App));

        /// <summary>
        /// Handle returned by InitSentry. It is null when no DSN is configured, and the
        /// null-conditional Dispose in OnExit allows for that.
        /// </summary>
        private IDisposable _sentry;

        public static bool isLoaded { get; set; }

        public static bool IsFirst { get; set; }

        /// <summary>메인 창(PosMain)의 현재 화면. PosMain이 만든다.</summary>
        public static MainViewModel MainViewModel { get; set; }

        private static OrderPage _orderPage;
        private static SalesManagement _salesManagement;
        private static SalesCondition _salesCondition;
        private static OrderDeferPage _orderDeferPage;
        private static GolfTablePage _golfTablePage;
        private static UCOrder_ReceiptSearch _ucOrder_ReceiptSearch;

        /// <summary>
        /// Each page is built on its first read and the same instance is returned afterwards, so a
        /// page keeps its state between navigations.
        /// </summary>
        public static OrderPage OrderPage => _orderPage ?? (_orderPage = new OrderPage());
        public static SalesManagement SalesManagement => _salesManagement ?? (_salesManagement = new SalesManagement());
        public static SalesCondition SalesCondition => _salesCondition ?? (_salesCondition = new SalesCondition());
        public static OrderDeferPage OrderDeferPage => _orderDeferPage ?? (_orderDeferPage = new OrderDeferPage());
        public static GolfTablePage GolfTablePage => _golfTablePage ?? (_golfTablePage = new GolfTablePage());
        public static UCOrder_ReceiptSearch UCOrder_ReceiptSearch => _ucOrder_ReceiptSearch ?? (_ucOrder_ReceiptSearch = new UCOrder_ReceiptSearch());

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            IsFirst = true;

            // Setting both the current thread and the defaults for new threads makes number and
            // date formatting on worker threads follow ko-KR as well.
            CultureInfo culture = new CultureInfo("ko-KR");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            // Logging is configured before the main window is created so messages written while
            // PosMain starts reach the log file.
            ConfigureLog();
            _sentry = InitSentry();

            MainWindow = PosMain.Instance();
            MainWindow.Show();
            PosMain.Instance().loadSystemTray();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _sentry?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// log4net 설정 파일이 없으므로 여기서 설정한다: 실행 폴더의 Log\veldevel.log에 날짜별로 남긴다.
        /// </summary>
        private static void ConfigureLog()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();

            RollingFileAppender appender = new RollingFileAppender
            {
                File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "veldevel.log"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                DatePattern = "yyyyMMdd",
                Layout = layout
            };
            appender.ActivateOptions();

            BasicConfigurator.Configure(appender);
        }

        /// <summary>
        /// Sentry DSN은 App.config의 SentryDsn 설정. 비어 있으면 Sentry 보고를 하지 않는다.
        /// </summary>
        public static IDisposable InitSentry()
        {
            string dsn = ConfigurationManager.AppSettings["SentryDsn"];
            return string.IsNullOrWhiteSpace(dsn) ? null : SentrySdk.Init(dsn);
        }

        public static void CallSentryMessageSend(object sender, string message)
        {
            // 보낸 곳: 문자열은 그대로, API 이름 같은 열거값은 값까지, 그 밖에는 형식 이름
            string from = sender is string name ? name
                        : sender is Enum ? sender.GetType().Name + "." + sender
                        : sender?.GetType().Name;
            // For example, sender "Login" gives "Login : msg", and a null sender gives " : msg"
            // because the null name concatenates as empty.
            string text = from + " : " + message;
            Log.Error(text);
            // The message is always logged, but it goes to Sentry only when the SDK is enabled,
            // which here happens when InitSentry found a DSN.
            if (SentrySdk.IsEnabled)
            {
                SentrySdk.CaptureMessage(text, SentryLevel.Error);
            }
        }
    }
}
