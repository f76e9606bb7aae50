/*
 * Password page with two modes, chosen by the constructor flag. With true, the user types the
 * current password once, and its SHA-512 hash is compared with a value fetched through
 * ServerAPIHandler.CheckUserPassword. With false, the user types a new password twice, and the
 * code checks its length and that both entries match. The keypad's extra button and the Return key
 * both go through Keypad_ExtraButtonClick. That method first requires PosMain.PasswordReset to
 * succeed for the view model's TargetFixedCode. It gathers any validation error into a Common_Res
 * message for the main window's error popup, and passes the request to SavePasswordCommand only
 * when there is no error.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using Newtonsoft.Json;
using EVTELIN.ApiModel.Register.Req;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// RegPage_MakePW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegPage_MakePW : Page
    {
        #region 바인딩 속성
        /// <summary>
        /// Holds the constructor's mode: true checks the existing password, false sets a new one.
        /// </summary>
        public bool _bMode { get; set; }
        #endregion 바인딩 속성

        public RegPage_MakePW(bool bMode)
        {
            InitializeComponent();

            this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;

            _bMode = bMode;
            if (_bMode == true)
            {
                this.tbTitle.Text = "설정하신 비밀번호를 입력해주세요";
                this.tbDes.Text = "포스의 현재 비밀번호 입력해주세요";
                // Check mode needs a single entry, so the confirmation field is hidden.
                this.pwdNumberRe.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.tbTitle.Text =  "모든포스에서 사용하실 비밀번호를\r\n설정해주세요";
                this.tbDes.Text = "비밀번호를 2번 반복하여 입력해주세요";
            }
        }

        #region 키패드
        private void Keypad_ExtraButtonClick(object sender)
        {
            RegistPageViewModel viewModel = this.DataContext as RegistPageViewModel;
            PasswordSmsAuth_Req req = new PasswordSmsAuth_Req();
            // authTxId takes the first entry and authValue the confirmation entry; in check mode
            // authValue is replaced further down.
            req.authTxId = this.pwdNumber.SecureText;
            req.authValue= this.pwdNumberRe.SecureText;

            // If PasswordReset returns false the handler ends here, before any validation or save.
            if (PosMain.PasswordReset(viewModel.TargetFixedCode) == false)
            {
                return;
            }

            // An empty resultMsg means validation passed; each failing branch below fills it in.
            Common_Res response = new Common_Res() { resultCode = "", resultMsg = "" };
            if (_bMode == true)
            {
                //비밀번호 확인
                string szVanPw = "";
                // szVanPw is filled through ref with the value that the entry's SHA-512 hash must
                // equal.
                ServerAPI.ServerAPIHandler.CheckUserPassword("00000", ref szVanPw);


                if (EncUtill.getSha512(req.authTxId) == szVanPw)
                {
                    // Check mode has no second entry, so authValue is set to the same password
                    // before the request is saved.
                    req.authValue = req.authTxId;
                }
                else
                {
                    this.pwdNumber.SecureText = "";
                    this.pwdNumber.tbInput.Text = "";
                    this.pwdNumber.tbInput.Focus();
                    response.resultMsg = Globalization.Message.MESSAGE_VALID_password + "를 다시 확인해 주세요.";
                }
            }
            else
            {
                // Spaces are removed before counting, so "12 34" counts as 4. Any other length,
                // including empty, fails, and only the first field is cleared.
                if (this.pwdNumber.InputText.Replace(" ", "").Length != 4)    //번호가 4자리가 아닐때
                {
                    this.pwdNumber.SecureText = "";
                    this.pwdNumber.tbInput.Text = "";
                    this.pwdNumber.tbInput.Focus();
                    response.resultMsg = Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 확인해 주세요.";
                }
                else if (this.pwdNumber.SecureText != this.pwdNumberRe.SecureText)   //재확인번호가 다를시
                {
                    // On a mismatch only the confirmation field is cleared; the first entry is
                    // kept.
                    this.pwdNumberRe.SecureText = "";
                    this.pwdNumberRe.tbInput.Text = "";
                    this.pwdNumberRe.tbInput.Focus();
                    response.resultMsg = "입력하신 비밀번호가 일치하지 않습니다.\n 다시 입력해주세요.";
                }
            }

            // Any error shows the popup with the collected message and stops before the save.
            if (response.resultMsg != "")
            {
                (System.Windows.Application.Current.MainWindow as PosMain).showErrorPopup(response.resultMsg, response.resultCode);
                return;
            }


            // Reached only when PasswordReset succeeded and every check in the chosen mode passed.
            viewModel.SavePasswordCommand(req);
        }

        private void Keypad_ClearButtonClick(object sender)
        {
            // Only the focused field is cleared; if neither field has focus, nothing changes.
            if (pwdNumber.tbInput.IsFocused == true)
            {
                pwdNumber.tbInput.Text = "";
                pwdNumber.SecureText = "";
                pwdNumber.tbInput.Focus();
            }
            else if (pwdNumberRe.tbInput.IsFocused == true)
            {
                pwdNumberRe.tbInput.Text = "";
                pwdNumberRe.SecureText = "";
                pwdNumberRe.tbInput.Focus();
            }
            Title = "RegPage_MakePW";
        }

        #endregion 키패드

        #region 비밀번호 미리입력 방지

        private void pwdNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Return submits the form just like the keypad's extra button, passing null as the
            // sender.
            if (e.Key == Key.Return)
            {
                e.Handled = true;  // 뉴라인이 입력되지 않도록 함
                Keypad_ExtraButtonClick(null);
            }
        }

        private void pwdNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
         
        }

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace is marked handled at page level.
            if (e.Key == Key.Back)
            {
                e.Handled = true;
            }
            Title = "RegPage_MakePW";
        }
        /// <summary>
        /// Public version of the keypad clear logic without the Title update, so code outside this
        /// page can call it.
        /// </summary>
        public void KeyPadClear()
        {
            if (pwdNumber.tbInput.IsFocused == true)
            {
                pwdNumber.tbInput.Text = "";
                pwdNumber.SecureText = "";
                pwdNumber.tbInput.Focus();
            }
            else if (pwdNumberRe.tbInput.IsFocused == true)
            {
                pwdNumberRe.tbInput.Text = "";
                pwdNumberRe.SecureText = "";
                pwdNumberRe.tbInput.Focus();
            }
        }
        private void pwdNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only digits, Backspace and Return get through; every other key is marked handled and
            // never reaches the field.
            bool bNumber = Common.CommonUtil.isNumber(e.Key);
            bool bDelete = (e.Key == Key.Back || e.Key == Key.Return);
            if (!(bNumber || bDelete))
            {
                e.Handled = true;
            }
            Title = "RegPage_MakePW";
        }
        #endregion 
    }
}
