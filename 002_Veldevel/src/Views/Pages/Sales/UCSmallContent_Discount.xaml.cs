using Veldevel.Common;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCSmallContent_Discount.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSmallContent_Discount : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this control defines no code-behind behaviour.
        /// </summary>
        public UCSmallContent_Discount()
        {
            InitializeComponent();
        }
    }
}
