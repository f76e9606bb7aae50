/*
 * Backs a WPF popup that registers a new printer or edits, deletes or test-prints an existing one,
 * exposing bindable properties that raise PropertyChanged. The constructor chosen decides the
 * mode: the one-argument form runs InitSettingData() on Loaded (register mode), the three-argument
 * form runs InitSettingData(seq, item) on Loaded (edit mode). The save, edit and delete commands
 * read the current inputs and the ucPrinterName text, write through SQLite's DaoPrinter, then
 * raise SaveClicked so the host can react. The test command builds a PrinterItem and sends it to
 * the print handler without storing it. Port lists offered to the user leave out ports already
 * taken by other printers in the PrinterItems collection passed in.
 */
using Veldevel.Common;
using Veldevel.Database;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EVTELIN.Items;
using EVTELIN.Common.Utility;
using EVTELIN.Common.Printing;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCConfig_PrinterRegisterPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCConfig_PrinterRegisterPopup : UserControl, INotifyPropertyChanged
    {
        #region [[ Event Handler ]]

        /// <summary>
        /// 저장 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler SaveClicked;

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        public event EventHandler CancelClicked;
        #endregion

        #region INotifyPropertyChanged 이벤트 핸들러
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region [[ Properties(MVVM) ]]
        /// <summary>
        /// While this holds its default ConnectorType value, SavePrinter and EditPrinter require a
        /// non-empty printer name and port; any other value skips that check.
        /// </summary>
        public ConnectorType _connectorType;
        bool _IsRegisterMode = false;
        public bool IsRegisterMode
        {
            get { return _IsRegisterMode; }
            set
            {
                _IsRegisterMode = value;
                OnPropertyChanged("IsRegisterMode");
            }
        }

        /// <summary>
        /// Printers already registered, supplied by the host; used only to hide their ports from
        /// the port list, and may be null.
        /// </summary>
        ObservableCollection<PrinterItem> PrinterItems = null;
        #region PrinterPorts
        private ObservableCollection<string> _PrinterPorts;

        public ObservableCollection<string> PrinterPorts
        {
            set
            {
                _PrinterPorts = value;
                OnPropertyChanged("PrinterPorts");
            }
            get
            {
                return _PrinterPorts;
            }
        }
        #endregion
        #region PrinterCommands
        private ObservableCollection<string> _PrinterCommands;

        public ObservableCollection<string> PrinterCommands
        {
            set
            {
                _PrinterCommands = value;
                OnPropertyChanged("PrinterCommands");
            }
            get
            {
                return _PrinterCommands;
            }
        }
        #endregion
        #region BaudRates
        private ObservableCollection<string> _BaudRates;

        public ObservableCollection<string> BaudRates
        {
            set
            {
                _BaudRates = value;
                OnPropertyChanged("BaudRates");
            }
            get
            {
                return _BaudRates;
            }
        }
        #endregion
        #region PrinterSeq
        int _PrinterSeq;

        public int PrinterSeq
        {
            set
            {
                _PrinterSeq = value;
                OnPropertyChanged("PrinterSeq");
            }
            get
            {
                return _PrinterSeq;
            }
        }
        #endregion
        #region PrinterName
        string _PrinterName;

        public string PrinterName
        {
            set
            {
                _PrinterName = value;
                OnPropertyChanged("PrinterName");
            }
            get
            {
                return _PrinterName;
            }
        }
        #endregion
        #region PrinterPort
        string _PrinterPort;

        public string PrinterPort
        {
            set
            {
                _PrinterPort = value;
                // Choosing a port whose name contains "COM" fills in 9600 only when no baud rate
                // is set yet, so an existing rate survives; any other port clears BaudRate, and a
                // null port leaves it alone. Example: with BaudRate "115200", port "COM3" keeps
                // "115200", while port "LPT1" sets it to null.
                if (value != null)
                {
                    if (value.Contains("COM"))
                    {
                        if(BaudRate == null)
                        {
                            BaudRate = "9600";
                        }
                    }
                    else
                    {
                        BaudRate = null;
                    }
                }
                OnPropertyChanged("PrinterPort");
            }
            get
            {
                return _PrinterPort;
            }
        }
        #endregion
        #region PrinterCommand
        string _PrinterCommand;
        public string PrinterCommand
        {
            set
            {
                _PrinterCommand = value;
                OnPropertyChanged("PrinterCommand");
            }
            get
            {
                return _PrinterCommand;
            }
        }
        #endregion
        #region BaudRate
        string _BaudRate;

        public string BaudRate
        {
            set
            {
                _BaudRate = value;
                OnPropertyChanged("BaudRate");
            }
            get
            {
                return _BaudRate;
            }
        }
        #endregion
        #region ReceiptPrint
        /// <summary>
        /// Both print options and the in-use flag start true, so a new registration prints receipts
        /// and order sheets unless the user turns them off.
        /// </summary>
        bool _ReceiptPrint = true;

        public bool ReceiptPrint
        {
            set
            {
                _ReceiptPrint = value;
                OnPropertyChanged("ReceiptPrint");
            }
            get
            {
                return _ReceiptPrint;
            }
        }
        #endregion
        #region OrderSheetPrint
        bool _OrderSheetPrint = true;
        public bool OrderSheetPrint
        {
            set
            {
                _OrderSheetPrint = value;
                OnPropertyChanged("OrderSheetPrint");
            }
            get
            {
                return _OrderSheetPrint;
            }
        }
        #endregion
        #region PrinterUsed
        bool _PrinterUsed = true;
        public bool PrinterUsed
        {
            set
            {
                _PrinterUsed = value;
                OnPropertyChanged("PrinterUsed");
            }
            get
            {
                return _PrinterUsed;
            }
        }
        #endregion
        #region SavePrinterCommand
        public int _paymentinstallment;  //복합결제시 할부개월

        PrinterItem printeritemmodel;
        private ICommand _SavePrinterCommand;

        public ICommand SavePrinterCommand => _SavePrinterCommand ?? (_SavePrinterCommand = new RelayCommand2(SavePrinter));

        /// <summary>
        /// Inserts a new printer row from the current inputs and keeps the value returned by
        /// InsertPrinterData in PrinterSeq, then raises SaveClicked; when validation fails it shows
        /// ShowErrorPopup and nothing is written or raised.
        /// </summary>
        private void SavePrinter()
        {
            if(_connectorType == default(ConnectorType))
            {
                if (string.IsNullOrEmpty(ucPrinterName.InputText) || string.IsNullOrEmpty(PrinterPort))
                {
                    ShowErrorPopup();
                    return;
                }
            }
            // Only "EPSON" and "SAM4S" are told apart; any other command text, or null, is stored
            // as type 0, the same as EPSON.
            int printerTypeInt = 0;
            if (PrinterCommand == "EPSON")
            {
                printerTypeInt = 0;
            }
            else if (PrinterCommand == "SAM4S")
            {
                printerTypeInt = 1;
            }

            // Check boxes are sent as 1 or 0, and the name comes from the ucPrinterName input
            // rather than the PrinterName property.
            PrinterSeq = SQLite.Instance().DaoPrinter.InsertPrinterData(ucPrinterName.InputText, PrinterPort, CommonUtil.ChangeEmptytoZero(BaudRate), printerTypeInt, OrderSheetPrint ? 1 : 0, ReceiptPrint ? 1 : 0);
            SaveClicked?.Invoke(this, new EventArgs());
        }
        #endregion
        #region TestPrinterCommand
        private ICommand _TestPrinterCommand;

        public ICommand TestPrinterCommand => _TestPrinterCommand ?? (_TestPrinterCommand = new RelayCommand2(TestPrinter));

        /// <summary>
        /// Builds a PrinterItem from the unsaved inputs and hands it to the receipt print handler,
        /// so a printer can be tried before it is stored; this path neither touches the database
        /// nor raises SaveClicked.
        /// </summary>
        private void TestPrinter()
        {
            PrinterItem printerItem = new PrinterItem();
            printerItem.PrinterName = ucPrinterName.InputText;
            printerItem.PrinterPort = PrinterPort;
            printerItem.BaudRate = CommonUtil.PriceStringtoText(BaudRate);
            printerItem.PrinterCommand = PrinterCommand;
            // Both output kinds and the use flag are forced on for the test, whatever the check
            // boxes say.
            printerItem.PrintOrderSheet = true;
            printerItem.PrintReceipt = true;
            printerItem.UseFlag = true;
            printerItem.DeleteFlag = false;
            if(PrinterCommand == "EPSON")
            {
                printerItem.PrinterType = 0;
            }
            else if (PrinterCommand == "SAM4S")
            {
                printerItem.PrinterType = 1;
            }
            PosMain.Instance().receiptPrintHandler.MakeTestPrint(printerItem);
        }
        #endregion
        #region DeletePrinterCommand
        private ICommand _DeletePrinterCommand;

        public ICommand DeletePrinterCommand => _DeletePrinterCommand ?? (_DeletePrinterCommand = new RelayCommand2(DeletePrinter));

        /// <summary>
        /// Marks the row with the current PrinterSeq as deleted through
        /// UpdateDeleteFlagPrinterData, then raises SaveClicked, the same event the save and edit
        /// paths raise.
        /// </summary>
        private void DeletePrinter()
        {
            SQLite.Instance().DaoPrinter.UpdateDeleteFlagPrinterData(PrinterSeq);
            SaveClicked?.Invoke(this, new EventArgs());
        }
        #endregion
        #region EditPrinterCommand
        private ICommand _EditPrinterCommand;

        public ICommand EditPrinterCommand => _EditPrinterCommand ?? (_EditPrinterCommand = new RelayCommand2(EditPrinter));

        /// <summary>
        /// Same validation and printer-type mapping as SavePrinter, but updates the row keyed by
        /// PrinterSeq instead of inserting, so it depends on edit-mode setup having loaded that
        /// sequence.
        /// </summary>
        private void EditPrinter()
        {
            if (_connectorType == default(ConnectorType))
            {
                if (string.IsNullOrEmpty(ucPrinterName.InputText) || string.IsNullOrEmpty(PrinterPort))
                {
                    ShowErrorPopup();
                    return;
                }
            }
            int printerTypeInt = 0;
            if (PrinterCommand == "EPSON")
            {
                printerTypeInt = 0;
            }
            else if (PrinterCommand == "SAM4S")
            {
                printerTypeInt = 1;
            }

            SQLite.Instance().DaoPrinter.UpdatePrinterData(PrinterSeq, ucPrinterName.InputText, PrinterPort, CommonUtil.ChangeEmptytoZero(BaudRate), printerTypeInt, OrderSheetPrint ? 1 : 0, ReceiptPrint ? 1 : 0);
            SaveClicked?.Invoke(this, new EventArgs());
        }
        #endregion
        #endregion

        #region [[ Constructors ]]

        /// <summary>
        /// Register mode: PrinterSeq starts at 0 and there is no item to copy from.
        /// </summary>
        public UCConfig_PrinterRegisterPopup(ObservableCollection<PrinterItem> printerItems)
        {
            InitializeComponent();
            this.PrinterSeq = 0;
            this.printeritemmodel = null;
            this.PrinterItems = printerItems;
            this.Loaded += UCConfig_PrinterRegisterPopup_Loaded;
        }

        /// <summary>
        /// Edit mode: the item's values are copied into the inputs only when the control raises
        /// Loaded.
        /// </summary>
        public UCConfig_PrinterRegisterPopup(ObservableCollection<PrinterItem> printerItems, int printseq , PrinterItem printerItem)
        {
            InitializeComponent();
            this.PrinterItems = printerItems;
            this.PrinterSeq = printseq;
            this.printeritemmodel = printerItem;
            this.Loaded += UCConfig_PrinterRegisterEditPopup_Loaded;
        }

        #endregion

        
        #region EventHandler

        private void UCConfig_PrinterRegisterEditPopup_Loaded(object sender, RoutedEventArgs e)
        {
            InitSettingData(PrinterSeq, printeritemmodel);
        }
        private void UCConfig_PrinterRegisterPopup_Loaded(object sender, RoutedEventArgs e)
        {
            InitSettingData();
        }

        /// <summary>
        /// Raises SaveClicked without writing anything; database work happens in the bound
        /// commands.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveClicked?.Invoke(this, new EventArgs());
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, new EventArgs());
        }
        #endregion


        /// <summary>
        /// When KeyboardUtil.IsNumericInput returns true the key is marked handled, so the input
        /// never receives it.
        /// </summary>
        private void ucConfirmNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Modal CommonPopup owned by the host window, saying the printer name or port cannot be
        /// blank; both callers return right after it.
        /// </summary>
        public void ShowErrorPopup()
        {
            Window parentWindow = Window.GetWindow(this);
            new CommonPopup("프린터 등록", "프린터 이름이나 포트 번호는\n 공백일 수 없습니다.") { Owner = parentWindow }.ShowDialog();
        }
        /// <summary>
        /// Register-mode setup: loads fresh port and baud-rate lists, hides taken ports, then
        /// selects a default printer command.
        /// </summary>
        public void InitSettingData()
        {
            IsRegisterMode = true;
            PrinterPorts = PrinterUtil.getPorts();
            BaudRates = PrinterUtil.getBaudRates();
            // Each port used by an existing printer is removed. Example: ports COM1, COM2 and LPT1
            // with a printer already on COM1 leave COM2 and LPT1.
            if(PrinterItems!= null)
            {
                foreach(PrinterItem printerItem in PrinterItems)
                {
                    if(PrinterPorts.Contains(printerItem.PrinterPort))
                    {
                        PrinterPorts.Remove(printerItem.PrinterPort);
                    }
                }
            }
            PrinterCommands = PrinterUtil.getPrinterCommands();
            // The command list is assigned before a value is chosen; the default is the name of
            // the first value of the PrinterCommand enum.
            PrinterCommand = Enum.GetValues(typeof(global::EVTELIN.Common.Printing.PrinterCommand)).GetValue(0).ToString();
        }

        /// <summary>
        /// Edit-mode setup; PrinterSeq is taken from printerItem.PrinterSeq, and that value is what
        /// EditPrinter and DeletePrinter later use.
        /// </summary>
        public void InitSettingData(int seq, PrinterItem printerItem)
        {
            IsRegisterMode = false;
            PrinterSeq = printerItem.PrinterSeq;
            ucPrinterName.InputText = printerItem.PrinterName;

            PrinterPorts = PrinterUtil.getPorts();
            // The port is set before the baud rate because the PrinterPort setter may default or
            // clear BaudRate; assigning the item's rate afterwards lets the stored value win.
            PrinterPort = printerItem.PrinterPort;

            BaudRates = PrinterUtil.getBaudRates();
            BaudRate = printerItem.BaudRate;

            if (PrinterItems != null)
            {
                foreach (PrinterItem _printerItem in PrinterItems)
                {
                    // Unlike register mode, this printer's own port stays in the list so its
                    // current selection remains valid; ports of the other printers are removed.
                    if (PrinterPorts.Contains(_printerItem.PrinterPort) && _printerItem.PrinterPort != PrinterPort)
                    {
                        PrinterPorts.Remove(_printerItem.PrinterPort);
                    }
                }
            }
            PrinterCommands = PrinterUtil.getPrinterCommands();
            PrinterCommand = printerItem.PrinterCommand;
            ReceiptPrint = printerItem.PrintReceipt;
            OrderSheetPrint = printerItem.PrintOrderSheet;
        }
    }
}
