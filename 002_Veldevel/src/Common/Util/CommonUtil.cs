using MPOSUploader.API;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace Veldevel.Common
{
    /// <summary>
    /// 금액/문자열 변환 등 POS 전체에서 쓰는 공통 도우미.
    /// 금액 문자열은 "12,000" 형식(PricetoCostText), 저장용은 숫자만(PriceStringtoText).
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>"12,000원" 같은 금액 문자열을 숫자로: 앞의 부호와 숫자만 읽고, 없으면 0</summary>
        public static int CostTexttoPrice(this string text)
        {
            string trimmed = (text ?? string.Empty).Trim();
            string digits = new string(trimmed.Where((c, i) => char.IsDigit(c) || (c == '-' && i == 0)).ToArray());
            return int.TryParse(digits, out int price) ? price : 0;
        }

        /// <summary>빈 문자열은 0, 그 밖에는 금액 문자열의 숫자</summary>
        public static int ChangeEmptytoZero(string text)
        {
            return CostTexttoPrice(text);
        }

        /// <summary>0은 빈 문자열(화면에 표시하지 않음)</summary>
        public static string ChangeZerotoEmpty(int value)
        {
            return value == 0 ? string.Empty : value.ToString();
        }

        /// <summary>12000 → "12,000"</summary>
        public static string PricetoCostText(int price)
        {
            return price.ToString("#,##0");
        }

        /// <summary>"12,000" → "12000": 저장하고 다시 숫자로 읽을 문자열</summary>
        public static string PriceStringtoText(string text)
        {
            return CostTexttoPrice(text).ToString();
        }

        /// <summary>DB의 "1"/"0" 플래그</summary>
        public static bool MakeIntStringTobool(string text)
        {
            return (text ?? string.Empty).Trim() == "1";
        }

        /// <summary>주문상품 비고 → tbl_order_product.orderproductstate (0 취소, 1 정상, 2 할인, 3 서비스, 4 선불)</summary>
        public static int RemarkStringToInt(string remark)
        {
            switch (remark)
            {
                case "취소": return 0;
                case "금액DC": return 2;
                case "서비스": return 3;
                case "선결제": return 4;
                default: return 1;
            }
        }

        /// <summary>영업일 "yyyyMMdd" → "yyyy-MM-dd"</summary>
        public static string MakeDateTimeString(string saledate)
        {
            return saledate != null && saledate.Length == 8 ? saledate.Substring(0, 4) + "-" + saledate.Substring(4, 2) + "-" + saledate.Substring(6, 2) : saledate;
        }

        public static bool isNumber(Key key)
        {
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        /// <summary>해당 이름의 프로세스가 가진 최상위 창 중 제목이 windowTitle인 창(업로더의 숨은 창). 없으면 IntPtr.Zero</summary>
        public static IntPtr GetMessageWindowHandleByProcessName(string processName, string windowTitle)
        {
            var pids = Process.GetProcessesByName(processName).Select(p => (uint)p.Id).ToList();
            IntPtr found = IntPtr.Zero;
            if (pids.Count == 0)
            {
                return found;
            }
            WinApi.EnumWindows((hWnd, lParam) =>
            {
                WinApi.GetWindowThreadProcessId(hWnd, out uint pid);
                var title = new StringBuilder(256);
                if (pids.Contains(pid) && GetWindowText(hWnd, title, title.Capacity) > 0 && title.ToString() == windowTitle)
                {
                    found = hWnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }
    }
}
