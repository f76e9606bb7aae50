/*
 * Shows a document from a URL in an embedded Chromium browser and reports the user's OK or Cancel
 * choice through events. Both constructors place the one browser instance in the Browser content
 * host and then navigate it to the given URL. Only the first constructor hands an agree action to
 * the popup base.
 */
using CefSharp.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// Popup_TermsDetail.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Popup_TermsDetail : Custom.PopupControl
    {
        /// <summary>
        /// One browser per popup, created with the field and then attached as content by whichever
        /// constructor runs.
        /// </summary>
        ChromiumWebBrowser browser = new ChromiumWebBrowser();
        public Popup_TermsDetail(string contentUrl, Action agreeAction) : base(agreeAction)
        {
            InitializeComponent();

            Browser.Content = browser;
            browser.Address = contentUrl;
        }
        public Popup_TermsDetail(string contentUrl):base()
        {
            InitializeComponent();

            Browser.Content = browser;
            browser.Address = contentUrl;
        }
        public event EventHandler CancelClicked;
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OkClicked;
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            OkClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
