/*
 * Hosts a CefSharp Chromium browser for an order web page; the browser is created with the control
 * and placed into BrowserInner when the control loads. On Loaded, a JSHandler built from _winMode
 * is exposed to page script as "mdpyPcpos", so _winMode must be set before the control loads.
 * menuOrderUrl drives the page address. Hiding the control navigates to about:blank unless
 * _preLoadMode is set, and the finished blank load then invokes closeAction. ReloadOrder and
 * OrderMainClick run script in the page on the UI thread, and the close button asks the main
 * window to close the view that matches _winMode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Threading;
using System.Net.NetworkInformation;

using CefSharp.Wpf;
using CefSharp;
using Microsoft.Win32;

using EVTELIN.Common.DllApi;
using EVTELIN.Common.Utility;
using System.Windows.Media.Animation;
using CefSharp.Wpf.Experimental;

namespace Veldevel.Views.UserControls
{
    public partial class Main_MenuOrderBrowser : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 주문 seq 번호
        /// </summary>
        public string currentOrderSeq { set; get; }
        /// <summary>
        /// When true, hiding the control keeps the current page instead of blanking it.
        /// </summary>
        public bool _preLoadMode { set; get; }
        /// <summary>
        /// Read on Loaded, to build the JSHandler, and by Button_Click, to choose which view to
        /// close.
        /// </summary>
        public OrderWindowMode _winMode { set; get; }

        public Main_MenuOrderBrowser()
        {
            InitializeComponent();
        }
        public ChromiumWebBrowser browser { get; set; } = new ChromiumWebBrowser();

        /// <summary>
        /// Runs on every Loaded event, registering the script object and attaching the event
        /// handlers each time it runs.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            BrowserInner.Content = browser;
            // With legacy binding enabled, registered objects are available to page script without
            // the page binding them itself.
            browser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            browser.JavascriptObjectRepository.Register("mdpyPcpos", new global::EVTELIN.Common.DllApi.JSHandler(_winMode), isAsync: false, options: null);

            browser.WpfKeyboardHandler = new WpfImeKeyboardHandler(browser); // 한글 조합 문제
            browser.ConsoleMessage += OnBrowserConsoleMessage;
            this.IsVisibleChanged += Main_MenuOrderBrowser_IsVisibleChanged;
            browser.FrameLoadEnd += Browser_FrameLoadEnd;
        }

        public Action closeAction { get; set; }

        /// <summary>
        /// CefSharp raises FrameLoadEnd off the UI thread, so the address check is marshalled
        /// through the dispatcher. The check is made once for each frame that finishes loading, and
        /// it tests the browser address rather than e.Frame.
        /// </summary>
        private void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // 주문창 닫기
                if (browser.Address == "about:blank")
                {
                    closeAction?.Invoke();
                }
            }));
        }

        private void Main_MenuOrderBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to hidden counts; becoming visible again does not restore the previous
            // address.
            if ((bool)e.NewValue == false && !_preLoadMode)
            {
                // 웹 페이지를 숨길 때 화면을 완전히 비우기 위해 빈 URL로 설정
                browser.Address = "about:blank";
            }
        }

        private void OnBrowserConsoleMessage(object sender, ConsoleMessageEventArgs args)
        {
        }


        /// <summary>
        /// The change callback sets browser.Address for every value change, including bindings that
        /// bypass the CLR setter, so assigning through the setter sets the address twice.
        /// </summary>
        public static readonly DependencyProperty menuOrderUrlProperty = DependencyProperty.Register(
            "menuOrderUrl", typeof(string), typeof(Main_MenuOrderBrowser),
            new FrameworkPropertyMetadata(string.Empty, (d, e) => ((Main_MenuOrderBrowser)d).browser.Address = (string)e.NewValue)
        );
        public string menuOrderUrl
        {
            get { return (string)this.GetValue(menuOrderUrlProperty); }
            set
            {
                browser.Address = value;
                this.SetValue(menuOrderUrlProperty, value);
            }
        }

        /// <summary>
        /// Casts the main window to PosMain and closes the view for the current mode; any mode
        /// other than these three does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            switch (this._winMode)
            {
                case OrderWindowMode.ORDER:
                    ((PosMain)Application.Current.MainWindow).CloseSOManagementView();
                    break;
                case OrderWindowMode.RECEIPT:
                    ((PosMain)Application.Current.MainWindow).CloseReceiptView();
                    break;
                case OrderWindowMode.CANCEL:
                    ((PosMain)Application.Current.MainWindow).CloseOrderCancelView();
                    break;
            }
        }

        /// <summary>
        /// The script runs in the page on the UI thread without waiting for it to finish. Errors
        /// raised inside the page come back in the returned task, not in this catch.
        /// </summary>
        public void ReloadOrder(string orderSeq)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    browser.EvaluateScriptAsync("reloadOrderEventFn();");
                }
                catch
                {
                    Util.consoleLog("!!!!!! ReloadOrderEventFn Exception !!!!!!!!!");
                }
            }));
        }

        /// <summary>
        /// Sends two scripts one after the other without waiting for either result. The first
        /// clicks the first link whose text contains the menu label; the second clicks the first
        /// ".btn span" whose text contains the refresh label. The second may therefore run before
        /// the effects of the first click have finished.
        /// </summary>
        public void OrderMainClick()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    string script = "var element = document.evaluate('//a[contains(text(), \"주문내역\")]', document, null, XPathResult.FIRST_ORDERED_NODE_TYPE, null).singleNodeValue; if (element) { element.click(); }";
                    browser.EvaluateScriptAsync(script);

                    string reloadScript = @"
                        var buttons = document.querySelectorAll('.btn span');
                        for (var i = 0; i < buttons.length; i++) {
                            if (buttons[i].textContent.includes('새로고침')) {
                                buttons[i].click();
                                break;
                            }
                        }
                    ";
                    browser.EvaluateScriptAsync(reloadScript);

                }
                catch
                {
                    Util.consoleLog("!!!!!! OrderMainClick Exception !!!!!!!!!");
                }
            }));
        }

        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
    }
}
