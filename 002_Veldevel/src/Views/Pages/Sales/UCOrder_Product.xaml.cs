/*
 * Code-behind that only loads the order product control's XAML layout, adding no fields, handlers
 * or logic.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Sales;


using System.Windows;
using System.Windows.Controls;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOrder_Product.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_Product : UserControl
    {

        public UCOrder_Product()
        {
            InitializeComponent();
        }
    }
}
