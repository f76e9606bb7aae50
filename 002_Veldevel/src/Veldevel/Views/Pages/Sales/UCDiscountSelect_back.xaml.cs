using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Views.UserControls; // 공통 UCTextInput 추가

using Newtonsoft.Json;

using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCDscountSelect.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCDiscountSelect_back : UserControl
    {
        /// <summary>
        /// This control has no code-behind logic; the constructor only loads its XAML layout.
        /// </summary>
        public UCDiscountSelect_back()
        {
            InitializeComponent();
        }
    }
}
