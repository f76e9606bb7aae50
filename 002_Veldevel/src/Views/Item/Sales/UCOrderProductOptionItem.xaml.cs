/*
 * Code-behind with no logic beyond the constructor, which builds the control's XAML-defined
 * element tree through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Item.Sales
{
    public partial class UCOrderProductOptionItem : UserControl
    {
        public UCOrderProductOptionItem()
        {
            InitializeComponent();
        }
    }
}
