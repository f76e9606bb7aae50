using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Veldevel.ViewModel.Pages;
using EVTELIN.Common.Utility;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// 시작 화면. 프로그램 버전을 보여 주고, 메인 창이 뜨면 로그인 화면으로 넘긴다. 로그인 화면이 열리면 closePage로 물러난다.
    /// </summary>
    public partial class SplashPage : Page
    {
        private readonly Window _parent;
        private bool _started;

        public SplashPage(Window parent)
        {
            InitializeComponent();
            _parent = parent;
            DataContext = new SplashPageViewModel();
            tbVersion.Text = "v" + Util.getVersion();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (_started) return;
            _started = true;

            // 메인 창의 시작 작업(PosMain_Loaded)이 끝난 뒤 로그인 화면으로
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                App.MainViewModel.CurrentPage = new LoginPage(_parent) { SplashPage = this };
            }));
        }

        /// <summary>로그인 화면이 열렸을 때 부른다: 진행 표시를 멈추고 closed를 부른다.</summary>
        public void closePage(Action closed)
        {
            pbLoading.IsIndeterminate = false;
            closed?.Invoke();
        }
    }
}
