using log4net;
using Sentry;
using System;
using System.Configuration;
using System.Windows;

namespace Veldevel
{
    /// <summary>
    /// POS 프로그램 시작점. 오류 보고(log4net, Sentry)와 전역 상태를 가진다.
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(App));

        public static bool isLoaded { get; set; }

        public static bool IsFirst { get; set; }

        /// <summary>
        /// Sentry DSN은 App.config의 SentryDsn 설정. 비어 있으면 Sentry 보고를 하지 않는다.
        /// </summary>
        public static IDisposable InitSentry()
        {
            string dsn = ConfigurationManager.AppSettings["SentryDsn"];
            return string.IsNullOrWhiteSpace(dsn) ? null : SentrySdk.Init(dsn);
        }

        public static void CallSentryMessageSend(object sender, string message)
        {
            string text = (sender as string ?? sender?.GetType().Name) + " : " + message;
            Log.Error(text);
            if (SentrySdk.IsEnabled)
            {
                SentrySdk.CaptureMessage(text, SentryLevel.Error);
            }
        }
    }
}
