using Veldevel.Common;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Easy.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Easy : UserControl
    {
        /// <summary>
        /// Only builds the XAML layout; this control adds no handlers or state.
        /// </summary>
        public UCPay_Easy()
        {
            InitializeComponent();
        }
    }
}
