/*
 * Holds one printer's settings for a bound settings view, with each wrapped setter raising
 * PropertyChanged, and exposes lazily created commands that save, test, delete and edit the
 * printer. Choosing a port also sets the baud rate: COM ports get a default, and any other port
 * clears it. Saving checks the name and port when the connector type is COM, maps the command name
 * to a number and writes the fields through SQLite.Instance().DaoPrinter. Testing hands the port,
 * baud rate and command name to the shared print manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Veldevel.Common;
using Veldevel.Database;
using EVTELIN.Common.Printing;

namespace Veldevel.ViewModel.Config
{
    public class SettingPrinterModel : INotifyPropertyChanged
    {
        /// <summary>
        /// SavePrinter and EditPrinter read this public field; if it is never set, it holds the
        /// enum's default value, and only ConnectorType.COM triggers the name and port check.
        /// </summary>
        public ConnectorType _connectorType;
        private bool _IsRegisterMode;
        private List<string> _PrinterPorts;
        private List<string> _PrinterCommands;
        private List<string> _BaudRates;

        private string _PrinterName;
        private string _PrinterPort;
        private string _PrinterCommand;
        private string _BaudRate;
        /// <summary>
        /// The receipt, order sheet and in-use flags start true, so a new model sends 1 for both
        /// print flags to InsertPrinterData unless the view clears them.
        /// </summary>
        private bool _ReceiptPrint = true;
        private bool _OrderSheetPrint = true;
        private bool _PrinterUsed = true;

        private ICommand _SavePrinterCommand;
        private ICommand _TestPrinterCommand;
        private ICommand _DeletePrinterCommand;
        private ICommand _EditPrinterCommand;
        /// <summary>
        /// Returns a fresh model on every read, so two reads never share state or PropertyChanged
        /// subscribers.
        /// </summary>
        public static SettingPrinterModel Instance
        {
            get { return new SettingPrinterModel(); }
        }

        public SettingPrinterModel()
        {

        }

        public SettingPrinterModel(int index)
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsRegisterMode
        {
            get { return this._IsRegisterMode; }
            set
            {
                this._IsRegisterMode = value;
                OnPropertyChanged("IsRegisterMode");
            }
        }

        public List<string> PrinterPorts
        {
            get { return this._PrinterPorts; }
            set
            {
                this._PrinterPorts = value;
                OnPropertyChanged("PrinterPorts");
            }
        }

        public List<string> PrinterCommands
        {
            get { return this._PrinterCommands; }
            set
            {
                this._PrinterCommands = value;
                OnPropertyChanged("PrinterCommands");
            }
        }

        public List<string> BaudRates
        {
            get { return this._BaudRates; }
            set
            {
                this._BaudRates = value;
                OnPropertyChanged("BaudRates");
            }
        }

        public string PrinterName
        {
            get { return this._PrinterName; }
            set
            {
                this._PrinterName = value;
                OnPropertyChanged("PrinterName");
            }
        }

        public string PrinterPort
        {
            get { return this._PrinterPort; }
            set
            {
                this._PrinterPort = value;

                // Contains is case-sensitive: "COM3" keeps an existing baud rate or gets "9600" if
                // there is none, while "USB001", "com3" or null set BaudRate to null. The BaudRate
                // setter runs first, so its change notification is raised before PrinterPort's.
                if (value != null && value.Contains("COM"))
                {
                    if (BaudRate == null)
                        BaudRate = "9600";
                }
                else
                {
                    BaudRate = null;
                }
                OnPropertyChanged("PrinterPort");
            }
        }

        public string PrinterCommand
        {
            get { return this._PrinterCommand; }
            set
            {
                this._PrinterCommand = value;
                OnPropertyChanged("PrinterCommand");
            }
        }

        public string BaudRate
        {
            get { return this._BaudRate; }
            set
            {
                this._BaudRate = value;
                OnPropertyChanged("BaudRate");
            }
        }

        public bool ReceiptPrint
        {
            get { return this._ReceiptPrint; }
            set
            {
                this._ReceiptPrint = value;
                OnPropertyChanged("ReceiptPrint");
            }
        }

        public bool OrderSheetPrint
        {
            get { return this._OrderSheetPrint; }
            set
            {
                this._OrderSheetPrint = value;
                OnPropertyChanged("OrderSheetPrint");
            }
        }

        public bool PrinterUsed
        {
            get { return this._PrinterUsed; }
            set
            {
                this._PrinterUsed = value;
                OnPropertyChanged("PrinterUsed");
            }
        }

        public ICommand SavePrinterCommand
        {
            // The command is created on first read and cached by ??, so bindings always get the
            // same command object.
            get { return this._SavePrinterCommand ?? (this._SavePrinterCommand = new RelayCommand2(this.SavePrinter)); }
        }

        private void SavePrinter()
        {
            if (_connectorType == ConnectorType.COM)
            {
                if (string.IsNullOrEmpty(PrinterName) || string.IsNullOrEmpty(PrinterPort))
                {
                    // Invoke blocks until the popup call has run on the UI thread; the return
                    // inside the lambda only ends the lambda, so the outer return is what stops
                    // the save.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        ((PosMain)Application.Current.MainWindow).showErrorPopup("프린터 이름이나 포트 번호는 공백일 수 없습니다.", "-1");
                        return;
                    }
                    ));
                    return;
                }
            }

            // Any command other than "SAM4S", including "EPSON", null or an unknown name, is
            // stored as 0.
            int printer_command = 0;
            if (PrinterCommand == "EPSON")
            {
                printer_command = 0;
            }
            else if (PrinterCommand == "SAM4S")
            {
                printer_command = 1;
            }

            // Reads the backing fields directly. The argument order puts the order sheet flag
            // before the receipt flag, each as 1 for true and 0 for false, and the baud rate
            // passes through CommonUtil.ChangeEmptytoZero, since a non-COM port leaves it null.
            SQLite.Instance().DaoPrinter.InsertPrinterData(
                _PrinterName,
                _PrinterPort,
                CommonUtil.ChangeEmptytoZero(_BaudRate),
                printer_command,
                _OrderSheetPrint == true ? 1 : 0,
                _ReceiptPrint == true ? 1 : 0);
        }

        public ICommand TestPrinterCommand
        {
            get { return this._TestPrinterCommand ?? (this._TestPrinterCommand = new RelayCommand2(this.TestPrinter)); }
        }

        private void TestPrinter()
        {
            // Unlike SavePrinter, the command is passed as its name rather than mapped to a
            // number, and no name or port check runs first.
            global::EVTELIN.Common.Utility.Util.printManager.PrintDataTest(PrinterPort ,CommonUtil.ChangeEmptytoZero(BaudRate) , PrinterCommand);

        }

        public ICommand DeletePrinterCommand
        {
            get { return this._DeletePrinterCommand ?? (this._DeletePrinterCommand = new RelayCommand2(this.DeletePrinter)); }
        }

        private void DeletePrinter()
        {

        }

        public ICommand EditPrinterCommand
        {
            get { return this._EditPrinterCommand ?? (this._EditPrinterCommand = new RelayCommand2(this.EditPrinter)); }
        }

        private void EditPrinter()
        {
            // Repeats SavePrinter's COM-only name and port check and its popup.
            if (_connectorType == ConnectorType.COM)
            {
                if (string.IsNullOrEmpty(PrinterName) || string.IsNullOrEmpty(PrinterPort))
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        ((PosMain)Application.Current.MainWindow).showErrorPopup("프린터 이름이나 포트 번호는 공백일 수 없습니다.", "-1");
                        return;
                    }
                    ));
                    return;
                }
            }
        }
    }
}
