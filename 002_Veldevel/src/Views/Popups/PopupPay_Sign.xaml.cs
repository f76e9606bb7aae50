/*
 * Shows a popup bound to itself whose MessageText is a fixed notice that a signature has been
 * requested. One constructor only loads the view; the other also assigns an owner window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EVTELIN.Common.Utility;
using Veldevel.Properties;
using Veldevel.Database;
using Veldevel.Common;


namespace Veldevel.Views.Popups
{
    /// <summary>
    /// PopupPay_Sign.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupPay_Sign : PopupBase
    {
        
        public string MessageText
        {
            get
            {
                return "서명을 요청하였습니다";
            }
        }

        /// <summary>
        /// 대기창 생성자
        /// </summary>
        public PopupPay_Sign()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// 대기창 생성자
        /// </summary>
        public PopupPay_Sign(Window parent, int maxValue = 60)
        {

            InitializeComponent();
            this.DataContext = this;

            // A null parent falls back to the application's main window, cast to PosMain, as the
            // owner.
            if (parent == null)
                this.Owner = (Window)(PosMain)Application.Current.MainWindow;
            else this.Owner = parent;

        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
