/*
 * Lets the user register a new CAT entry or edit an existing one, exposing every field as a
 * bindable property that raises PropertyChanged. The one-argument constructor starts register mode
 * and the three-argument one starts edit mode; each hooks Loaded to the matching InitSettingData
 * overload, which fills the port, baud rate and VAN lists. The save, edit and delete commands
 * validate the input, reject a duplicate VCAT for the same VAN, write through
 * SQLite.Instance().DaoCat and then raise SaveClicked. The test command builds a temporary CatItem
 * in CATitemmodel and opens CommonTestPopup. CATAvailableTest then hands that item to a handler
 * picked by VANType and CATType, while a 6-second DispatcherTimer re-enables the buttons and
 * force-closes the test popup. The popups, CATitemmodel and ButtonEnableFlag are shared by all of
 * these paths.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using EVTELIN.Common;
using EVTELIN.Common.Printing;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Veldevel.Views.Popups
{
    using CATTypeCode = CATType;
    using VANTypeCode = VANType;

    /// <summary>
    /// UCConfigCATRegisterPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCConfig_CATRegisterPopup : UserControl, INotifyPropertyChanged
    {
		/// <summary>
		/// Name and port validation in SaveCAT, EditCAT and TestCAT applies only when this equals
		/// ConnectorType.COM and CATType is CAT.
		/// </summary>
		public ConnectorType _connectorType;
		private bool _IsRegisterMode;
        /// <summary>
        /// Existing entries handed in by the constructor, used only to drop ports that are already
        /// taken from CATPorts.
        /// </summary>
        private ObservableCollection<CatItem> CATItems = null;

		private ObservableCollection<string> _VANNames;
		private ObservableCollection<string> _CATNames;
		private ObservableCollection<string> _CATPorts;
		private ObservableCollection<string> _BaudRates;

        /// <summary>
        /// Stays 0 for a new entry until InsertCATData returns the new row's sequence, and holds
        /// the edited row's sequence in edit mode; CheckDuplicateData uses it so an entry is never
        /// counted as a duplicate of itself.
        /// </summary>
        private int _CATSeq = 0;
        private string _CATName;
		private int _VANType;
        private string _VANString;
        private int _CATType;
        private string _CATString;
        private string _CATPort;
        private string _BaudRate;
        private string _TID;
        private bool _CATUsed = true;
        private bool _ButtonEnableFlag = true;

        public int _paymentinstallment;

        /// <summary>
        /// Holds the item being edited in edit mode; ShowTestPopup replaces it with a temporary
        /// test item, which CATAvailableTest and CATAvailableTestCancel then read.
        /// </summary>
        private CatItem CATitemmodel = null;

        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both popups are reused while still loaded and rebuilt when null or no longer loaded.
        /// </summary>
        public CommonTestPopup commontestPopup = null;
        public CommonPopup commonPopup = null;


        /// <summary>
        /// Assigned only by the register-mode Loaded handler.
        /// </summary>
        public Window parentWindow;


        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        public bool IsRegisterMode
        {
            get { return _IsRegisterMode; }
            set { _IsRegisterMode = value; OnPropertyChanged("IsRegisterMode"); }
        }
        

        public ObservableCollection<string> VANNames
        {
            get { return _VANNames; }
            set { _VANNames = value; OnPropertyChanged("VANNames"); }
        }

        public ObservableCollection<string> CATNames
        {
            get { return _CATNames; }
            set { _CATNames = value; OnPropertyChanged("CATNames"); }
        }

        public ObservableCollection<string> CATPorts
        {
            get { return _CATPorts; }
            set { _CATPorts = value; OnPropertyChanged("CATPorts"); }
        }
        public ObservableCollection<string> BaudRates
        {
            get { return _BaudRates; }
            set { _BaudRates = value; OnPropertyChanged("BaudRates"); }
        }

        public int CATSeq
        {
            get { return _CATSeq; }
            set { _CATSeq = value; OnPropertyChanged("CATSeq"); }
        }

        public string CATName
        {
            get { return _CATName; }
            set { _CATName = value; OnPropertyChanged("CATName"); }
        }

        public int VANType
        {
            get { return _VANType; }
            set { _VANType = value; OnPropertyChanged("VANType"); }
        }
        /// <summary>
        /// Selecting a VAN by name parses it into VANType and forces the CAT radio button and
        /// CATType back to CAT. Enum.Parse throws on null or on a name that is not a VANTypeCode
        /// member.
        /// </summary>
        public string VANString
        {
            get { return _VANString; }
            set {
                _VANString = value;
                VANTypeCode van = (VANTypeCode)Enum.Parse(typeof(VANTypeCode), value);
                this.VANType = (int)van;
                this.rbCAT.IsChecked = true;
                this.CATType = (int)CATTypeCode.CAT;
                OnPropertyChanged("VANString"); }
        }

        public int CATType
        {
            get { return _CATType; }
            set { _CATType = value; OnPropertyChanged("CATType"); }
        }
        public string CATString
        {
            get { return _CATString; }
            set { _CATString = value; OnPropertyChanged("CATString"); }
        }

        /// <summary>
        /// Picking a port with "COM" in it (case-sensitive) fills in "9600" only when no baud rate
        /// is set yet, and any other non-null port clears the baud rate. For example, "COM3" with
        /// BaudRate null gives "9600", while a null port leaves BaudRate as it is.
        /// </summary>
        public string CATPort
        {
            get { return _CATPort; }
            set
            {
                _CATPort = value;
                if (value != null)
                {
                    if (value.Contains("COM"))
                    {
                        if (this.BaudRate == null)
                        {
                            this.BaudRate = "9600";
                        }
                    }
                    else
                    {
                        this.BaudRate = null;
                    }
                }
                OnPropertyChanged("CATPort");
            }
        }

        public string BaudRate
        {
            get { return _BaudRate; }
            set { _BaudRate = value; OnPropertyChanged("BaudRate"); }
        }

        public bool CATUsed
        {
            get { return _CATUsed; }
            set { _CATUsed = value; OnPropertyChanged("CATUsed"); }
        }

        public string TID
        {
            get { return _TID; }
            set { _TID = value; OnPropertyChanged("TID"); }
        }

        public bool ButtonEnableFlag
        {
            get { return _ButtonEnableFlag; }
            set { _ButtonEnableFlag = value; OnPropertyChanged("ButtonEnableFlag"); }
        }

        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        private ICommand _SaveCATCommand;
        public ICommand SaveCATCommand
        {
            get
            {
                if (_SaveCATCommand == null)
                {
                    _SaveCATCommand = new RelayCommand2(() => this.SaveCAT());
                }
                return _SaveCATCommand;
            }
        }
        /// <summary>
        /// Saves a new entry. The type is re-read from the radio button first, checked meaning 0
        /// and unchecked meaning 1, so the type checks below follow what is on screen.
        /// </summary>
        private void SaveCAT()
        {
            CATType = (rbCAT.IsChecked == true) ? 0 : 1;
            if (this.CATType == (int)CATTypeCode.CAT && this._connectorType == ConnectorType.COM)
            {
                if (string.IsNullOrEmpty(this.ucCATName.InputText) || string.IsNullOrEmpty(this.CATPort))
                {
                    ShowErrorPopup();
                    return;
                }
            }

            // Only a VCAT can be a duplicate, so this check never blocks a CAT entry.
            if (CheckDuplicateData())
            {
                ShowDuplicateErrorPopup();
                return;
            }

            // A VCAT is stored with an empty port, a baud rate of 0 and an empty terminal ID. A
            // CAT takes the port, the baud rate through CommonUtil.ChangeEmptytoZero and the ID
            // from the text box. The name comes from ucCATName.InputText, not from the CATName
            // property.
            if(this.CATType == (int)CATTypeCode.VCAT)
            {
                CATSeq = SQLite.Instance().DaoCat.InsertCATData(this.ucCATName.InputText, this.VANType, this.CATType, "",0, "");
            }
            else if (this.CATType == (int)CATTypeCode.CAT)
            {
                CATSeq = SQLite.Instance().DaoCat.InsertCATData(this.ucCATName.InputText, this.VANType, this.CATType, this.CATPort, CommonUtil.ChangeEmptytoZero(this.BaudRate), this.ucTerminalID.InputText);
            }

            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }

        private ICommand _TestCATCommand;
        public ICommand TestCATCommand
        {
            get
            {
                if (_TestCATCommand == null)
                {
                    _TestCATCommand = new RelayCommand2(() => this.TestCAT());
                }
                return _TestCATCommand;
            }
        }
        /// <summary>
        /// Unlike SaveCAT this does not re-read the radio button; it relies on CATType as set by
        /// the radio click handlers or by InitSettingData.
        /// </summary>
        private void TestCAT()
        {
            if (this.CATType == (int)CATTypeCode.CAT && this._connectorType == ConnectorType.COM)
            {
                if (string.IsNullOrEmpty(this.ucCATName.InputText) || string.IsNullOrEmpty(this.CATPort))
                {
                    ShowErrorPopup();
                    return;
                }
            }
            ShowTestPopup();
        }

        private ICommand _DeleteCATCommand;
        public ICommand DeleteCATCommand
        {
            get
            {
                if (_DeleteCATCommand == null)
                {
                    _DeleteCATCommand = new RelayCommand2(() => this.DeleteCAT());
                }
                return _DeleteCATCommand;
            }
        }
        /// <summary>
        /// Marks the row with the current CATSeq as deleted through its delete flag, then raises
        /// SaveClicked so the owner handles it the same way as a save.
        /// </summary>
        private void DeleteCAT()
        {
            SQLite.Instance().DaoCat.UpdateDeleteFlagCATData(CATSeq);

            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }


        private ICommand _EditCATCommand;
        public ICommand EditCATCommand
        {
            get
            {
                if (_EditCATCommand == null)
                {
                    _EditCATCommand = new RelayCommand2(() => this.EditCAT());
                }
                return _EditCATCommand;
            }
        }

        /// <summary>
        /// Follows the same steps as SaveCAT, but updates the existing row identified by CATSeq
        /// instead of inserting one.
        /// </summary>
        private void EditCAT()
        {
            CATType = (rbCAT.IsChecked == true) ? 0 : 1;
            if (this.CATType == (int)CATTypeCode.CAT && this._connectorType == ConnectorType.COM)
            {
                if (string.IsNullOrEmpty(this.ucCATName.InputText) || string.IsNullOrEmpty(this.CATPort))
                {
                    ShowErrorPopup();
                    return;
                }
            }

            if (CheckDuplicateData())
            {
                ShowDuplicateErrorPopup();
                return;
            }

            if (this.CATType == (int)CATTypeCode.VCAT)
            {
                SQLite.Instance().DaoCat.UpdateCATData(this.CATSeq,this.ucCATName.InputText, this.VANType, this.CATType, "", 0, "");
            }
            else if (this.CATType == (int)CATTypeCode.CAT)
            {
                SQLite.Instance().DaoCat.UpdateCATData(this.CATSeq, this.ucCATName.InputText, this.VANType, this.CATType, this.CATPort, CommonUtil.ChangeEmptytoZero(this.BaudRate), this.ucTerminalID.InputText);
            }

            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shared one-shot timer. TimerStart attaches the Tick handler, and the handler is detached
        /// again on tick, on a cancelled test and in ShowCheckPopup.
        /// </summary>
        private DispatcherTimer ButtonStatetimer = new DispatcherTimer();

        /// <summary>
        /// Register mode starts with sequence 0 and no item, so CheckDuplicateData compares against
        /// every stored VCAT.
        /// </summary>
        public UCConfig_CATRegisterPopup(ObservableCollection<CatItem> catItems)
        {
            this.InitializeComponent();

            this.CATSeq = 0;
            this.CATitemmodel = null;
            this.CATItems = catItems;
            
            this.Loaded += UCConfig_CATRegisterPopup_Loaded;
        }

        /// <summary>
        /// Edit mode; InitSettingData later sets CATSeq again from the item's own CATSeq.
        /// </summary>
        public UCConfig_CATRegisterPopup(ObservableCollection<CatItem> catItems, int printseq , CatItem catItem)
        {
            this.InitializeComponent();
            this.CATItems = catItems;
            this.CATSeq = printseq;
            this.CATitemmodel = catItem;

            this.Loaded += UCConfig_CATRegisterEditPopup_Loaded;
        }

        private void UCConfig_CATRegisterEditPopup_Loaded(object sender, RoutedEventArgs e)
        {
            InitSettingData(this.CATSeq,this.CATitemmodel);
        }

        private void UCConfig_CATRegisterPopup_Loaded(object sender, RoutedEventArgs e)
        {
            InitSettingData();
            this.parentWindow = Window.GetWindow(this);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marks the key as handled, which suppresses it, whenever KeyboardUtil.IsNumericInput
        /// returns true for it.
        /// </summary>
        private void ucConfirmNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Switching back to CAT restores the terminal ID from CATitemmodel when one exists,
        /// undoing the clearing done by the VCAT handler.
        /// </summary>
        private void CATTypeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            CATType = (int)CATTypeCode.CAT;
            if(CATitemmodel != null)
            {
                ucTerminalID.InputText = CATitemmodel.TID; 
            }
        }

        /// <summary>
        /// Clears the terminal ID because a VCAT is always saved with an empty ID.
        /// </summary>
        private void VCATTypeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            CATType = (int)CATTypeCode.VCAT;

            ucTerminalID.InputText = string.Empty;
        }

        public void CheckConnect()
        {

        }

        /// <summary>
        /// Either an OK or a Yes result starts the VCAT install through smartRoVCATHandler; any
        /// exception is only logged.
        /// </summary>
        public void ShowNoInstallPopup()
        {
            try
            {
                Window parentwindow = Window.GetWindow(this);
                CommonPopup resultpopup = new CommonPopup("프린터 등록", "VCAT이 미설치 상태입니다.\n VCAT 설치가 필요합니다.\n 설치하시겠습니까?", MessageBoxButton.YesNo);
                resultpopup.Owner = parentwindow;
                resultpopup.ShowDialog();
                if (resultpopup.Result == MessageBoxResult.OK || resultpopup.Result == MessageBoxResult.Yes)
                {
                    PosMain.Instance().smartRoVCATHandler.StartCATInstall();
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Reports a successful connection. Buttons are re-enabled and the timer is stopped first
        /// so the timeout cannot force-close anything afterwards. Dispatcher.Invoke runs the popup
        /// work on the UI thread even when the caller is on another thread.
        /// </summary>
        public void ShowCheckPopup()
        {
            try
            {
                this.ButtonEnableFlag = true;
                ButtonStatetimer.Tick -= ButtonStatetimer_Tick;
                ButtonStatetimer.Stop();
                this.Dispatcher.Invoke(delegate
                {
                    // Closing the test popup here ends the ShowDialog call that is waiting in
                    // ShowTestPopup; setting the field to null is why that method checks for null
                    // afterwards.
                    if (this.commontestPopup != null)
                    {
                        this.commontestPopup.Close();
                        this.commontestPopup = null;
                    }

                    if (commonPopup == null || !commonPopup.IsLoaded)
                    {
                        this.commonPopup = new CommonPopup("프린터 등록", "연결확인 되었습니다.");
                        this.commonPopup.Owner = Window.GetWindow(PosMain.Instance());
                    }
                    this.commonPopup.ShowDialog();
                    // After a Cancel result the popup is closed and cleared, so the next message
                    // builds a fresh one.
                    if (this.commonPopup.Result == System.Windows.MessageBoxResult.Cancel)
                    {
                        if (this.commonPopup != null)
                        {
                            this.commonPopup.Close();
                        }
                        this.commonPopup = null;
                    }
                    return;
                });
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Reports an empty name or port. ButtonEnableFlag is set back to true only after the modal
        /// dialog closes.
        /// </summary>
        public void ShowErrorPopup()
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                {
                    var parentwindow = System.Windows.Window.GetWindow(this);
                    if (commonPopup == null || !commonPopup.IsLoaded)
                    {
                        this.commonPopup = new CommonPopup("프린터 등록", "프린터 이름이나 포트 번호는\n 공백일 수 없습니다.");
                        this.commonPopup.Owner = parentwindow;
                    }
                    this.commonPopup.ShowDialog();
                    ButtonEnableFlag = true;
                    return;
                });
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Shown when CheckDuplicateData finds another VCAT for the same VAN; buttons are
        /// re-enabled after the dialog closes.
        /// </summary>
        public void ShowDuplicateErrorPopup()
        {
            try
            {
                this.Dispatcher.Invoke(delegate
                {
                    var parentwindow = System.Windows.Window.GetWindow(this);
                    if (commonPopup == null || !commonPopup.IsLoaded)
                    {
                        this.commonPopup = new CommonPopup("프린터 등록", "중복된 V-CAT 정보는\n 등록할 수 없습니다.");
                        this.commonPopup.Owner = parentwindow;
                    }
                    this.commonPopup.ShowDialog();
                    ButtonEnableFlag = true;
                    return;
                });
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Starts a connection test. For a VCAT on VANTypeCode.SMARTRO, VCAT must be installed and
        /// its process running first; otherwise the user is asked to install or launch it.
        /// </summary>
        public void ShowTestPopup()
        {
            try
            {
                var parentwindow = Window.GetWindow(this);

                if(this.CATType == (int)CATTypeCode.VCAT && this.VANType == (int)VANTypeCode.SMARTRO)
                {
                    if (PosMain.Instance().smartRoVCATHandler.CheckVCATInstalled() == false)
                    {
                        ShowNoInstallPopup();
                        return;
                    }

                    if(CheckVCATAlive() == false)
                    {
                        var resultpopup = new CommonPopup("프린터 등록", "VCAT이 실행되지 않은 상태입니다.\n VCAT을 실행하시겠습니까? VCAT 설정 후 연결테스트를 다시 눌러주세요", MessageBoxButton.YesNo);
                        resultpopup.Owner = parentwindow;
                        resultpopup.ShowDialog();
                        if (resultpopup.Result == MessageBoxResult.OK || resultpopup.Result == MessageBoxResult.Yes)
                        {
                            // Candidate launch targets are tried in order: the D: path, then the
                            // C: path, then a desktop shortcut. The first one that exists is
                            // started, and the method returns so the user can configure VCAT and
                            // press test again. If none exists, the code falls through to the
                            // test.
                            var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) +
                              Path.DirectorySeparatorChar + "Smartro VCat.lnk";
                            var list = new List<string>()
                            {
                                "D:\\\\Smartro VCat\\\\Bin\\\\VCatAutoRun.exe",
                                "C:\\\\Smartro VCat\\\\Bin\\\\VCatAutoRun.exe",
                                path,
                            };
                            foreach (var startpath in list)
                            {
                                if (System.IO.File.Exists(startpath))
                                {
                                    System.Diagnostics.Process.Start(startpath);
                                    return;
                                }
                            }
                        }
                        else
                        {

                            return;
                        }
                    }
                }

                // The test item copies the current type, VAN, port and baud rate but keeps the TID
                // of the previous CATitemmodel rather than the text box value. It replaces
                // CATitemmodel, so later radio clicks read the TID from this item.
                this.CATitemmodel = new CatItem()
                {
                    CATName = "TEST",
                    TID = this.CATitemmodel != null ? this.CATitemmodel.TID : null,
                    CATType = this.CATType,
                    VANType = this.VANType,

                    BaudRate = CommonUtil.ChangeEmptytoZero(this.BaudRate),
                    CATPort = this.CATPort,
                    ConnectFlag = false
                };

                // Buttons stay disabled for the whole test. ObjectTag gives the popup a reference
                // to this control, and the timeout handler cancels the running test before showing
                // the failure message.
                this.ButtonEnableFlag = false;
                this.commontestPopup = new CommonTestPopup("확인", "CAT 장비 테스트중..");
                this.commontestPopup.ObjectTag = this;
                this.commontestPopup.Owner = parentwindow;
                this.commontestPopup.CATTestStart();
                this.commontestPopup.FunctionTimeOutCall += (s, args) =>
                {
                    try
                    {
                        CATAvailableTestCancel();

                        ShowErrorMessage(args.ToString());
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };

                // ShowDialog blocks until the popup closes. A Cancel result re-enables the buttons
                // and stops the timer. The null check covers ShowCheckPopup having cleared the
                // field while the dialog was open.
                this.commontestPopup.ShowDialog();

                if (this.commontestPopup != null && this.commontestPopup.Result == MessageBoxResult.Cancel)
                {
                    this.ButtonEnableFlag = true;
                    ButtonStatetimer.Tick -= ButtonStatetimer_Tick;
                    ButtonStatetimer.Stop();
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
                this.ButtonEnableFlag = true;
            }
        }

        /// <summary>
        /// Shows the fixed failure popup and reuses commonPopup while it is still loaded; on a
        /// Cancel result it is closed and cleared.
        /// </summary>
        public void ShowErrorMessage(string errormessage)
        {
            CATErrorEventArgs _customArgs = new CATErrorEventArgs();
            _customArgs.ErrorMessage = errormessage;
            try
            {
                var parentwindow = Window.GetWindow(this);
                if (this.commonPopup == null || !this.commonPopup.IsLoaded)
                {
                    this.commonPopup = new CommonPopup("프린터 등록", "연결 테스트 실패");
                    this.commonPopup.Owner = parentwindow;
                }
                this.commonPopup.ShowDialog();

                if (this.commonPopup.Result == System.Windows.MessageBoxResult.Cancel)
                {
                    if (this.commonPopup != null)
                    {
                        this.commonPopup.Close();
                    }
                    this.commonPopup = null;
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when both this entry and a stored entry are VCATs with the same
        /// VANType and different CATSeq values. For example, a new VCAT (CATSeq 0) for a VAN that
        /// already has a VCAT with sequence 5 is a duplicate, while editing sequence 5 itself is
        /// not. An empty list gives false.
        /// </summary>
        public bool CheckDuplicateData()
        {
            foreach (CatItem citem in PosMain.Instance().CATList)
            {
                if(this.CATType == (int)CATTypeCode.VCAT && citem.CATType == (int)CATTypeCode.VCAT && citem.VANType == this.VANType && citem.CATSeq != this.CATSeq)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Register-mode setup: fresh lists, CAT selected by default, empty terminal ID and baud
        /// rate combo index 2.
        /// </summary>
        public void InitSettingData()
        {
            IsRegisterMode = true;

            CATPorts = PrinterUtil.getCATPorts();
            BaudRates = PrinterUtil.getBaudRates();
            VANNames = PrinterUtil.getVANType();

            rbCAT.IsChecked = true;
            CATType = (int)CATTypeCode.CAT;
            ucTerminalID.InputText = String.Empty;
            dlcb_baudrate.SelectedIndex = 2;

            // Removes every port already used by an existing entry, so two entries cannot pick the
            // same port.
            if (CATItems != null)
            {
                foreach (CatItem catitem in CATItems)
                {
                    if (CATPorts.Contains(catitem.CATPort))
                    {
                        CATPorts.Remove(catitem.CATPort);
                    }
                }
            }
        }

        /// <summary>
        /// Edit-mode setup from the stored item. CATItem must not be null, since its members are
        /// read directly.
        /// </summary>
        public void InitSettingData(int seq,CatItem CATItem)
        {
            IsRegisterMode = false;
            CATSeq = CATItem.CATSeq;
            this.ucCATName.InputText = CATItem.CATName;

            CATPorts = PrinterUtil.getCATPorts();
            // The port is set after CATPorts is loaded, and the stored baud rate is assigned after
            // the port, which overrides any default chosen by the CATPort setter.
            CATPort = CATItem.CATPort;

            BaudRates = PrinterUtil.getBaudRates();
            BaudRate = CATItem.BaudRate.ToString();

            VANNames = PrinterUtil.getVANType();
            VANType = CATItem.VANType;
            // The VANString setter forces CAT, so CATType and both radio buttons are assigned
            // afterwards to restore the stored type.
            VANString = Enum.ToObject(typeof(VANTypeCode), CATItem.VANType).ToString();
            
            CATType = CATItem.CATType;
            ucTerminalID.InputText = CATItem.TID;
            rbCAT.IsChecked = (CATItem.CATType == (int)CATTypeCode.CAT) ? true : false;
            rbVCAT.IsChecked = (CATItem.CATType == (int)CATTypeCode.VCAT) ? true : false;

            // Ports used by other entries are removed, but this entry's own port stays selectable.
            if (CATItems != null)
            {
                foreach (CatItem catitem in CATItems)
                {
                    if (CATPorts.Contains(catitem.CATPort) && catitem.CATPort != CATPort)
                    {
                        CATPorts.Remove(catitem.CATPort);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the device check for the item built by ShowTestPopup, so CATitemmodel must already
        /// be set. A null item throws inside the try, and the catch re-enables the buttons and logs
        /// the error.
        /// </summary>
        public void CATAvailableTest()
        {
            try
            {
                if (this.CATitemmodel.VANType == (int)VANTypeCode.NICE)
                {
                    // Dispatcher.Invoke waits for TimerStart to finish on the UI thread, so the
                    // 6-second timeout is running before the handler request is made. For a NICE
                    // VCAT only the owner is assigned and no request is sent.
                    this.Dispatcher.Invoke(delegate
                    {
                        TimerStart();
                        return;
                    });

                    if (this.CATitemmodel.CATType == (int)CATTypeCode.CAT)
                    {
                        PosMain.Instance().niceCatHandler.Owner = this;
                        PosMain.Instance().niceCatHandler.GetDivInfo(this.CATitemmodel);
                    }
                    else if (this.CATitemmodel.CATType == (int)CATTypeCode.VCAT)
                    {
                        PosMain.Instance().niceCatHandler.Owner = this;
                    }
                }
                else if (this.CATitemmodel.VANType == (int)VANTypeCode.SMARTRO)
                {
                    // SMARTRO uses two different handlers: smartRoCATHandler for a CAT and
                    // smartRoVCATHandler for a VCAT.
                    this.Dispatcher.Invoke(delegate
                    {
                        TimerStart();
                        return;
                    });

                    if (this.CATitemmodel.CATType == (int)CATTypeCode.CAT)
                    {
                        PosMain.Instance().smartRoCATHandler.Owner = this;
                        PosMain.Instance().smartRoCATHandler.GetDivInfo(this.CATitemmodel);
                    }
                    else if (this.CATitemmodel.CATType == (int)CATTypeCode.VCAT)
                    {
                        PosMain.Instance().smartRoVCATHandler.Owner = this;
                        PosMain.Instance().smartRoVCATHandler.GetDeviceInfo(this.CATitemmodel);
                    }
                }
                else
                {
                    // Any other VAN value ends the test with the failure popup.
                    this.Dispatcher.Invoke(delegate
                    {
                        ShowErrorMessage("유효하지 않은 VAN입니다.");
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                this.ButtonEnableFlag = true;
                MakeLog.consoleLog(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// A cancel call is sent only for a SMARTRO CAT; for any other combination this does
        /// nothing.
        /// </summary>
        public void CATAvailableTestCancel()
        {
            if (this.CATitemmodel.VANType == (int)VANTypeCode.SMARTRO)
            {
                if (this.CATitemmodel.CATType == (int)CATTypeCode.CAT)
                {
                    PosMain.Instance().smartRoCATHandler.TestCancel(this.CATitemmodel);
                }
            }
        }

        /// <summary>
        /// Disables the buttons and arms the timer for one 6-second period.
        /// </summary>
        public void TimerStart()
        {
            this.ButtonEnableFlag = false;
            ButtonStatetimer.Interval = TimeSpan.FromSeconds(6);
            ButtonStatetimer.Tick += ButtonStatetimer_Tick;
            ButtonStatetimer.Start();

        }

        /// <summary>
        /// The timer acts as a timeout. On its first tick it re-enables the buttons, detaches
        /// itself, stops, and force-closes a test popup that is still open.
        /// </summary>
        private void ButtonStatetimer_Tick(object sender, EventArgs e)
        {
            try
            {
                this.ButtonEnableFlag = true;
                ButtonStatetimer.Tick -= ButtonStatetimer_Tick;
                ButtonStatetimer.Stop();
                if (this.commontestPopup != null)
                {
                    this.commontestPopup.ForceCloseCall();
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Process.GetProcessesByName matches the process name without its extension; one or more
        /// matching processes counts as running. Any exception is logged and treated as not
        /// running.
        /// </summary>
        public bool CheckVCATAlive()
        {
            try
            {
                Process[] processlist = Process.GetProcessesByName("VCat");

                if (processlist.Length > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Util.consoleLog("CheckVCATAlive Error :: " + ex.ToString());
            }

            return false;
        }
    }
}
