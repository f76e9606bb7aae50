/*
 * Runs a windowless message loop that hosts a hidden native window and a WinForms timer. A
 * WM_COPYDATA message from the POS and each 10-second tick both call UploadPending. UploadPending
 * reads the waiting rows from the local database, marks each one as in progress and hands it to
 * the API handler according to its type. The message loop in Main dispatches both triggers, so
 * they share one thread. Sentry is started only when a DSN is configured.
 */
using log4net;
using MPOSUploader.API;
using MPOSUploader.Controler;
using Newtonsoft.Json;
using Sentry;
using System;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Veldevel.Database.Model;

namespace MPOSUploader
{
    /// <summary>
    /// 업로더 시작점: 보이는 창 없이 POS가 저장한 영수증과 외부주문을 서버로 올린다.
    /// POS는 tbl_uploaddata에 행을 넣고 "HiddenMessageWindow" 창에 WM_COPYDATA(MessageClass JSON)를 보내 깨운다.
    /// </summary>
    public static class App
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(App));

        public const string WindowTitle = "HiddenMessageWindow";

        /// <summary>POS의 알림이 없어도 업로드 대기 행을 확인하는 주기</summary>
        private const int PollInterval = 10000;

        [STAThread]
        public static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            string dsn = ConfigurationManager.AppSettings["SentryDsn"];
            // A null resource in a using statement is allowed and is simply not disposed, so
            // errors are logged without Sentry when the DSN is empty.
            using (string.IsNullOrWhiteSpace(dsn) ? null : SentrySdk.Init(dsn))
            using (var window = new MessageWindow())
            using (var timer = new Timer { Interval = PollInterval })
            {
                timer.Tick += (s, e) => UploadPending();
                timer.Start();
                // The first pass runs at once rather than waiting for the first tick.
                UploadPending();
                // With no form, the loop runs until the application exits; only then are the
                // timer, window and Sentry disposed, in reverse order.
                Application.Run();
            }
        }

        /// <summary>
        /// 업로드가 필요한 행(status 0)을 업로드중(1)으로 바꾸고 종류별로 넘긴다. 결과에 따라 APIHandler가 2 또는 0으로 바꾼다.
        /// </summary>
        public static void UploadPending()
        {
            try
            {
                foreach (UploadData row in SQLhandler.Instance().DaoUploadData.GetUploadList())
                {
                    // The row is marked 1 before it is handed on, so a tick or message arriving
                    // during the upload does not select it again.
                    SQLhandler.Instance().DaoUploadData.UpdateUploadData(row.Uploadseq, 1);
                    switch (row.Datatype)
                    {
                        case 0:
                            APIHandler.UploadPOSOrderData(row);
                            break;
                        case 1:
                            APIHandler.UploadPOSExternOrderData(row);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // POS가 아직 DB를 만들지 않았으면 다음 주기에 다시 본다.
                Util.consoleLog(ex);
            }
        }

        public static void CallSentryMessageSend(object sender, string message)
        {
            // A string sender is used as is, and any other sender is shown by its type name; for
            // example, sender "Upload" and message "fail" give "Upload : fail".
            string text = (sender as string ?? sender?.GetType().Name) + " : " + message;
            Log.Error(text);
            // The text is always logged, and it is sent to Sentry only when the SDK was
            // initialized.
            if (SentrySdk.IsEnabled)
            {
                SentrySdk.CaptureMessage(text, SentryLevel.Error);
            }
        }

        /// <summary>POS가 찾는 숨은 창: WM_COPYDATA를 받으면 대기 행을 올린다.</summary>
        private sealed class MessageWindow : NativeWindow, IDisposable
        {
            public MessageWindow()
            {
                // The caption is the window title the POS looks for when sending its message.
                CreateHandle(new CreateParams { Caption = WindowTitle });
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WinApi.WM_COPYDATA)
                {
                    // The sender's buffer is copied out by its byte count, decoded as UTF-8 and
                    // stripped of trailing NULs before the JSON is parsed.
                    var data = (WinApi.COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(WinApi.COPYDATASTRUCT));
                    byte[] bytes = new byte[data.cbData];
                    Marshal.Copy(data.lpData, bytes, 0, data.cbData);
                    var message = JsonConvert.DeserializeObject<MessageClass>(Encoding.UTF8.GetString(bytes).TrimEnd('\0'));
                    Util.consoleLog("upload request " + message?.companynum + " " + message?.ordercode + " " + message?.exorderseq + " " + message?.datatype);
                    // The message fields are only logged; the pass that follows uploads every
                    // pending row, not just the one named.
                    UploadPending();
                    // A result of 1 is returned to the sender as the answer to its message; all
                    // other messages go to default handling.
                    m.Result = (IntPtr)1;
                    return;
                }
                base.WndProc(ref m);
            }

            public void Dispose()
            {
                DestroyHandle();
            }
        }
    }
}
