using log4net;
using Sentry;
using System;
using System.Configuration;
using System.Windows.Forms;

namespace MPOSUploader
{
    /// <summary>
    /// 업로더 시작점: 보이는 창 없이 POS가 저장한 영수증과 외부주문을 서버로 올린다.
    /// </summary>
    public static class App
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(App));

        [STAThread]
        public static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            string dsn = ConfigurationManager.AppSettings["SentryDsn"];
            using (string.IsNullOrWhiteSpace(dsn) ? null : SentrySdk.Init(dsn))
            {
                Application.Run(new ApplicationContext());
            }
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
