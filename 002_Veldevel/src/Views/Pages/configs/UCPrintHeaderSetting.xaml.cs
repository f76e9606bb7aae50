/*
 * Edits the business details printed in receipt headers: name, registration number, owner, phone
 * and address. When shown, it copies the stored POS system record from SQLite into five input
 * boxes. On save it writes those five values back, reloads the record into PosMain's cached
 * system, uploads it to the server and confirms with a popup. The Business*String properties raise
 * change notifications for binding, but the load and save paths read and write the input controls
 * directly rather than these properties.
 */
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using EVTELIN.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Veldevel.Views.UserControls;
using Veldevel.Database;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPrintHeaderSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPrintHeaderSetting : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Binding/Util 속성 정의
        public string _businessnamestring;
        public string _businessnostring;
        public string _businessownerstring;
        public string _businestelnostring;
        public string _businessaddressstring;
        #endregion

        #region Binding 속성 정의
        /// <summary>
        /// Each setter raises PropertyChanged with its own property name, so a binding to it
        /// refreshes on assignment.
        /// </summary>
        public string BusinessNameString
        {
            get { return _businessnamestring; }
            set
            {
                _businessnamestring = value;
                OnPropertyChanged("BusinessNameString");
            }
        }
        public string BusinessNoString
        {
            get { return _businessnostring; }
            set
            {
                _businessnostring = value;
                OnPropertyChanged("BusinessNoString");
            }
        }
        public string BusinessOwnerString
        {
            get { return _businessownerstring; }
            set
            {
                _businessownerstring = value;
                OnPropertyChanged("BusinessOwnerString");
            }
        }
        public string BusinesTelnoString
        {
            get { return _businestelnostring; }
            set
            {
                _businestelnostring = value;
                OnPropertyChanged("BusinesTelnoString");
            }
        }
        public string BusinessAddressString
        {
            get { return _businessaddressstring; }
            set
            {
                _businessaddressstring = value;
                OnPropertyChanged("BusinessAddressString");
            }
        }
        #endregion

        #region 기본 루틴
        /// <summary>
        /// Fetched once when the control is constructed; the load and save handlers below skip all
        /// their work when it is null.
        /// </summary>
        DaoSystem temp = SQLite.Instance().DaoSystem;
        public UCPrintHeaderSetting()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += UCPrintHeaderSetting_Loaded;

        }

        //화면이 켜지면
        private void UCPrintHeaderSetting_Loaded(object sender, RoutedEventArgs e)
        {
            if (temp != null)
            {
                // The record is read fresh on every Loaded, so returning to the page shows the
                // values last saved.
                POSSystem tempPOSSystem = temp.GetPOSSystemInfo();
                ltbBusinessName.InputText = tempPOSSystem.Businessnamestring;
                ltbBusinessTelno.InputText = tempPOSSystem.Businesstelnostring;
                ltbBusinessOwner.InputText = tempPOSSystem.Businessownerstring;
                ltbBusinessNo.InputText = tempPOSSystem.Businessnostring;
                ltbBusinessAddress.InputText = tempPOSSystem.Businessaddressstring;
            }
        }
        #endregion

        #region Database Method

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (temp != null)
            {
                //POS 사업자정보 업데이트
                temp.SetPOSSystemHeader(ltbBusinessName.InputText, ltbBusinessNo.InputText, ltbBusinessOwner.InputText, ltbBusinessTelno.InputText, ltbBusinessAddress.InputText);
                // Re-reading after the write keeps PosMain's cached system in step with the
                // database before the upload runs.
                PosMain.Instance().system = temp.GetPOSSystemInfo();
                ServerAPIHandler.UploadPOSSystem();
                // Only the confirmation popup is guarded: a failure while showing it is written to
                // the console log, after the save and upload above have already run.
                try
                {
                    Window owner = Window.GetWindow(this);
                    new CommonPopup("출력물 양식", "저장되었습니다.") { Owner = owner }.ShowDialog();
                }
                catch (Exception ex)
                {
                    Util.consoleLog(ex.ToString());
                }
            }
        }
        #endregion
    }
}
