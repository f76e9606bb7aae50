/*
 * Lets the user pick a serial port and baud rate for the cash drawer, save them locally and to the
 * server, and fire a test kick. The constructor loads the stored POSSystem record and the port and
 * baud-rate choices, and binds the control to itself, so the XAML follows every change through
 * PropertyChanged. Save copies both selections into PosSystemConfig, writes them to SQLite,
 * reloads PosMain's system record and uploads it. Test copies the same selections without saving;
 * CallCashDrawerKick then builds the bytes with DrawerKick, and Serial_Write sends them using only
 * the port and baud rate held in PosSystemConfig.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using EVTELIN.Common.Printing;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCCashDrawerSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCCashDrawerSetting : UserControl, INotifyPropertyChanged
    {
        private POSSystem _posSystemConfig;
        private ObservableCollection<string> _CashDrawerPorts;
        private ObservableCollection<string> _CashDrawerBaudRates;
        private string _CashDrawerPort;
        private string _CashDrawerBaudRate;
        /// <summary>
        /// Count of bytes written since the flush delegate in Serial_Write last ran; only that
        /// delegate resets it to zero.
        /// </summary>
        protected int BytesWrittenSinceLastFlush { get; set; }

        public POSSystem PosSystemConfig
        {
            get { return _posSystemConfig; }
            set
            {
                _posSystemConfig = value;
                OnPropertyChanged("PosSystemConfig");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public ObservableCollection<string> CashDrawerPorts
        {
            get { return _CashDrawerPorts; }
            set
            {
                _CashDrawerPorts = value;
                OnPropertyChanged("CashDrawerPorts");
            }
        }

        public ObservableCollection<string> CashDrawerBaudRates
        {
            get { return _CashDrawerBaudRates; }
            set
            {
                _CashDrawerBaudRates = value;
                OnPropertyChanged("CashDrawerBaudRates");
            }
        }

        public string CashDrawerPort
        {
            get
            {
                return _CashDrawerPort;
            }
            // Picking a port also adjusts the baud rate. A name containing "COM" gets 9600 only
            // when no baud rate is set yet. Any other non-null name clears the baud rate, and null
            // leaves it untouched. The baud-rate setter raises its own change before
            // CashDrawerPort is announced.
            set
            {
                _CashDrawerPort = value;
                if (value != null)
                {
                    if (value.Contains("COM"))
                    {
                        if (CashDrawerBaudRate == null)
                        {
                            CashDrawerBaudRate = "9600";
                        }
                    }
                    else
                    {
                        CashDrawerBaudRate = null;
                    }
                }
                OnPropertyChanged("CashDrawerPort");
            }
        }

        public string CashDrawerBaudRate
        {
            get
            {
                return _CashDrawerBaudRate;
            }
            set
            {
                _CashDrawerBaudRate = value;
                OnPropertyChanged("CashDrawerBaudRate");
            }
        }

        protected readonly int _maxBytesPerWrite = 15000;
        protected delegate void Flush(System.Object sender, ElapsedEventArgs e);

        public UCCashDrawerSetting()
        {
            InitializeComponent();
            this.DataContext = this;
            PosSystemConfig = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            CashDrawerPorts = global::EVTELIN.Common.Printing.PrinterUtil.getPorts();
            CashDrawerBaudRates = global::EVTELIN.Common.Printing.PrinterUtil.getBaudRates();
            // The port is set before the baud rate, so the stored baud rate, even a null one,
            // overwrites the default the port setter picked; e.g. stored "COM3" and "19200" give
            // 9600 for a moment, then 19200.
            CashDrawerPort = PosSystemConfig.Cashdrawerport;
            CashDrawerBaudRate = PosSystemConfig.Cashdrawerbaudrate;
        }

        /// <summary>
        /// After saving, it reloads PosMain's system record from SQLite so the rest of the app
        /// reads the new values. The popup reports failure whenever the upload response lacks
        /// "success", although the local save has already happened by then.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            PosSystemConfig.Cashdrawerport = this.CashDrawerPort;
            PosSystemConfig.Cashdrawerbaudrate = this.CashDrawerBaudRate;
            SQLite.Instance().DaoSystem.SetPOSSystemCashDrawerInfo(PosSystemConfig);
            PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            var result = ServerAPIHandler.UploadPOSSystem();
            if (result.Contains("success"))
            {
                result = "저장되었습니다.";
            }
            else
            {
                result = "돈통 설정 저장에 실패하였습니다.";
            }
            Window window = Window.GetWindow(this);
            CommonPopup popup = new CommonPopup("돈통 설정", result) { Owner = window };
            popup.ShowDialog();
        }

        /// <summary>
        /// The unsaved selections go into PosSystemConfig because Serial_Write reads only that
        /// object; they reach the database only when Save is pressed.
        /// </summary>
        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            this.PosSystemConfig.Cashdrawerport = this.CashDrawerPort;
            this.PosSystemConfig.Cashdrawerbaudrate = this.CashDrawerBaudRate;
            CallCashDrawerKick(false);
        }

        /// <summary>
        /// With needDrawerFlag true, the command is sent only if PosMain's system record exists and
        /// its Cashdrawerflag is 1. With false, as the test button passes, it is always sent.
        /// </summary>
        public void CallCashDrawerKick(bool needDrawerFlag)
        {
            if (needDrawerFlag)
            {
                if (PosMain.Instance().system != null && PosMain.Instance().system.Cashdrawerflag == 1)
                {
                    byte[] kickCommand = DrawerKick();
                    Serial_Write(kickCommand);
                }
            }
            else
            {
                byte[] kickCommand = DrawerKick();
                Serial_Write(kickCommand);
            }
        }

        /// <summary>
        /// Appends three commands in order, reset first, so the later commands act on a freshly
        /// reset device; the result is 10 bytes long.
        /// </summary>
        public static byte[] DrawerKick()
        {
            ByteArrayBuilder commands = new ByteArrayBuilder();
            commands.Append(new byte[] { 0x1B, 0x40 });         //reset printer
            commands.Append(new byte[] { 0x1B, (byte)'=', 0x1 });
            commands.Append(new byte[] { 0x1B, (byte)'p', (byte)'\x0', (byte)25, (byte)250 });
            return commands.ToArray();
        }

        /// <summary>
        /// Opens a new port on every call, sends the bytes, waits, closes the port, and shows a
        /// failure popup whenever the end of the write block is not reached. An access-denied open
        /// is only logged, so the later write on the unopened port throws into the inner catch;
        /// other open errors fall to the outer catch.
        /// </summary>
        public void Serial_Write(byte[] bytes)
        {
            bool isWritten = false;
                
            try
            {
                using (SerialPort port = new SerialPort())
                {
                    port.PortName = this.PosSystemConfig.Cashdrawerport;
                    // int.Parse throws when the baud rate is null or not a number, as it is for
                    // any non-COM port because the port setter clears it; the outer catch logs
                    // this and the popup follows.
                    port.BaudRate = int.Parse(this.PosSystemConfig.Cashdrawerbaudrate);
                    port.Parity = Parity.None;
                    port.StopBits = StopBits.One;
                    port.DataBits = 8;
                    port.Handshake = System.IO.Ports.Handshake.None;
                    port.RtsEnable = true;
                    port.DtrEnable = true;
                    try
                    {
                        MakeLog.consoleLog("@@@ Try open serialport : " + port.PortName);
                        port.Open();
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        MakeLog.consoleLog("@@@ Serialport open failed : " + e.Message);
                    }

                    try
                    {
                        using (BinaryWriter Writer = new BinaryWriter(port.BaseStream))
                        {
                            using (var FlushTimer = new System.Timers.Timer(50))
                            {
                                // Flushes the writer, stops the timer and resets the byte counter.
                                // It is called directly once 200 bytes are pending, and otherwise
                                // by the timer 50 ms after it is started.
                                Flush flushFN = delegate (System.Object s, ElapsedEventArgs e)
                                {
                                    BytesWrittenSinceLastFlush = 0;
                                    FlushTimer.Stop();
                                    Writer.Flush();
                                };

                                // Flush timer is only triggered some time (50ms) after the last write so
                                // there can still be (smaller) blocks of data in memory which needs to be flushed after this function returns
                                FlushTimer.Elapsed += new System.Timers.ElapsedEventHandler(flushFN);
                                FlushTimer.AutoReset = false;

                                // Write all of the data to the serial port
                                int position = 0;
                                int bytesRemaining = bytes.Length;
                                bool isStreamFlushed = false;
                                while (bytesRemaining > 0)
                                {
                                    // Writes in chunks of at most _maxBytesPerWrite; e.g. 32000
                                    // bytes go out as 15000, 15000 and 2000, with position and
                                    // bytesRemaining advanced after each chunk.
                                    int bytesToWrite = Math.Min(_maxBytesPerWrite, bytesRemaining);
                                    Writer.Write(bytes, position, bytesToWrite);

                                    BytesWrittenSinceLastFlush += bytesToWrite;
                                    // Once 200 or more bytes are pending, the stream is flushed at
                                    // once and no timer is started after the loop. A 10-byte kick
                                    // never reaches this and relies on the timer.
                                    if (BytesWrittenSinceLastFlush >= 200)
                                    {
                                        // Flush stream
                                        isStreamFlushed = true;
                                        if (flushFN != null) { flushFN(null, null); };
                                    }

                                    position += bytesToWrite;
                                    bytesRemaining -= bytesToWrite;
                                }

                                if (!isStreamFlushed) {
                                    FlushTimer?.Start();
                                }

                                // The 500 ms wait keeps the writer, timer and port alive well past
                                // the 50 ms timer flush, because leaving these using blocks
                                // disposes them and the port is then closed.
                                global::EVTELIN.Common.Utility.TaskUtil.Delay(500).Wait();
                            }
                            port?.Close();
                            // isWritten becomes true only here, after the port is closed without
                            // an exception.
                            isWritten = true;
                        }
                            
                    }
                    catch (Exception ex)
                    {
                        port?.Close();
                        MakeLog.consoleLog(ex.ToString());
                    }
                        
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

            // One popup covers every failure path above; the error details go only to the log.
            if (!isWritten)
            {
                Window window = Window.GetWindow(this);
                CommonPopup popup = new CommonPopup("돈통 연결", "돈통 연결에 실패하였습니다.") { Owner = window };
                popup.ShowDialog();
            }
        }
    }
}
