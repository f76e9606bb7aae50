using System;
using System.Windows;
using Veldevel.ViewModel;

namespace Veldevel
{
    /// <summary>
    /// 프로그램 시작: 오류 보고(Sentry)를 켜고 메인 창(PosMain)을 띄운다. 메인 창의 화면 전환 뷰모델을 가진다.
    /// </summary>
    public partial class App
    {
        private IDisposable _sentry;

        /// <summary>메인 창(PosMain)의 현재 화면. PosMain이 만든다.</summary>
        public static MainViewModel MainViewModel { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _sentry = InitSentry();
            PosMain.Instance().Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _sentry?.Dispose();
            base.OnExit(e);
        }
    }
}
