using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// 할인/할증 산정방법 선택 유저컨트롤
    /// </summary>
    public partial class UCDiscountSelect : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this control keeps no state of its own.
        /// </summary>
        public UCDiscountSelect()
        {
            InitializeComponent();
        }
    }
}
