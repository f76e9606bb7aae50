using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using EVTELIN.Common.Utility;
using System.ComponentModel;
using WinApiNet;
using System.Text.RegularExpressions;
using Veldevel;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Threading.Tasks;
using log4net;

namespace EVTELIN.Common.DllApi
{
    /// <summary>
    /// Holds every P/Invoke declaration for POSDLL_W32.dll. Calls go through the static Instance,
    /// because the static constructor must finish loading the DLL before any import can resolve.
    /// </summary>
    class DllHandler
    {
        /// <summary>
        /// Set once, at the end of the static constructor, after extraction and loading have
        /// succeeded.
        /// </summary>
        public static DllHandler Instance { get; private set; }

        /// <summary>
        /// Keeping the delegate in an instance field gives it the lifetime of Instance. This
        /// matters when it is passed to setMQCallback, because the native side keeps only a
        /// function pointer.
        /// </summary>
        public DllMessageHandler handler;

        /// <summary>
        /// Raised from HandleDllMsg when a non-golf message has type REQUESTPAY. Like the other
        /// events here, it is raised on the thread that called HandleDllMsg, not on the UI thread.
        /// </summary>
        public event RequestPayHandler RequestPay;
        public event PaymentDoneByCustomerHandler PaymentDoneByCust;
        public event RequestReqOrderInfoHandler RequestReqOrderInfo;
        public event DuplicateLoginHandler DuplicateLogin;
        public event DeliveryAgencyCancelHandler DeliveryAgencyCancel;
        public event ReloadOrderHandler ReloadOrder;
        /// <summary>
        /// Game and room events are raised only for topics beginning with "park", keyed by the last
        /// topic segment.
        /// </summary>
        public event GolfGameStatusHandler GameStatusEvent;
        public event GolfRoomStatusHandler RoomStatusEvent;

        /// <summary>
        /// Empty until ExtractEmbeddedDlls fills it with "AssemblyName.Architecture.Version". It is
        /// the name of the subfolder under the temp path that both extraction and LoadDll use.
        /// </summary>
        private static string tempFolder = "";
        /// <summary>
        /// The two sub-topic names that HandleDllMsg tells apart for golf messages.
        /// </summary>
        public List<string> Topics { get; set; } = new List<string>() { "game-status","room-status" };
        /// <summary>
        /// Becomes true after the default (null-topic) connection returns a non-negative code.
        /// MQTT_DllDisconnect sets it back to false.
        /// </summary>
        public static bool dllListening { get; private set; } = false;
        /// <summary>
        /// Becomes true only when the default connection plus every per-api connection sum to a
        /// non-negative total. MQTT_DllDisconnect clears it.
        /// </summary>
        public static bool dllListeningGolf { get; private set; } = false;

        /// <summary>
        /// All imports name only the file. They bind to the module that LoadDll already loaded
        /// under that name from the temp folder.
        /// </summary>
        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void PP_SetURLInfo([MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPWStr)] string port);

