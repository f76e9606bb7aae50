/*
 * Collects bytes from a serial port into a shared buffer and treats a pause in arrival as the end
 * of one print job. Start opens the port and creates a one-shot timer. Each DataReceived event
 * appends bytes under lockObj and restarts the timer, so Flush runs only after FLUSH_MILLISECONDS
 * of quiet. Flush drains the buffer, decodes it as CP949, logs it, raises OnDataReceived and,
 * while _isSalesflag is set, passes the text to the order parser. Start calls Stop first, so
 * starting again closes the previous port and timer before opening a new one.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Timers;

namespace Veldevel.Common
{
    /// <summary>
    /// 가상 시리얼 포트(com0com COM20-COM21)로 들어오는 배달앱 영수증 인쇄 데이터를 받는 감시기.
    /// 수신이 잠시 멈추면 한 번의 인쇄로 보고 OnDataReceived로 알리며, 영업중(_isSalesflag)이면 주문 분석(StringParser)에 넘긴다.
    /// </summary>
    public class SerialMonitor
    {
        // 마지막 수신 뒤 이 시간 동안 더 오지 않으면 한 장의 인쇄가 끝난 것으로 본다
        private const double FLUSH_MILLISECONDS = 1000;

        // 배달앱 영수증(한글)은 CP949로 인쇄된다
        private static readonly Encoding PrintEncoding = Encoding.GetEncoding(949);

        private readonly object lockObj = new object();
        private readonly List<byte> received = new List<byte>();
        private SerialPort port;
        private Timer flushTimer;

        public event Action<string> OnDataReceived;

        /// <summary>영업중 여부(ChangeSalesStatus). 영업중일 때만 받은 영수증을 주문으로 분석한다.</summary>
        public bool _isSalesflag { get; set; }

        public void Start(string portName)
        {
            Stop();

            // AutoReset false makes the timer fire once per quiet period, and Append restarts it
            // on each chunk; chunks arriving at 0, 300 and 700 ms give a single Flush near 1700
            // ms.
            flushTimer = new Timer(FLUSH_MILLISECONDS) { AutoReset = false };
            flushTimer.Elapsed += Flush;

            try
            {
                port = new SerialPort(portName)
                {
                    Parity = Parity.None,
                    StopBits = StopBits.One,
                    DataBits = 8,
                    Handshake = Handshake.None,
                    RtsEnable = true,
                    DtrEnable = true
                };
                port.DataReceived += Port_DataReceived;
                // If opening fails the error is only logged; no data is appended, so the timer is
                // never started and Flush does not run.
                port.Open();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog("SerialMonitor Start Error (" + portName + ") : " + e.ToString());
            }
        }

        public void Stop()
        {
            try
            {
                if (flushTimer != null)
                {
                    flushTimer.Stop();
                    flushTimer.Dispose();
                    flushTimer = null;
                }

                if (port != null)
                {
                    port.DataReceived -= Port_DataReceived;
                    if (port.IsOpen)
                    {
                        port.Close();
                    }
                    port.Dispose();
                    port = null;
                }
            }
            catch (Exception e)
            {
                MakeLog.consoleLog("SerialMonitor Stop Error : " + e.ToString());
            }

            // The buffer is cleared outside the try, so bytes left over from the previous port are
            // dropped even if closing threw.
            lock (lockObj)
            {
                received.Clear();
            }
        }

        private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort sp = (SerialPort)sender;
                int size = sp.BytesToRead;
                if (size <= 0)
                    return;

                byte[] data = new byte[size];
                // Read can return fewer bytes than requested, so Append copies only the count
                // actually read.
                int read = sp.Read(data, 0, size);
                Append(data, read);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("SerialMonitor Read Error : " + ex.ToString());
            }
        }

        private void Append(byte[] data, int count)
        {
            lock (lockObj)
            {
                for (int i = 0; i < count; i++)
                {
                    received.Add(data[i]);
                }
            }

            // 받을 때마다 대기시간을 새로 잡는다
            Timer timer = flushTimer;
            // The field is copied to a local first because Stop can set it to null on another
            // thread between the check and the restart.
            if (timer != null)
            {
                timer.Stop();
                timer.Start();
            }
        }

        private void Flush(object sender, ElapsedEventArgs e)
        {
            string data = TakeReceived();
            if (string.IsNullOrEmpty(data))
                return;

            try
            {
                MakeLog.MakeParseLogString(data);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

            OnDataReceived?.Invoke(data);

            if (_isSalesflag)
            {
                HandOverToParser(data);
            }
        }

        // 모아둔 바이트를 한 장의 인쇄 문자열로 꺼낸다
        private string TakeReceived()
        {
            byte[] bytes;
            lock (lockObj)
            {
                // Copying and clearing inside one lock means bytes that arrive during a flush go
                // into the next print rather than being lost or sent twice.
                bytes = received.ToArray();
                received.Clear();
            }

            if (bytes.Length == 0)
                return string.Empty;

            return PrintEncoding.GetString(bytes);
        }

        private void HandOverToParser(string data)
        {
            try
            {
                PosMain.Instance().stringParser.AddParseItem(data);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }
    }
}
