using System.Windows;
using System.Windows.Controls;

using Veldevel.Common;
using Veldevel.Views.UserControls; // 공통 UCTextInput 추가

using Newtonsoft.Json;



using static System.Runtime.CompilerServices.RuntimeHelpers;
using Veldevel.ViewModel.Sales;


namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOptionSelect.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOptionSelect : UserControl
    {

        /// <summary>
        /// The control has no code-behind logic; construction only loads the XAML-defined layout.
        /// </summary>
        public UCOptionSelect()
        {
            InitializeComponent();
        }
    }
}
