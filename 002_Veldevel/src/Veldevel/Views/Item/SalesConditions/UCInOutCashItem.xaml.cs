using System.Windows.Controls;

namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// UCInOutCashItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCInOutCashItem : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in XAML; nothing else runs here.
        /// </summary>
        public UCInOutCashItem()
        {
            InitializeComponent();
        }
    }
}
