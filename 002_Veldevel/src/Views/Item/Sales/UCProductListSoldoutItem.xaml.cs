/*
 * Holds only a constructor that calls InitializeComponent, so all of this control's content comes
 * from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    public partial class UCProductListSoldoutItem : UserControl
    {
        public UCProductListSoldoutItem()
        {
            InitializeComponent();
        }
    }
}
