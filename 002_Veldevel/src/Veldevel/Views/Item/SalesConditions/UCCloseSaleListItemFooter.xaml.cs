/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;




namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// Interaction logic for UCCloseSaleListItemFooter.xaml
    /// </summary>
    public partial class UCCloseSaleListItemFooter : UserControl
    {
        public UCCloseSaleListItemFooter()
        {
            InitializeComponent();
        }
    }
}
