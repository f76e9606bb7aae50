using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Views.UserControls; // 공통 UCTextInput 추가

using Veldevel.Core.Api;
using Veldevel.Core.Api.Model;
using Veldevel.Core.Models;
using Newtonsoft.Json;

using Veldevel.Core.Api.Enum;
using static Veldevel.Core.Api.ApiUrls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCDscountSelect.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCDiscountSelect_back : UserControl
    {
        public UCDiscountSelect_back()
        {
            InitializeComponent();
        }
    }
}
