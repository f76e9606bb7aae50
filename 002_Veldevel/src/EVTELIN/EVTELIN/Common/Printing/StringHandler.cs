using System.Text;
using Veldevel.Common;

namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 영수증 한 줄(42칸)의 칸 맞춤. 칸 수는 프린터로 보내는 한글 코드(CP949)의 바이트 수:
    /// 한글·"└" 같은 2바이트 글자는 2칸, 영문·숫자는 1칸. 칸보다 긴 글은 자르지 않고 그대로 둔다.
    /// </summary>
    public static class StringHandler
    {
        // 80mm 용지, 기본 글꼴의 한 줄 칸 수 ("=" 구분선 42개)
        private const int LineWidth = 42;

        // 한글 프린터(EPSON/SAM4S 한글 모델)가 읽는 코드 페이지 949 (KS X 1001 + 확장 완성형, 배달앱 영수증과 같은 코드)
        internal static readonly Encoding PrintEncoding = Encoding.GetEncoding(949);

        /// <summary>왼쪽을 공백으로 채워 오른쪽 정렬 (금액, 수량)</summary>
        public static string LeftPadPrintString(string text, int width)
        {
            text = text ?? string.Empty;
            return new string(' ', PadCount(text, width)) + text;
        }

        /// <summary>오른쪽을 공백으로 채워 왼쪽 정렬 (품명, 항목명)</summary>
        public static string RightPadPrintString(string text, int width)
        {
            text = text ?? string.Empty;
            return text + new string(' ', PadCount(text, width));
        }

        /// <summary>항목명은 왼쪽, 내용은 오른쪽 끝에 한 줄로. 한 줄에 안 들어가면 내용은 다음 줄에</summary>
        public static string CenterPadPrintString(string title, string value)
        {
            title = title ?? string.Empty;
            value = value ?? string.Empty;

            int titleWidth = PrintEncoding.GetByteCount(title);
            int valueWidth = PrintEncoding.GetByteCount(value);
            if (titleWidth + 1 + valueWidth <= LineWidth)
            {
                return title + new string(' ', LineWidth - titleWidth - valueWidth) + value;
            }

            return title + "\n" + (valueWidth <= LineWidth ? LeftPadPrintString(value, LineWidth) : value);
        }

        /// <summary>합계 줄의 금액: width 칸에 오른쪽 정렬</summary>
        public static string writeLine(string text, int width)
        {
            return LeftPadPrintString(text, width);
        }

        /// <summary>12000 → "12,000"</summary>
        public static string ToPriceString(int value)
        {
            return CommonUtil.PricetoCostText(value);
        }

        private static int PadCount(string text, int width)
        {
            int count = width - PrintEncoding.GetByteCount(text);
            return count > 0 ? count : 0;
        }
    }
}
