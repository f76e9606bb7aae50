/*
 * Reverses the most recent sales close after checking who is asking. On load it reads the last
 * finished sale from SQLite and shows its sale date, closing user and close time through bound
 * properties that raise PropertyChanged. It then clears the employee-number and password boxes and
 * selects the owner option. The Cancel button and the keypad's extra button both run
 * CloseCancelEventCall. That method checks the user number and the SHA-512 password hash, stores
 * the matching user's number and name, and asks for confirmation. Only then does CloseSaleCancel
 * update the database, so those stored fields must be filled before it runs.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Globalization;
using EVTELIN.Common.Utility;
using Veldevel.ViewModel;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Keypad = Veldevel.Views.UserControls.Keypad;
using System.Runtime.CompilerServices;
using Veldevel.ServerAPI;
using Newtonsoft.Json;
using EVTELIN.ApiModel.Res;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCSaleCloseCancel.xaml에 대한 상호 작용 논리
    /// </summary>
    [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ImplicitlyCapturedClosure")]
    public partial class UCSaleCloseCancel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set on each load; CloseSaleCancel takes the sequence, sale code and POS type from this
        /// record.
        /// </summary>
        private PosSale lastposSale;
				private string _lastopensaledate;
        private string _lastclosetime;
				private string _lastcloseuser;
				
				public event PropertyChangedEventHandler PropertyChanged;
				private void OnPropertyChanged(string propertyName)
				{
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
				}

				public string LastOpenSaleDate
				{
					get { return _lastopensaledate; }
					set
					{
						_lastopensaledate = value;
						OnPropertyChanged(nameof(LastOpenSaleDate));
					}
				}		
				
				public string LastCloseTime
				{
					get { return _lastclosetime; }
					set
					{
						_lastclosetime = value;
						OnPropertyChanged(nameof(LastCloseTime));
					}
				}

				public string LastCloseUser
				{
					get { return _lastcloseuser; }
					set
					{
						_lastcloseuser = value;
						OnPropertyChanged(nameof(LastCloseUser));
					}
				}

        /// <summary>
        /// These start empty and are filled only after a password match in CloseCancelEventCall.
        /// CloseSaleCancel writes them into the database update as the user who cancelled the
        /// close.
        /// </summary>
        private String closecanceluserno = "";
        private String closecancelusername = "";

		public UCSaleCloseCancel()
        {
            InitializeComponent();
            this.Loaded += UCSaleCloseCancel_Loaded;

            ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
            ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
        }

        /// <summary>
        /// 화면 로드이벤트
        /// </summary>
        private void UCSaleCloseCancel_Loaded(object sender, RoutedEventArgs e)
        {
            // A null result or an empty list leaves lastposSale null. The three display properties
            // then keep whatever values they already had.
            lastposSale = SQLite.Instance().DaoPosSale.LastFinishedPosSaleInfo()?.FirstOrDefault();
            if (lastposSale != null)
            {
                LastOpenSaleDate = CommonUtil.MakeDateTimeString(lastposSale.SaleDate);
                // Shown as name followed by id in parentheses, e.g. name A and id 7 give "A(7)".
                LastCloseUser = lastposSale.EndUsername + "(" + lastposSale.EndUserid + ")";
                LastCloseTime = lastposSale.EndDate;
            }
            
            // In owner mode the employee number is ignored and user number "00000" is used. Both
            // boxes are cleared, including SecureText, which holds the password that is actually
            // checked.
            Owner.IsChecked = true;
            sawonNumber.tbInput.Text = "";
            sawonNumber.SecureText = "";
            pwdNumber.tbInput.Text = "";
            pwdNumber.SecureText = "";
            pwdNumber.Focus();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            // sawonNumber is null until InitializeComponent has created it, so Checked events
            // raised before that are ignored.
            if (null == sawonNumber) return;

            // Every switch clears the password. Owner mode hides the employee box; the other
            // option shows it and moves focus to it.
            if (radioButton.Name == "Owner")
            {
                pwdNumber.SecureText = "";
                pwdNumber.tbInput.Text = "";
                pwdNumber.tbInput.Focus();
                sawonNumber.Visibility = Visibility.Hidden;
                pwdNumber.tbInput.Focus();
            }
            else
            {
                pwdNumber.SecureText = "";
                pwdNumber.tbInput.Text = "";
                pwdNumber.tbInput.Focus();
                sawonNumber.Visibility = Visibility.Visible;
                sawonNumber.tbInput.Focus();
            }
        }

        /// <summary>
        /// 마감취소 처리
        /// </summary>
        public void CloseSaleCancel()
        {
            // The close is undone only when the sale's POS type matches the current shop type;
            // otherwise a popup explains the refusal.
            if (lastposSale.Postype == PosMain.Instance().system.Shoptype) //매장유형이 동일할 경우 마감취소
            {
                // The order matters. The sale is updated first, then the started sale is reloaded
                // as current, falling back to a new PosSale if none exists. After that the sale
                // date is copied, the sale is uploaded and the status is changed.
                SQLite.Instance().DaoPosSale.UpdateCancelClosePOSSaleInfo(lastposSale.SaleSeq, lastposSale.SaleCode, closecanceluserno, closecancelusername);
                PosMain.Instance()._currentPosSale = SQLite.Instance().DaoPosSale.GetStartedPosSaleInfo()?.FirstOrDefault() ??new PosSale();
                PosMain.Instance().Saledate = PosMain.Instance()._currentPosSale.SaleDate;
                ServerAPIHandler.UploadPOSSalePart(PosMain.Instance()._currentPosSale);
                ServerAPIHandler.ChangeSalesStatus(1);
                
                (this.DataContext as SalesManagement).CloseCommand();
            }
            else //매장유형이 틀릴경우 팝업
            {
                var win = Window.GetWindow(this);

                new CommonPopup("마감취소", "매장유형이 달라\n 마감취소 할 수 없습니다.")
                    { Owner = win }.ShowDialog();
                return;
            }
        }

        private void CloseSaleCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseCancelEventCall();
        }
  
        private void Keypad_ExtraButtonClick(object sender)
        {
            CloseCancelEventCall();
        }

        private void Keypad_ClearButtonClick(object sender)
        {
            // Clears only the box that has focus and gives focus back to its control.
            if (sawonNumber.tbInput.IsFocused == true)
            {
                sawonNumber.tbInput.Text = "";
                sawonNumber.Focus();
            }
            
            if (pwdNumber.tbInput.IsFocused == true)
            {
                pwdNumber.tbInput.Text = "";
                pwdNumber.Focus();
            }
        }

        private void CloseCancelEventCall()
        {
            var userId = string.Empty;
            var pwd = string.Empty;
            // Left-pads to five digits, e.g. "12" becomes "00012"; longer input is left as typed.
            userId = sawonNumber.InputText.PadLeft(5, '0'); 
            pwd = pwdNumber.SecureText;

            if (Owner.IsChecked.GetValueOrDefault())
                userId = "00000";
            
            // Only the first enabled user returned for this number is checked.
            var userList = SQLite.Instance().DaoUser.GetEnableUserInfoByUserNO(userId);
            var res = new Common_Res {resultCode = "", resultMsg = ""};
            if (userList.Count > 0)
            {
                // The stored password is compared with the SHA-512 hash of the typed text; only a
                // match records the user for CloseSaleCancel.
                if (userList[0].Password!= EncUtill.getSha512(pwd))       
                    res.resultMsg = Message.MESSAGE_VALID_password + "를 다시 확인해 주세요.";
                else
                {
                    closecanceluserno = userList[0].Userno;
                    closecancelusername = userList[0].Name;
                }
            }
            else
            {
                res.resultMsg = Message.MESSAGE_VALID_userId + "를 다시 확인해 주세요.";
            }

            // A non-empty message means the check failed; resultCode stays "" for the error popup.
            if (res.resultMsg != "")
            {
                // The main window is cast to PosMain to show the error. Any exception is only
                // logged, and the method returns either way.
                try
                {
                    ((PosMain) System.Windows.Application.Current.MainWindow).showErrorPopup(res.resultMsg,
                        res.resultCode);
                }
                catch (Exception e)
                {
                    Util.consoleLog(e);
                }
                return;
            }

            try
            {
                var win = Window.GetWindow(this);

                // Only a Yes answer in this modal confirmation leads to CloseSaleCancel.
                var popIns = new CommonPopup("마감 취소", "마감취소를 진행하시겠습니까?", MessageBoxButton.YesNo)
                    { Owner = win };
                popIns.ShowDialog();
            
                if (popIns.Result == MessageBoxResult.Yes)
                {
                    CloseSaleCancel();
                }
            }
            catch (Exception e)
            {
                Util.consoleLog(e);
            }
        }
    }
}
