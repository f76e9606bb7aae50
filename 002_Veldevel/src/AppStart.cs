using System;
using System.Windows;
using Veldevel.ViewModel;
using Veldevel.Views.Pages;

namespace Veldevel
{
    /// <summary>
    /// 프로그램 시작: 오류 보고(Sentry)를 켜고 메인 창(PosMain)을 띄운다. 메인 창의 화면 전환 뷰모델과, 프로그램 내내 하나씩 쓰는 화면들(처음 쓸 때 만든다)을 가진다.
    /// </summary>
    public partial class App
    {
        private IDisposable _sentry;

        /// <summary>메인 창(PosMain)의 현재 화면. PosMain이 만든다.</summary>
        public static MainViewModel MainViewModel { get; set; }

        private static OrderPage _orderPage;
        private static SalesManagement _salesManagement;
        private static SalesCondition _salesCondition;
        private static OrderDeferPage _orderDeferPage;
        private static GolfTablePage _golfTablePage;

        public static OrderPage OrderPage => _orderPage ?? (_orderPage = new OrderPage());
        public static SalesManagement SalesManagement => _salesManagement ?? (_salesManagement = new SalesManagement());
        public static SalesCondition SalesCondition => _salesCondition ?? (_salesCondition = new SalesCondition());
        public static OrderDeferPage OrderDeferPage => _orderDeferPage ?? (_orderDeferPage = new OrderDeferPage());
        public static GolfTablePage GolfTablePage => _golfTablePage ?? (_golfTablePage = new GolfTablePage());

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
