/*
 * WPF user control code-behind whose constructor just calls InitializeComponent to load the layout
 * defined in markup.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    public partial class UCOtherPaySortListItem : UserControl
    {
        public UCOtherPaySortListItem()
        {
            InitializeComponent();
        }
    }
}
