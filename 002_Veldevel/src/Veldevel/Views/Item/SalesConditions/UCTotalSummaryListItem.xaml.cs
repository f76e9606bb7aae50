using System.Windows.Controls;
using System.Windows.Markup;

namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// UCTotalSummaryListItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCTotalSummaryListItem : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in XAML; nothing else runs here.
        /// </summary>
        public UCTotalSummaryListItem()
        {
            InitializeComponent();
        }
    }
}
