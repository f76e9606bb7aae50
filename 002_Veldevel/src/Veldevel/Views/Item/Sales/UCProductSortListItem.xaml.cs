/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout when constructed.
 */
using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCProductSortListItem.xaml
    /// </summary>
    public partial class UCProductSortListItem : UserControl
    {
        public UCProductSortListItem()
        {
            InitializeComponent();
        }
    }
}
