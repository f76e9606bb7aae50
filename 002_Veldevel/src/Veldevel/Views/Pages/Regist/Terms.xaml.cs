/*
 * Terms-of-agreement page that offers three ICommand properties for XAML binding. Each is built
 * lazily, once, as a RelayCommand2 around a private method. The cancel command leaves registration
 * by making a new login page the main view model's current page.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// Terms.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Terms : Page
    {
        #region ### Command/Button 바인딩 ###
        /// <summary>
        /// Each backing field stays null until its property is first read.
        /// </summary>
        private System.Windows.Input.ICommand _checkAllCmd = null;
        private System.Windows.Input.ICommand _cancelRegisterCmd = null;
        private System.Windows.Input.ICommand _registerToStep2Cmd = null;
        #endregion ### Command/Button 바인딩 ###

        #region ### Command/Button 프로퍼티 ###
        // 약관 전체 동의
        public System.Windows.Input.ICommand CheckAllCommand
        {
            // The ?? assignment creates the command on first access and returns the same instance
            // from then on, so every binding shares one object.
            get { return (_checkAllCmd ?? (_checkAllCmd = new RelayCommand2(CommandCheckAll))); }

        }

        // 약관 동의 Page 닫고 로그인 Page로 이동
        public System.Windows.Input.ICommand CancelRegisterCommand
        {
            get { return (_cancelRegisterCmd ?? (_cancelRegisterCmd = new RelayCommand2(CommandCancelRegister))); }

        }

        /// <summary>
        /// Wraps CommandRegisterToStep2 in the same lazy way.
        /// </summary>
        public System.Windows.Input.ICommand RegisterToStep2Command
        {
            get { return (_registerToStep2Cmd ?? (_registerToStep2Cmd = new RelayCommand2(CommandRegisterToStep2))); }

        }
        #endregion ### Command/Button 프로퍼티 ###

        public Terms()
        {
            InitializeComponent();
        }

        #region ### Command/Button 메서드 ###
        private void CommandCheckAll()
        {
        }

        // 약관 동의 Page 닫고 로그인 Page로 이동
        private void CommandCancelRegister()
        {
            App.MainViewModel.CurrentPage = new LoginPage();
        }

        private void CommandRegisterToStep2()
        {
        }
        #endregion ### Command/Button 메서드 ###

    }
}
