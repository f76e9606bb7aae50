/*
 * Popup that adds a clerk, edits a clerk's name and password, changes a password after checking
 * the old one, or resets a password. The constructor's mode string picks which rows and which of
 * the four action buttons are visible, and it keeps the passed model in _userModel. Each action
 * handler validates its fields and stops at the first failure, showing the message through the
 * main window's showErrorPopup. When the checks pass, it hashes the password with
 * EncUtill.getSha512, writes through the SQLite user DAO and raises SaveClicked. Cancel only
 * raises CancelClicked.
 */
using Veldevel.ViewModel.User;
using EVTELIN.Common.Utility;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Item.User
{
    public partial class UCUserAddPopup : UserControl
    {

        /// <summary>
        /// Holds the record passed in for MOD, PWEDIT and PWRESET, or the newly inserted record
        /// after a successful save in ADD mode. It is null otherwise, and then the edit,
        /// password-change and reset handlers do nothing.
        /// </summary>
        public UserModel _userModel;

        /// <summary>
        /// Raised by each of the four action handlers, and only after its database write has been
        /// made.
        /// </summary>
        public event EventHandler SaveClicked;        

        public event EventHandler CancelClicked;
        /// <summary>
        /// Leaves the XAML defaults and no model, so of the action handlers only btnSave_Click can
        /// have any effect.
        /// </summary>
        public UCUserAddPopup()
        {
            InitializeComponent();
            _userModel = null;
        }

        /// <summary>
        /// Modes are compared as exact, case-sensitive strings, and an unknown mode leaves the XAML
        /// defaults with _userModel null. Every mode except ADD dereferences model, so it must be
        /// non-null there.
        /// </summary>
        public UCUserAddPopup(string mode, UserModel model)
        {
            InitializeComponent();
            _userModel = null;
            if (mode == "ADD")
            {
                lbTitle.Text = "점원등록";
                lbDesc.Text = "등록하실 점원정보를 입력해주세요";
                // ADD ignores model, hides the user-number row and shows only the save button.
                spnlUserNo.Visibility = Visibility.Collapsed;
                btnSave.Visibility = Visibility.Visible;
                btnEdit.Visibility = Visibility.Collapsed;
            }
            else if (mode == "MOD")
            {
                lbTitle.Text = "점원수정";
                lbDesc.Text = "수정하실 점원정보를 입력해주세요";
                spnlUserNo.Visibility = Visibility.Visible;

                btnSave.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Visible;

                _userModel = model;                

                // The passed object is kept by reference, so btnEdit_Click changes the caller's
                // instance as well as the database row.
                lbtUserName.InputText = model.UserName;
                lbtUserNo.InputText = model.UserNo;
            }
            else if(mode == "PWEDIT")
            {
                lbTitle.Text = "비밀번호 변경";
                lbDesc.Text = "변경하실 비밀번호를 입력해주세요";
                spnlUserNo.Visibility = Visibility.Visible;
                // The name row is shown but disabled, so it is read-only while the password is
                // changed.
                spnlUserName.IsEnabled = false;

                btnSave.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Collapsed;
                btnPWEdit.Visibility = Visibility.Visible;
                spnlUserPW.Visibility = Visibility.Collapsed;
                spnlUserPWPre.Visibility = Visibility.Visible;
                spnlUserPWNew.Visibility = Visibility.Visible;
                spnlUserPWNewCheck.Visibility = Visibility.Visible;

                _userModel = model;
                lbtUserNo.InputText = model.UserNo;
                lbtUserName.InputText = model.UserName;

                // For a supervisor account the number and name rows are hidden entirely, leaving
                // only the three password rows.
                if(model.UserType == UserType.Supervisor)
                {
                    spnlUserNo.Visibility = Visibility.Collapsed;
                    spnlUserName.Visibility = Visibility.Collapsed;
                }

                
            }
            else if (mode == "PWRESET")
            {
                lbTitle.Text = "비밀번호 변경";
                lbDesc.Text = "변경하실 비밀번호를 입력해주세요";
                // Reset hides the previous-password row, so btnPWReset_Click never compares
                // against the stored hash; only the new password and its confirmation are entered.
                spnlUserNo.Visibility = Visibility.Collapsed;
                spnlUserName.IsEnabled = false;
                spnlUserName.Visibility = Visibility.Collapsed;

                btnSave.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Collapsed;
                btnPWEdit.Visibility = Visibility.Collapsed;
                btnPWReset.Visibility = Visibility.Visible;
                spnlUserPW.Visibility = Visibility.Collapsed;
                spnlUserPWPre.Visibility = Visibility.Collapsed;
                spnlUserPWNew.Visibility = Visibility.Visible;
                spnlUserPWNewCheck.Visibility = Visibility.Visible;

                _userModel = model;                
                lbtUserNo.InputText = model.UserNo;
                lbtUserName.InputText = model.UserName;
            }
        }
        /// <summary>
        /// Checks run in order: a name is present, the password is not blank, and the password is
        /// exactly four characters. Each failure shows an error and returns before anything is
        /// inserted.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            UserModel model = new UserModel();
            if (string.IsNullOrEmpty(lbtUserName.InputText))
            {
                // Common_Res only carries the message and an empty result code to showErrorPopup.
                global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                {
                    resultCode = "",
                    resultMsg = ""
                };
                Common_Res.resultMsg = "점원이름이 없습니다.\n 점원이름을 입력해주세요.";

                ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                return;
            }

            // Trim makes a whitespace-only entry count as empty.
            if (this.lbtUserPw.tbInput.Text.Trim() == String.Empty)
            {
                this.lbtUserPw.tbInput.Focus();
                global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                {
                    resultCode = "",
                    resultMsg = ""
                };
                Common_Res.resultMsg = Globalization.Message.MESSAGE_VALID_password + "를 입력해 주세요.";

                ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                return;
            }
            // Length is taken on the untrimmed text, so exactly four characters are required. For
            // example, "12345" fails here and the field is cleared for retyping.
            if (this.lbtUserPw.tbInput.Text.Length != 4)
            {
                this.lbtUserPw.tbInput.Text = "";
                this.lbtUserPw.tbInput.Focus();
                global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                {
                    resultCode = "",
                    resultMsg = ""
                };
                Common_Res.resultMsg = Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 입력해 주세요.";
                ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                return;
            }
            model.UserName = lbtUserName.InputText;
            // Only the SHA-512 hash of the password is stored, and clerks added here always get
            // UseFlag 1 and the Normal type.
            model.UserPw = EncUtill.getSha512(lbtUserPw.InputText);
            model.UseFlag = 1;
            model.UserType = UserType.Normal;

            // The ID returned by the insert is written back into the model before the model is
            // exposed through _userModel and SaveClicked.
            model.UserID = Database.SQLite.Instance().DaoUser.InsertUserInfo(model);

            _userModel = model;

            this.SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The name is copied into _userModel before it is validated, so a rejected empty name
        /// still changes the in-memory object although nothing is written.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_userModel != null)
            {
                _userModel.UserName = lbtUserName.InputText;

                if (string.IsNullOrEmpty(lbtUserName.InputText))
                {
                    global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                    {
                        resultCode = "",
                        resultMsg = ""
                    };
                    Common_Res.resultMsg = "점원이름이 없습니다.\n 점원이름을 입력해주세요.";

                    ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                    return;
                }
                // In edit mode a password of exactly four characters is required before the update
                // can proceed.
                if (this.lbtUserPw.tbInput.Text.Length != 4)
                {
                    this.lbtUserPw.tbInput.Text = "";
                    this.lbtUserPw.tbInput.Focus();
                    global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                    {
                        resultCode = "",
                        resultMsg = ""
                    };
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 입력해 주세요.";
                    ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                    return;
                }

                // Only a non-blank InputText replaces the stored hash; otherwise UserPw keeps its
                // current value.
                if (!String.IsNullOrEmpty(lbtUserPw.InputText.Trim()))
                {
                    _userModel.UserPw = EncUtill.getSha512(lbtUserPw.InputText);
                }

                // The whole _userModel, with its new name and possibly a new hash, is written
                // back.
                Database.SQLite.Instance().DaoUser.UdateUserInfo(_userModel);

                this.SaveClicked?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// The checks form an else-if chain, so only the first failing one sets resultMsg. In order
        /// they are: the old password matches, the new one is not blank, the new one is four
        /// characters, the confirmation is four characters, and the two match.
        /// </summary>
        private void btnPWEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_userModel != null)
            {
                global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                {
                    resultCode = "",
                    resultMsg = ""
                };
                // The old password is verified by hashing the entry and comparing it with the
                // stored hash, because only hashes are kept.
                if (EncUtill.getSha512(lbtUserPwPre.SecureText) != _userModel.UserPw)
                {
                    // Both the visible text and SecureText are cleared so the retry starts from an
                    // empty field.
                    this.lbtUserPwPre.tbInput.Text = "";
                    lbtUserPwPre.SecureText = "";
                    this.lbtUserPwPre.tbInput.Focus();
                    Common_Res.resultMsg = "기존 " + Globalization.Message.MESSAGE_VALID_password + "를 다시 확인해 주세요.";
                }
                else if (this.lbtUserPwNew.SecureText.Trim() == String.Empty)
                {
                    this.lbtUserPwNew.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "를 입력해 주세요.";
                }
                else if (this.lbtUserPwNew.SecureText.Length != 4)
                {
                    this.lbtUserPwNew.tbInput.Text = "";
                    lbtUserPwNew.SecureText = "";
                    this.lbtUserPwNew.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 입력해 주세요.";
                }
                else if (this.lbtUserPwNewCheck.SecureText.Length != 4)
                {
                    this.lbtUserPwNewCheck.tbInput.Text = "";
                    lbtUserPwNewCheck.SecureText = "";
                    this.lbtUserPwNewCheck.tbInput.Focus();
                    Common_Res.resultMsg = "확인할 새 " + Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 입력해 주세요.";
                }
                else if (this.lbtUserPwNew.SecureText != this.lbtUserPwNewCheck.SecureText)
                {
                    this.lbtUserPwNewCheck.tbInput.Text = "";
                    lbtUserPwNewCheck.SecureText = "";
                    this.lbtUserPwNewCheck.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "가 일치하지 않습니다.\n 다시 확인해 주세요.";
                }

                // resultMsg starts as "", so any non-empty value means one of the checks above
                // failed.
                if (Common_Res.resultMsg != "")
                {
                    ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                    return;
                }

                _userModel.UserPw = EncUtill.getSha512(lbtUserPwNew.SecureText);

                // The current-user info held by PosMain.Instance() also receives the new hash,
                // alongside the database record.
                PosMain.Instance()._currentUserInfo.Password = EncUtill.getSha512(lbtUserPwNew.SecureText);

                Database.SQLite.Instance().DaoUser.UdateUserInfo(_userModel);

                this.SaveClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// No old password is asked for here. The new password must be non-blank, four characters
        /// long and equal to the confirmation, and that equality also forces the confirmation to
        /// four characters.
        /// </summary>
        private void btnPWReset_Click(object sender, RoutedEventArgs e)
        {
            if (_userModel != null)
            {
                global::EVTELIN.ApiModel.Res.Common_Res Common_Res = new global::EVTELIN.ApiModel.Res.Common_Res
                {
                    resultCode = "",
                    resultMsg = ""
                };
               if (this.lbtUserPwNew.SecureText.Trim() == String.Empty)
                {
                    this.lbtUserPwNew.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "를 입력해 주세요.";
                }
                else if (this.lbtUserPwNew.SecureText.Length != 4)
                {
                    this.lbtUserPwNew.tbInput.Text = "";
                    lbtUserPwNew.SecureText = "";
                    this.lbtUserPwNew.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "가 4자리가 아닙니다.\n 다시 입력해 주세요.";
                }
                else if (this.lbtUserPwNew.SecureText != this.lbtUserPwNewCheck.SecureText)
                {
                    // On a mismatch it is the new-password field, not the confirmation, that is
                    // cleared and focused.
                    this.lbtUserPwNew.tbInput.Text = "";
                    lbtUserPwNew.SecureText = "";
                    this.lbtUserPwNew.tbInput.Focus();
                    Common_Res.resultMsg = "새 " + Globalization.Message.MESSAGE_VALID_password + "가 일치하지 않습니다.\n 다시 확인해 주세요.";
                }

                if (Common_Res.resultMsg != "")
                {
                    ((PosMain)Application.Current.MainWindow).showErrorPopup(Common_Res.resultMsg, Common_Res.resultCode);
                    return;
                }

                // Unlike btnPWEdit_Click, this updates only the record and the database, not
                // PosMain's current-user password.
                _userModel.UserPw = EncUtill.getSha512(lbtUserPwNew.SecureText);

                Database.SQLite.Instance().DaoUser.UdateUserInfo(_userModel);

                this.SaveClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The pattern is anchored only at the start, so it tests the first character of the
        /// composed text. Input starting with a non-digit is marked handled and never reaches the
        /// box.
        /// </summary>
        private void lbtUserPw_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string PatternNumber = "^[0-9]";//정규식

            if (!System.Text.RegularExpressions.Regex.IsMatch(e.Text, PatternNumber))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any key that CommonUtil.isNumber rejects, other than Backspace and Enter, is swallowed,
        /// including Tab, Delete and the arrow keys.
        /// </summary>
        private void lbtUserPw_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool bIsNum = Common.CommonUtil.isNumber(e.Key);

            bool bIsOk = (e.Key == Key.Back || e.Key == Key.Return);

            if (!bIsNum && !bIsOk)
            {
                e.Handled = true;
            };
        }
    }
}
