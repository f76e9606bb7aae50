/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;




namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// Interaction logic for UCExternOrderListItem.xaml
    /// </summary>
    public partial class UCExternOrderListItem : UserControl
    {
        public UCExternOrderListItem()
        {
            InitializeComponent();
        }
    }
}
