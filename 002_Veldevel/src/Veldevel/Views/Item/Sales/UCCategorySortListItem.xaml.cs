/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout when constructed.
 */
using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCCategorySortListItem.xaml
    /// </summary>
    public partial class UCCategorySortListItem : UserControl
    {
        public UCCategorySortListItem()
        {
            InitializeComponent();
        }
    }
}
