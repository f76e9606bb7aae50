using log4net;
using System;
using System.Linq;
using System.Reflection;

namespace MPOSUploader
{
    /// <summary>
    /// POS(002)의 Util과 같은 일을 하는 업로더용 도우미. POS의 것은 WPF에 묶여 있어 링크하지 않는다.
    /// </summary>
    public static class Util
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Util));

        public static string UserAgent { get; } = string.Format("vendor.example veldevel_pc/{0} (windows/{1}) PC", Assembly.GetExecutingAssembly().GetName().Version, Environment.OSVersion.Platform.ToString() + Environment.OSVersion.Version.ToString());

        public static void consoleLog(string msg)
        {
            Log.Debug(msg);
        }

        public static void consoleLog(Exception msg)
        {
            Log.Error(msg.Message, msg);
        }

        public static string getCauseMsgStr(string code, string msg)
        {
            return code != null && msg != null ? "\n" + msg + "(" + code + ")" : "";
        }

        /// <summary>숫자가 아닌 문자열은 0</summary>
        public static int ConvertToInt(string text)
        {
            return int.TryParse(text, out int value) ? value : 0;
        }

        /// <summary>"12,000원" 같은 금액 문자열을 숫자로: 부호와 숫자만 읽는다.</summary>
        public static int CostTexttoPrice(string text)
        {
            string digits = new string((text ?? string.Empty).Trim().Where((c, i) => char.IsDigit(c) || (c == '-' && i == 0)).ToArray());
            return ConvertToInt(digits);
        }
    }
}

namespace Veldevel.Common
{
    /// <summary>
    /// POS(002)의 Veldevel.Common.MakeLog 중 업로더와 링크한 POS 모델이 부르는 것만.
    /// </summary>
    public static class MakeLog
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MakeLog));

        public static void consoleLog(string msg)
        {
            Log.Debug(msg);
        }

        public static void consoleLog(Exception msg)
        {
            Log.Error(msg.Message, msg);
        }
    }
}
