/*
 * Hosts the settings tabs and swallows Backspace while focus rests on one of the four setting
 * radio buttons. A preview handler on the tab control does this before the focused element
 * receives the key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCSalesSetting.xaml 상호 작용 논리
    /// </summary>
    public partial class UCSalesSetting : UserControl
    {
        public UCSalesSetting()
        {
            InitializeComponent();
            this.mainTabControl.PreviewKeyDown += new KeyEventHandler(mainTabControl_PreviewKeyDown);
        }

        // 매장정보 설정시 뒤로가기 방지
        private void mainTabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (CheckTextFocused() && e.Key == Key.Back)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true only when one of these four radio buttons itself has focus; focus on an
        /// element inside their pages does not count.
        /// </summary>
        public bool CheckTextFocused()
        {
            if (this.rbFinishTimeSetting.IsFocused
                || this.rbCashDrawerSetting.IsFocused
                || this.rbShopTypeSetting.IsFocused
                || this.rbOtherPayTypeSetting.IsFocused)
            {
                return true;
            }
            return false;
        }

    }
}
