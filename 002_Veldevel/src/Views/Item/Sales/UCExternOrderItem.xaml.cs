/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    public partial class UCExternOrderItem : UserControl
    {
        public UCExternOrderItem()
        {
            InitializeComponent();
        }
    }
}
