/*
 * Second step page. The keypad's extra button navigates to a new PageStep3 each time, and the
 * clear button empties the lmtb_PayCode field and focuses that control.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// pageStep2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageStep2 : Page
    {
        public PageStep2()
        {
            InitializeComponent();

            //터치 키보드
            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }

        private void Keypad_ExtraButtonClick(object sender)
        {
            NavigationService.Navigate(new PageStep3());
        }
        private void Keypad_ClearButtonClick(object sender)
        {
            // Clears this field whichever control has focus, unlike the later steps.
            lmtb_PayCode.tbInput.Text = "";
            lmtb_PayCode.Focus();
        }
    }
}
