using System;
using System.Windows;
using Veldevel.Views.Popups;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 화면 도구: 서버 호출 같은 긴 작업 동안 로딩 팝업(Views.Popups.Loading)을 띄우고 닫는다. 어느 스레드에서 불러도 된다.
    /// </summary>
    internal static class UiUtill
    {
        private static Loading _shownLoading;

        public static void showLoadingPopup(Window parent)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (_shownLoading != null)
                    return;
                _shownLoading = Loading.Instance();
                _shownLoading.show(parent);
            }));
        }

        public static void closeLoadingPopup()
        {
            Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                if (_shownLoading == null)
                    return;
                _shownLoading.close();
                _shownLoading = null;
            }));
        }
    }
}
