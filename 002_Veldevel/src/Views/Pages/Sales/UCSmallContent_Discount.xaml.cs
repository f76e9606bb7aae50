using Veldevel.Common;
using Veldevel.Common.Channel;
using Veldevel.Core.Api;
using Veldevel.Core.Api.Enum;
using Veldevel.Core.Api.Model;
using Veldevel.Core.Models;
using Veldevel.Core.Models.Sales;
using System.Windows;
using System.Windows.Controls;
using static Veldevel.Core.Api.ApiUrls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCSmallContent_Discount.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSmallContent_Discount : UserControl
    {
        public UCSmallContent_Discount()
        {
            InitializeComponent();
        }
    }
}
