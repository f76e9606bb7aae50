/*
 * First page of a numbered step chain. The keypad's extra button tells the hosting
 * NavigationService to go to PageStep2, and the clear button empties the merchant field and
 * focuses it.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// pageStep1.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageStep1 : Page
    {
        public PageStep1()
        {
            InitializeComponent();

            //터치 키보드
            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }

        private void Keypad_ExtraButtonClick(object sender)
        {
            // The page must be hosted in a navigation container such as a Frame, because
            // NavigationService is null otherwise.
            NavigationService.Navigate(new PageStep2());
        }
        private void Keypad_ClearButtonClick(object sender)
        {
            lmtb_gameng.tbInput.Text = "";
            // Focus goes to the outer control itself, not its inner tbInput.
            lmtb_gameng.Focus();
        }

    }
}
