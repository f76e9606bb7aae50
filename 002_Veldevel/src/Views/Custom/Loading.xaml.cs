using System.Windows.Controls;

namespace Veldevel.Views.Custom
{
    /// <summary>
    /// 진행 표시(처리 중 문구와 움직이는 막대). 로딩 팝업(Views.Popups.Loading)이 담는다.
    /// </summary>
    public partial class Loading : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; any showing or hiding is up to the containing popup.
        /// </summary>
        public Loading()
        {
            InitializeComponent();
        }
    }
}
