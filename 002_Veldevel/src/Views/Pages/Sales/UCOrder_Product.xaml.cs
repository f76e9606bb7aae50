using Veldevel.Common;
using Veldevel.Core.Api.Enum;
using Veldevel.Core.Models;
using Veldevel.Core.Models.Sales;
using Veldevel.Core.Models.Sales.Order;
using Veldevel.ViewModel.Sales;


using System.Windows;
using System.Windows.Controls;
using Veldevel.Common.Channel;
using Veldevel.Core.Models.CAT;
using Veldevel.Views.Pages.Sales.Payment;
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
