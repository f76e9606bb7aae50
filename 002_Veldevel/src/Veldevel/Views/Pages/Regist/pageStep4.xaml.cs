/*
 * Fourth step page with merchant and phone inputs. The keypad's extra button navigates to
 * PageStep5, the last page in the chain, and the clear button empties whichever of the two fields
 * has focus.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// pageStep4.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageStep4 : Page
    {
        public PageStep4()
        {
            InitializeComponent();

            //터치 키보드
            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }

        private void Keypad_ExtraButtonClick(object sender)
        {
            NavigationService.Navigate(new PageStep5());
        }
        private void Keypad_ClearButtonClick(object sender)
        {
            if (lmtb_Gameng.tbInput.IsFocused == true)
            {
                lmtb_Gameng.tbInput.Text = "";
                // Focus is checked on the inner tbInput but given back to the outer control.
                lmtb_Gameng.Focus();
            }
            else if (lmtb_Phone.tbInput.IsFocused == true)
            {
                lmtb_Phone.tbInput.Text = "";
                lmtb_Phone.Focus();
            }
        }
    }
}
