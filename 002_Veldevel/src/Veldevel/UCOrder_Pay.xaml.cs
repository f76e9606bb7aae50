using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOrder_Pay.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_Pay : UserControl
    {
        /// <summary>
        /// Only builds the XAML layout; this control adds no handlers or state.
        /// </summary>
        public UCOrder_Pay()
        {
            InitializeComponent();
        }
    }
}
