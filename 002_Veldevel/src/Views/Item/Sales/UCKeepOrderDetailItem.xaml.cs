using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// UCKeepOrderDetailItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCKeepOrderDetailItem : UserControl
    {
        public UCKeepOrderDetailItem()
        {
            // This must run first so the children defined in XAML exist.
            InitializeComponent();
        }
    }
}
