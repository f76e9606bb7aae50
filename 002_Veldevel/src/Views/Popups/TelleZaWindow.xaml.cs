using System.Windows;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 모든페이(TelleZa) 결제 요청 뒤 고객 결제가 끝나거나 취소될 때까지 띄워 두는 대기 창.
    /// </summary>
    public partial class TelleZaWindow : Window
    {
        public TelleZaWindow(string qrString = "")
        {
            InitializeComponent();
            tbQrString.Text = qrString;
        }
    }
}
