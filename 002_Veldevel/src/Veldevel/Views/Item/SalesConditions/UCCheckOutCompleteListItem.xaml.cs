using Veldevel.Common;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// UCCloseSaleListItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCCloseSaleListItem : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in XAML; nothing else runs here.
        /// </summary>
        public UCCloseSaleListItem()
        {
            InitializeComponent();
        }
    }
}
