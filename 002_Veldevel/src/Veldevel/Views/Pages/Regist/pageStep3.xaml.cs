/*
 * Third step page with two password inputs. The keypad's extra button navigates to PageStep4, and
 * the clear button empties only whichever of the two text boxes has focus.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// pageStep3.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageStep3 : Page
    {
        public PageStep3()
        {
            InitializeComponent();

            //터치 키보드
            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }

        private void Keypad_ExtraButtonClick(object sender)
        {
            NavigationService.Navigate(new PageStep4());
        }
        private void Keypad_ClearButtonClick(object sender)
        {
            // If neither text box has focus, nothing is cleared.
            if (lmtb_Password.tbInput.IsFocused == true)
            {
                lmtb_Password.tbInput.Text = "";
                lmtb_Password.tbInput.Focus();
            }
            else if (lmtb_PasswordRe.tbInput.IsFocused == true)
            {
                lmtb_PasswordRe.tbInput.Text = "";
                lmtb_PasswordRe.tbInput.Focus();
            }

        }
    }
}