        /// <summary>
        /// Every output string in these imports is followed by an out length. The caller passes a
        /// preallocated string as the buffer and keeps only the first "length" characters
        /// afterwards.
        /// </summary>
        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_InitForExe3([MarshalAs(UnmanagedType.LPWStr)] string fixedcode,
                                                                out int causeLength, [MarshalAs(UnmanagedType.LPWStr)] string cause,
                                                                out int resultCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string resultCode,
                                                                out int resultMsgLength, [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_ConnectMQ([MarshalAs(UnmanagedType.LPWStr)] string topic);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_DisconnectMQ();

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_ResetOrder3([MarshalAs(UnmanagedType.LPWStr)] string orderSeq,
                                                                       [MarshalAs(UnmanagedType.LPWStr)] string fixedCode,
                                                                       out int causeLength, [MarshalAs(UnmanagedType.LPWStr)] string cause,
                                                                       out int resultCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string resultCode,
                                                                       out int resultMsgLength, [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_GetOrderStateAll3(out int dataLength, [MarshalAs(UnmanagedType.LPWStr)] string sb);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_ReqOrderInfoForExe3([MarshalAs(UnmanagedType.LPWStr)] string installment,
                                                                                [MarshalAs(UnmanagedType.LPWStr)] string amount,
                                                                                [MarshalAs(UnmanagedType.LPWStr)] string orderSequence,
                                                                                out int orderSeqLength, [MarshalAs(UnmanagedType.LPWStr)] string orderSeq,
                                                                                out int qrStringLength, [MarshalAs(UnmanagedType.LPWStr)] string qrString,
                                                                                out int causeLength, [MarshalAs(UnmanagedType.LPWStr)] string cause,
                                                                                out int resultCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string resultCode,
                                                                                out int resultMsgLength, [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_PayForExe3([MarshalAs(UnmanagedType.LPWStr)] string orderSeq,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string stuffList,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string amount,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string mmbsType,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string isSaveOnly,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string custSeq,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string useAmt,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string disAmt,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string saveAmt,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string payReqAmt,
                                                             [MarshalAs(UnmanagedType.LPWStr)] string installment,
                                                             out int tranSerialLength, [MarshalAs(UnmanagedType.LPWStr)] string tranSerial,
                                                             out int tranDateLength, [MarshalAs(UnmanagedType.LPWStr)] string tranDate,
                                                             out int finCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string finCode,
                                                             out int finNameLength, [MarshalAs(UnmanagedType.LPWStr)] string finName,
                                                             out int orderApprovalInfoLength, [MarshalAs(UnmanagedType.LPWStr)] string orderApprovalInfo,
                                                             out int orderTypeLength, [MarshalAs(UnmanagedType.LPWStr)] string orderType,
                                                             out int causeLength, [MarshalAs(UnmanagedType.LPWStr)] string cause,
                                                             out int resultCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string resultCode,
                                                             out int resultMsgLength, [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_PayCancelForExe3([MarshalAs(UnmanagedType.LPWStr)] string orderSeq,
                                                                             [MarshalAs(UnmanagedType.LPWStr)] string orderApprovalInfo,
                                                                             [MarshalAs(UnmanagedType.LPWStr)] string payDate,
                                                                             [MarshalAs(UnmanagedType.LPWStr)] string amount,
                                                                             [MarshalAs(UnmanagedType.LPWStr)] string isRetryCancel,
                                                                             [MarshalAs(UnmanagedType.LPWStr)] string custSeq,
                                                                             out int isRetryCancelRespLength, [MarshalAs(UnmanagedType.LPWStr)] string isRetryCancelResp,
                                                                             out int stuffListLength, [MarshalAs(UnmanagedType.LPWStr)] string stuffList,
                                                                             out int tranDateLength, [MarshalAs(UnmanagedType.LPWStr)] string tranDate,
                                                                             out int causeLength, [MarshalAs(UnmanagedType.LPWStr)] string cause,
                                                                             out int resultCodeLength, [MarshalAs(UnmanagedType.LPWStr)] string resultCode,
                                                                             out int resultMsgLength, [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_GetOrderCancelList3([MarshalAs(UnmanagedType.LPWStr)] string appUserSeq,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string orderDate, [MarshalAs(UnmanagedType.LPWStr)] string payReqAmt,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string startIndex, out int orderCntLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string orderCnt, out int orderViewCntLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string orderViewCnt, out int orderListLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string orderList, out int causeLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string cause, out int resultCodeLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string resultCode, out int resultMsgLength,
                                                                              [MarshalAs(UnmanagedType.LPWStr)] string resultMsg);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_reqEncrypt([MarshalAs(UnmanagedType.LPWStr)] string encKeyMod, [MarshalAs(UnmanagedType.LPWStr)] string encKeyExp,
                                                                    [MarshalAs(UnmanagedType.LPWStr)] string plainTxt, out int encTxtLength, [MarshalAs(UnmanagedType.LPWStr)] string encTxt);

        /// <summary>
        /// The native side keeps the delegate's function pointer, so the delegate passed here must
        /// stay referenced for as long as the callback is set.
        /// </summary>
        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PP_SetMQCallback(DllMessageHandler msgSallback);

        /// <summary>
        /// Called by MQTT_DllDisconnect before the queue is disconnected.
        /// </summary>
        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PP_UnsetMQCallback();

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_SerialportForceClose([MarshalAs(UnmanagedType.LPWStr)] string targetPortStr);

        [DllImport("POSDLL_W32.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PP_paramTest(out int paramInt, out int strSize, [MarshalAs(UnmanagedType.LPWStr)] string paramStr);

        /// <summary>
        /// Extraction must come before LoadDll, and LoadDll before Instance. If loading fails, the
        /// exception escapes the static constructor and Instance is never assigned.
        /// </summary>
        static DllHandler()
        {
            ExtractEmbeddedDlls("POSDLL_W32.dll", Veldevel.Properties.Resources.POSDLL_W32_prod);
            LoadDll(Path.Combine(Path.GetTempPath(), tempFolder, "POSDLL_W32.dll"));
            Instance = new DllHandler();
        }
        public void loadDLLforDEV()
        {
        }

        /// <summary>
        /// Binds HandleDllMsg to the handler field, so the same delegate object can be handed to
        /// setMQCallback.
        /// </summary>
        public DllHandler()
        {
            handler = HandleDllMsg;
        }

        /// <summary>
        /// Always computes tempFolder. The folder, PATH and file work are skipped when
        /// Util.isRestarted is set.
        /// </summary>
        private static void ExtractEmbeddedDlls(string dllName, byte[] resourceBytes)
        {
            var assembly = Assembly.GetExecutingAssembly();
            string[] names = assembly.GetManifestResourceNames();
            AssemblyName assemblyName = assembly.GetName();

            // A new assembly version therefore gets a fresh folder instead of overwriting a DLL an
            // older build may still hold open.
            tempFolder = string.Format("{0}.{1}.{2}", assemblyName.Name, assemblyName.ProcessorArchitecture, assemblyName.Version);
            if (!Util.isRestarted)
            {
                // The same directory path is used for the PATH check, the file write and, through
                // tempFolder, by LoadDll.
                string dirPath = Path.Combine(Path.GetTempPath(), tempFolder);

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // 현재 PATH 환경 변수 가져오기
                string currentPath = Environment.GetEnvironmentVariable("PATH");

                // 세미콜론(;)을 기준으로 경로 분리
                string[] existingPaths = currentPath.Split(new[] { ';' });

                // 추가할 경로가 이미 PATH에 있는지 확인
                bool alreadyExists = false;
                // Entries must equal dirPath exactly, as a case-sensitive string, to count as
                // already present.
                foreach (string path in existingPaths)
                {
                    if (path == dirPath)
                    {
                        alreadyExists = true;
                        break;
                    }
                }

                // 추가할 경로가 PATH에 없는 경우에만 추가
                if (!alreadyExists)
                {
                    Util.consoleLog("envtrue ::" + currentPath);
                    // Putting the folder first makes Windows search it before the other PATH
                    // entries when resolving dependencies of the loaded DLL.
                    // Environment.SetEnvironmentVariable without a target changes only the current
                    // process.
                    Environment.SetEnvironmentVariable("PATH", dirPath + ";" + currentPath);
                }

                string filePath = Path.Combine(dirPath, dllName);
                // Writing can fail when the file is locked, for instance while another running
                // instance has this DLL loaded.
                try
                {
                    File.WriteAllBytes(filePath, resourceBytes);
                }
                catch
                {
                    // A failed write is tolerated only if the file on disk already matches the
                    // embedded bytes byte for byte. Otherwise the original exception is rethrown
                    // with its stack intact.
                    if (!HasContent(filePath, resourceBytes))
                    {
                        throw;
                    }
                }
            }           
        }

        /// <summary>
        /// Returns false on any read error as well as on a mismatch, which makes the caller
        /// rethrow.
        /// </summary>
        private static bool HasContent(string filePath, byte[] expected)
        {
            try
            {
                return File.Exists(filePath) && File.ReadAllBytes(filePath).SequenceEqual(expected);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A zero handle from LoadLibrary means failure. The message box shows the last Win32 error
        /// code to the user before the exception is thrown.
        /// </summary>
        public static void LoadDll(string dllName)
        {
            if (KernelApi.LoadLibrary(dllName) == IntPtr.Zero)
            {
                // The parameterless Win32Exception captures the last Win32 error and becomes the
                // inner exception of the DllNotFoundException.
                Exception loadLibraryException = new Win32Exception();
                MessageBox.Show("Unable to load library: " + Marshal.GetLastWin32Error());
                throw new DllNotFoundException("Unable to load library: " + dllName + " from " + tempFolder, loadLibraryException);
            }
        }

        private static string DecodeEncodedNonAsciiCharacters(string value)
        {
            return Regex.Replace(
                value,
                @"\\u(?<Value>[a-zA-Z0-9]{4})",
                m => {
                    return ((char)int.Parse(m.Groups["Value"].Value,
                        System.Globalization.NumberStyles.HexNumber))
                        .ToString();
                }
            );
        }

        /// <summary>
        /// Connects the default topic first, then one topic per api in the form
        /// company/storeCode/api. The return value is the sum of all connect codes. For example,
        /// results 0, 0 and -1 give -1: dllListening still becomes true from the first result
        /// alone, but dllListeningGolf does not.
        /// </summary>
        public int StartListeningDll(string company, string storeCode, List<string> apis)
        {
            int ret = 0;

            ret += MQTT_DllConnect();

            // At this point ret holds only the default connection's result.
            if (ret >= 0)
            {
                dllListening = true;
            }

            // With an empty storeCode only the default topic is connected, and dllListeningGolf
            // keeps its previous value.
            if (!(string.IsNullOrEmpty(storeCode)))
            {
                foreach (string api in apis)
                {
                    // Golf messages are routed in HandleDllMsg only when the topic starts with
                    // "park", so a company value with that prefix is what makes these topics reach
                    // the golf events.
                    ret += MQTT_DllConnect($"{company}/{storeCode}/{api}");
                }

                if (ret >= 0)
                {
                    dllListeningGolf = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Starts the disconnect without waiting for it and returns 0 at once. The outcome is only
        /// written to the console, and the listening flags are cleared later on a pool thread.
        /// </summary>
        public int StopListeningDll()
        {
            MQTT_DllDisconnect_Async();
            return 0;
        }

        /// <summary>
        /// A null topic is passed to the native connect as-is for the default connection. An
        /// exception from the native call is logged and reported, and -1 is returned.
        /// </summary>
        private int MQTT_DllConnect(string topic = null)
        {
            int ret = -1;

            try
            {
                ret = PP_ConnectMQ(topic);
            }
            catch(Exception ex)
            {
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());
            }

            return ret;
        }

        private int MQTT_DllDisconnect()
        {
            try
            {
                // The callback is removed before disconnecting, so no more messages reach
                // HandleDllMsg during teardown. Both flags are cleared before the native
                // disconnect, so they stay false even if that call throws.
                PP_UnsetMQCallback();
                dllListening = false;
                dllListeningGolf = false;
                return PP_DisconnectMQ();
            }
            catch(Exception ex)
            {
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. The awaited method catches its own exceptions,
        /// and only a console line tells success from failure.
        /// </summary>
        private async void MQTT_DllDisconnect_Async()
        {
            if (await MQTT_DllDisconnectAsync() == -1) Console.WriteLine("연결 종료 처리에 실패했습니다.");

            else Console.WriteLine("연결이 성공적으로 종료되었습니다.");
        }

        /// <summary>
        /// Runs the blocking disconnect on the thread pool and races it against a 5000 ms delay. On
        /// timeout it returns -1, but the disconnect task keeps running and may still clear the
        /// flags and disconnect afterwards.
        /// </summary>
        private async Task<int> MQTT_DllDisconnectAsync()
        {
            try
            {
                // MQTT_DllDisconnect()을 비동기적으로 호출합니다.
                Task<int> disconnectTask = Task.Run(() => MQTT_DllDisconnect());

                // 5초 후에 타임아웃되도록 Task.Delay()를 사용합니다.
                if (await Task.WhenAny(disconnectTask, Task.Delay(5000)) == disconnectTask)
                {
                    // 연결 종료 작업이 완료되었을 때
                    return disconnectTask.Result;
                }
                else
                {
                    // 연결 종료 작업이 타임아웃되었을 때
                    Console.WriteLine("MQTT_DllDisconnect() 함수가 타임아웃되었습니다.");
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // 예외 처리
                Console.WriteLine("예외 발생: " + ex.Message);
                App.CallSentryMessageSend(this, ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Receives each queue message on the thread the native callback uses. The UI work goes
        /// through Dispatcher.Invoke, which blocks until the window has been shown and activated.
        /// The events are raised afterwards, still on the callback thread.
        /// </summary>
        public void HandleDllMsg(string topic, string Msg, int lenTemp)
        {
            // Decoding happens before deserialization, so escaped non-ASCII text reaches the JSON
            // parser as real characters.
            string str = DecodeEncodedNonAsciiCharacters(Msg);
            Util.consoleLog("MQ ::: " + str);

            Application.Current.Dispatcher.Invoke(() => 
            {
                Window mainWindow = Application.Current.MainWindow;
                mainWindow.Show();
                mainWindow.Activate();
            });

            // For example, topic "park1/S01/room-status" takes the text after the last '/', giving
            // "room-status", and raises RoomStatusEvent. A topic with no '/' is compared whole,
            // and names other than the two known ones raise nothing.
            if (topic.StartsWith("park"))
            {
                GolfMqMessage golfMsg = JsonConvert.DeserializeObject<GolfMqMessage>(str);
                int lastIndex = topic.LastIndexOf('/');
                string topicName = lastIndex >= 0 ? topic.Substring(lastIndex + 1) : topic;

                if (topicName.Equals("game-status"))
                {
                    GameStatusEvent(golfMsg);
                }
                else if(topicName.Equals("room-status"))
                {
                    RoomStatusEvent(golfMsg);
                }
            }
            else
            {
                // Non-golf messages are all parsed as MqMessage, and the type field picks the
                // event. Types not listed in the switch fall to default and are dropped.
                MqMessage msg = JsonConvert.DeserializeObject<MqMessage>(str);

                switch (msg.type)
                {
                    case MqMessageType.RELOADORDER:
                        ReloadOrder(msg);
                        break;

                    case MqMessageType.REQUESTPAY:
                        RequestPay(msg);
                        break;

                    case MqMessageType.PAYMENTDONEBYCUST:
                        PaymentDoneByCust(msg);
                        break;

                    case MqMessageType.REQUESTREQORDERINFO:
                        RequestReqOrderInfo(msg);
                        break;

                    case MqMessageType.DUPLICATELOGIN:
                        DuplicateLogin(msg);
                        break;

                    case MqMessageType.DELIVERYAGENCYCANCEL:
                        DeliveryAgencyCancel(msg);
                        break;

                    default:
                        break;
                }
            }
        }        

        /// <summary>
        /// The cause buffer holds 2000 characters and the others 500. Each buffer is trimmed only
        /// when its reported length is below capacity. For example, resultCodeLength 4 keeps 4
        /// characters, while a length of 500 or more returns the whole buffer, trailing nulls
        /// included.
        /// </summary>
        public int InitForExe(string fixedCode, out string cause, out string resultCode, out string resultMsg)
        {
            string causeTemp = new string('\0', 2000);
            string resultCodeTemp = new string('\0', 500);
            string resultMsgTemp = new string('\0', 500);
            int returnVal = PP_InitForExe3(fixedCode, out int sbLength, causeTemp, out int resultCodeLength, resultCodeTemp, out int resultMsgLength, resultMsgTemp);

            if (resultCodeLength < 500)
            {
                resultCodeTemp = resultCodeTemp.Substring(0, resultCodeLength);
            }
            resultCode = resultCodeTemp;

            if (resultMsgLength < 500)
            {
                resultMsgTemp = resultMsgTemp.Substring(0, resultMsgLength);
            }
            resultMsg = resultMsgTemp;

            if (sbLength < 2000)
            {
                causeTemp = causeTemp.Substring(0, sbLength);
            }
            cause = causeTemp;

            return returnVal;
        }

        /// <summary>
        /// Sends one payment request, trims the DLL's output buffers, then closes the loading popup
        /// and restarts the PosMain timer. Unlike the cancel path, exceptions from the UI steps are
        /// not caught here and reach the caller.
        /// </summary>
        public int SendPayData(string orderSeq,
                                   string stuffList,
                                   string amount,
                                   string mmbsType,
                                   string isSaveOnly,
                                   string custSeq,
                                   string useAmt,
                                   string disAmt,
                                   string saveAmt,
                                   string payReqAmt,
                                   string installment,
                                   out string tranSerial,
                                   out string tranDate,
                                   out string finCode,
                                   out string finName,
                                   out string orderApprovalInfo,
                                   out string orderType,
                                   out string cause,
                                   out string resultCode,
                                   out string resultMsg)
        {
            // Each string is used as a native output buffer, so its length is the maximum the DLL
            // may write into it: 500 characters, or 2000 for cause.
            string tranSerialTemp = new string('\0', 500);
            string tranDateTemp = new string('\0', 500);
            string finCodeTemp = new string('\0', 500);
            string finNameTemp = new string('\0', 500);
            string orderApprovalInfoTemp = new string('\0', 500);
            string orderTypeTemp = new string('\0', 500);
            string resultCodeTemp = new string('\0', 500);
            string resultMsgTemp = new string('\0', 500);
            string causeTemp = new string('\0', 2000);

            int returnVal = PP_PayForExe3(orderSeq, stuffList, amount, mmbsType, isSaveOnly, custSeq, useAmt, disAmt, saveAmt, payReqAmt, installment,
                out int tranSerialLength, tranSerialTemp, out int tranDateLength, tranDateTemp, out int finCodeLength, finCodeTemp,
                out int finNameLength, finNameTemp, out int orderApprovalInfoLength, orderApprovalInfoTemp, out int orderTypeLength, orderTypeTemp,
                out int sbLength, causeTemp, out int resultCodeLength, resultCodeTemp, out int resultMsgLength, resultMsgTemp);

            // These trims do no bounds check. A reported length above 500 or below zero makes
            // Substring throw ArgumentOutOfRangeException.
            tranSerial = tranSerialTemp.Substring(0, tranSerialLength);
            tranDate = tranDateTemp.Substring(0, tranDateLength);
            finCode = finCodeTemp.Substring(0, finCodeLength);
            // finName keeps half of its reported length. For example, a reported 20 keeps 10
            // characters.
            finName = finNameTemp.Substring(0, finNameLength / 2);
            orderApprovalInfo = orderApprovalInfoTemp.Substring(0, orderApprovalInfoLength);
            orderType = orderTypeTemp.Substring(0, orderTypeLength);
            resultCode = resultCodeTemp.Substring(0, resultCodeLength);
            resultMsg = resultMsgTemp.Substring(0, resultMsgLength / 2);
            
            // This bounded trim sets the final resultMsg: a length under 500 keeps that many
            // characters, otherwise the whole 500-character buffer is returned.
            if (resultMsgLength < 500)
            {
                resultMsg = resultMsgTemp.Substring(0, resultMsgLength);
            }
            else
            {
                resultMsg = resultMsgTemp;
            }

            if (sbLength < 2000)
            {
                cause = causeTemp.Substring(0, sbLength);
            }
            else
            {
                cause = causeTemp;
            }

            // Runs after the native call returns, so the popup stays open for the whole blocking
            // payment call.
            UiUtill.closeLoadingPopup();

            // The cast requires Application.Current.MainWindow to be a PosMain. The timer restart
            // is marshalled onto the UI thread and waited for.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
            {
               ((PosMain)Application.Current.MainWindow).DllExtTimerStart();
            });
            
            return returnVal;
        }

        /// <summary>
        /// Same buffer pattern as SendPayData, except that stuffList gets a 3000-character buffer
        /// because it can come back larger.
        /// </summary>
        public int SendPayCancelData(string orderSeq, string orderApprovalInfo, string payDate, string amount, string isRetryCancel, string custSeq, out string isRetryCancelResp,
                                                        out string stuffList, out string tranDate, out string cause, out string resultCode, out string resultMsg)
        {
            string isRetryCancelRespTemp = new string('\0', 500);
            string stuffListTemp = new string('\0', 3000);
            string tranDateTemp = new string('\0', 500);
            string resultCodeTemp = new string('\0', 500);
            string resultMsgTemp = new string('\0', 500);
            string causeTemp = new string('\0', 2000);
            int returnVal = PP_PayCancelForExe3(orderSeq, orderApprovalInfo, payDate, amount, isRetryCancel, custSeq, out int isRetryCancelRespLength, isRetryCancelRespTemp,
                                                          out int stuffListLength, stuffListTemp, out int tranDateLength, tranDateTemp,
                                                          out int sbLength, causeTemp, out int resultCodeLength, resultCodeTemp, out int resultMsgLength, resultMsgTemp);
            // These three trims are unbounded, so a reported length above the buffer size makes
            // Substring throw.
            isRetryCancelResp = isRetryCancelRespTemp.Substring(0, isRetryCancelRespLength);
            stuffList = stuffListTemp.Substring(0, stuffListLength);
            tranDate = tranDateTemp.Substring(0, tranDateLength);


            if (resultCodeLength < 500)
            {
                resultCodeTemp = resultCodeTemp.Substring(0, resultCodeLength);
            }
            resultCode = resultCodeTemp;

            if (resultMsgLength < 500)
            {
                resultMsgTemp = resultMsgTemp.Substring(0, resultMsgLength);
            }
            resultMsg = resultMsgTemp;

            if (sbLength < 2000)
            {
                cause = causeTemp.Substring(0, sbLength);
            }
            else
            {
                cause = causeTemp;
            }

            // The UI steps are wrapped here, so a failure to close the popup or restart the timer
            // is logged and reported but does not hide the native result.
            try
            {
                UiUtill.closeLoadingPopup();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
                {
                  ((PosMain)Application.Current.MainWindow).DllExtTimerStart();
                });
            }
            catch(Exception ex)
            {
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());
            }

            return returnVal;
        }

        /// <summary>
        /// Passes a fixed order sequence of "0" and an empty fixed code to the native reset.
        /// </summary>
        public int ResetAllWaitingOrders(out string cause, out string resultCode, out string resultMsg)
        {
            string resultCodeTemp = new string('\0', 500);
            string resultMsgTemp = new string('\0', 500);
            string causeTemp = new string('\0', 2000);
            int returnVal = PP_ResetOrder3("0", "", out int sbLength, causeTemp, out int resultCodeLength, resultCodeTemp, out int resultMsgLength, resultMsgTemp);
            // Both trims assume the reported lengths fit the 500-character buffers.
            resultMsg = resultMsgTemp.Substring(0, resultMsgLength);
            resultCode = resultCodeTemp.Substring(0, resultCodeLength);

            // Zero or a negative length gives an empty cause. A positive length is used without an
            // upper-bound check against the 2000-character buffer.
            if (sbLength > 0)
            {
                cause = causeTemp.Substring(0, sbLength);
            }
            else
            {
                cause = "";
            }

            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
                {
                  ((PosMain)Application.Current.MainWindow).DllExtTimerStart();
                });
            }
            catch(Exception ex)
            {
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());
            }

            return returnVal;
        }

        /// <summary>
        /// The native argument order is modulus, exponent, plain text, which differs from this
        /// method's parameter order. The result is trimmed from a 3000-character buffer by the
        /// returned length.
        /// </summary>
        public int GetRSAEncString(string inputString, string mod, string exp, out string resultString)
        {
            string resultTemp = new string('\0', 3000);
            int returnVal = PP_reqEncrypt(mod, exp, inputString, out int length, resultTemp);
            resultString = resultTemp.Substring(0, length);

            return returnVal;
        }

        public void SetUrlConfig(string url, string port)
        {
        }

        /// <summary>
        /// orderSequence is the input sent to the DLL, while orderSeq is the value the DLL returns.
        /// Every output is trimmed only when its length is below its buffer size.
        /// </summary>
        public int SendOrderInfo(string installment, string amount, string orderSequence, out string orderSeq, out string qrString, out string cause, out string resultCode, out string resultMsg)
        {
            string orderSeqTemp = new string('\0', 500);
            string qrStringTemp = new string('\0', 500);
            string resultCodeTemp = new string('\0', 500);
            string resultMsgTemp = new string('\0', 500);
            string causeTemp = new string('\0', 2000);
            int returnVal = PP_ReqOrderInfoForExe3(installment, amount, orderSequence,
                out int orderSeqLength, orderSeqTemp, out int qrStringLength, qrStringTemp, out int sbLength, causeTemp,
                out int resultCodeLength, resultCodeTemp, out int resultMsgLength, resultMsgTemp);

            if (orderSeqLength < 500)
            {
                orderSeqTemp = orderSeqTemp.Substring(0, orderSeqLength);
            }
            orderSeq = orderSeqTemp;

            if (qrStringLength < 500)
            {
                qrStringTemp = qrStringTemp.Substring(0, qrStringLength);
            }
            qrString = qrStringTemp;

            if (resultCodeLength < 500)
            {
                resultCodeTemp = resultCodeTemp.Substring(0, resultCodeLength);
            }
            resultCode = resultCodeTemp;

            if (resultMsgLength < 500)
            {
                resultMsgTemp = resultMsgTemp.Substring(0, resultMsgLength);
            }
            resultMsg = resultMsgTemp;

            if (sbLength < 2000)
            {
                cause = causeTemp.Substring(0, sbLength);
            }
            else
            {
                cause = causeTemp;
            }

            // Only the timer restart is done here. Unlike the payment paths, no loading popup is
            // closed.
            try
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
                {
                  ((PosMain)Application.Current.MainWindow).DllExtTimerStart();
                });
            }
            catch(Exception ex)
            {
                Util.consoleLog(ex);
                App.CallSentryMessageSend(this, ex.ToString());
            }

            return returnVal;
        }

        /// <summary>
        /// The caller must keep msghdr referenced while the callback is set. Passing
        /// Instance.handler meets this, because the field lives as long as Instance.
        /// </summary>
        public void setMQCallback(DllMessageHandler msghdr)
        {
            PP_SetMQCallback(msghdr);
        }

        /// <summary>
        /// The native return code is discarded.
        /// </summary>
        public void SerialportForceClose(string portString)
        {
            PP_SerialportForceClose(portString);
        }

        /// <summary>
        /// Trims the 500-character buffer to the strSize the DLL reports, so a strSize outside
        /// 0..500 makes Substring throw.
        /// </summary>
        public void paramTest(out int paramInt, out int strSize, out string paramStr)
        {
            string temp = new string('\0', 500);
            PP_paramTest(out paramInt, out strSize, temp);
            paramStr = temp.Substring(0, strSize);
        }
    }
}
