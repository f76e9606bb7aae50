/*
 * Page that takes a merchant number and a business registration number from two inputs and sends
 * both to the RegistPageViewModel. The keypad's extra button first registers this page as the view
 * model's CurrentSubPage. It then requires each text box's raw text to be exactly 16 characters;
 * when one is not, it shows an error popup and clears and refocuses that field. ClearData clears
 * one field based on the wording of a QrCheck_Res message. The key handlers let only digits,
 * Backspace and Tab through.
 */
using Veldevel.Common;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Pages;
using EVTELIN.ApiModel.Register.Res;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// RegPage_MerchantnoConfirm.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegPage_MerchantnoConfirm : Page
    {
        /// <summary>
        /// Reset to empty whenever Backspace or a filtered key is handled on this page.
        /// </summary>
        private string strSonarTemp { get; set; } = string.Empty;
        public RegPage_MerchantnoConfirm()
        {
            InitializeComponent();
            #region ### 키패드 이벤트 등록 ###
            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
            #endregion ### 키패드 이벤트 등록 ###
        }

        #region 키패드
        

        private void Keypad_ExtraButtonClick(object sender)
        {
            // InputText is what gets sent, while the length checks below read tbInput.Text.
            string gameng= this.lmtb_gameng.InputText;
            string saup = this.lmtb_saup.InputText;

            RegistPageViewModel viewModel = this.DataContext as RegistPageViewModel;
            // Set before validation, so the view model points at this page even when validation
            // fails and nothing is sent.
            viewModel.CurrentSubPage = this;

            // Any length other than 16, including empty, is rejected.
            if (this.lmtb_saup.tbInput.Text.Length!=16)
            {
                // Dispatcher.Invoke runs the popup on the UI thread and waits for it; the field is
                // cleared afterwards.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    PosMain mainWindow = Application.Current.MainWindow as PosMain;
                    mainWindow.showErrorPopup("사업자 번호를 확인해주세요","");
                }));

                this.lmtb_saup.tbInput.Text = "";
                this.lmtb_saup.tbInput.Focus();
                return;
            }

            // The business number is checked first, so when both fields are wrong only its error
            // shows.
            if (this.lmtb_gameng.tbInput.Text.Length != 16)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    PosMain mainWindow = Application.Current.MainWindow as PosMain;
                    mainWindow.showErrorPopup("가맹점 번호를 확인해주세요", "");
                }));

                this.lmtb_gameng.tbInput.Text = "";
                this.lmtb_gameng.tbInput.Focus();
                return;
            }



            // Reached only when both text boxes hold exactly 16 characters.
            viewModel.SendkMerchantNoBusinessNoCommand(gameng, saup);
        }

        private void Keypad_ClearButtonClick(object sender)
        {
            if (lmtb_saup.tbInput.IsFocused == true)
            {
                lmtb_saup.tbInput.Text = "";
                lmtb_saup.tbInput.Focus();
            }
            else if (lmtb_gameng.tbInput.IsFocused == true)
            {
                lmtb_gameng.tbInput.Text = "";
                lmtb_gameng.tbInput.Focus();
            }
        }

        public void ClearData(QrCheck_Res res)
        {
            // The merchant term is tested first, so a message naming both clears only the merchant
            // field. A message naming neither leaves both fields unchanged.
            if (res.resultMsg.Contains("가맹점") == true)
            {
                this.lmtb_gameng.tbInput.Text = "";
                this.lmtb_gameng.tbInput.Focus();
            }
            else if (res.resultMsg.Contains("사업자번호") == true)
            {
                this.lmtb_saup.tbInput.Text = "";
                this.lmtb_saup.tbInput.Focus();
            }
        }
        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace is handled at page level, and strSonarTemp is reset.
            if (e.Key == Key.Back)
            {
                strSonarTemp = string.Empty; // 초기화
                e.Handled = true;
            }
        }
        #endregion 키패드

        #region 숫자만 입력받기
        private void lmtb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool bNumber = Common.CommonUtil.isNumber(e.Key);
            // Tab is let through so focus can move between the two fields.
            bool bDelete = (e.Key == Key.Back || e.Key == Key.Tab);//Tab
            if (!(bNumber || bDelete))
            {
                strSonarTemp = string.Empty; // 초기화
                e.Handled = true;
            }
        }
        #endregion 숫자만 입력받기
    }

}
