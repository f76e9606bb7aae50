/*
 * Builds the menu-order web page addresses by joining three parts: the resource string for the run
 * target host, the resource path for the requested screen, and a fixedCode query parameter. The
 * order sheet and order cancel pages also add the order sequence.
 */
using Veldevel.Resources;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 메뉴오더(스마트오더) 웹 화면 주소: Api_Resources의 운영 대상(Menu_Target_Run)과 화면별 경로에 가맹점 고정코드(와 주문순번)를 붙인다.
    /// </summary>
    internal static class MenuOrderUtil
    {
        public static string GetMenuOrderUiUrl()
        {
            return GetUrl(MenuOrderMode.MENU_POS_UI, null);
        }

        public static string GetMenuOrderSheetUrl(string orderSeq)
        {
            return GetUrl(MenuOrderMode.MENU_ORDER_SHEET, orderSeq);
        }

        public static string GetMenuOrderCanceltUrl(string orderSeq)
        {
            return GetUrl(MenuOrderMode.MENU_ORDER_CANCEL, orderSeq);
        }

        private static string GetUrl(MenuOrderMode mode, string orderSeq)
        {
            // If Util.PosInfo is null, the concatenation leaves fixedCode empty, giving
            // "...?fixedCode=".
            string url = Api_Resources.ResourceManager.GetString(TargetHost.Menu_Target_Run.ToString())
                + Api_Resources.ResourceManager.GetString(mode.ToString())
                + "?fixedCode=" + Util.PosInfo?.FixedCode;
            // Only a null orderSeq leaves the parameter out. An empty string still adds
            // "&orderSeq=".
            return orderSeq == null ? url : url + "&orderSeq=" + orderSeq;
        }
    }
}
