/*
 * Validates a payment-method name typed into the popup, then either inserts a new record or
 * updates the one held in _otherpayModel through the SQLite DAO. It then re-reads the stored row
 * into otherpayList and raises SaveClicked. Duplicate names are checked against otherPays, so the
 * host must assign it before either button is used. Editing does nothing until _otherpayModel is
 * set, and Cancel only raises CancelClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Veldevel.Views.Popups;
using Veldevel.Database;
using Veldevel.ViewModel;
using Veldevel.Database.Model;
using Veldevel.Common;
using System.Collections.ObjectModel;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// UCOtherPayAddPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOtherPayAddPopup : UserControl
    {
        public OtherPayModel _otherpayModel { get; set; }
        /// <summary>
        /// Holds the row read back by sequence number after a successful insert or update.
        /// </summary>
        public List<OtherPay> otherpayList { get; set; }
        public ObservableCollection<OtherPayModel> otherPays { get; set; }
        #region 변수 set Get
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;
        #endregion

        public UCOtherPayAddPopup()
        {
            InitializeComponent();

            // New entries start with the use option selected.
            rbUse.IsChecked = true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only names stop here; the error popup goes through the main window, and a
            // failure to show it is only logged.
            if (lbtCategotyName.InputText.Trim() == string.Empty)
            {
                try
                {
                    ((PosMain)System.Windows.Application.Current.MainWindow).showErrorPopup("결제수단명을 입력하세요.", "");
                }
                catch (Exception e1)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e1);
                }
                return;
            }

            // Exact, case-sensitive match of the trimmed input against names already in otherPays;
            // any hit blocks the insert.
            if (otherPays.Where(x => x.OtherPayName == lbtCategotyName.InputText.Trim()).FirstOrDefault() != null)
            {
                //경고
                //기존결제 수단 명이 있습니다.
                //추가 불가능합니다.
                Window window = Window.GetWindow(this);
                CommonPopup cPopup = new CommonPopup("경고", "기존결제 수단 명이 있습니다.\n 추가 불가능합니다.");
                cPopup.Owner = window;
                cPopup.ShowDialog();
                return;
            }

            OtherPayModel model = new OtherPayModel();
            model.OtherPayName = lbtCategotyName.InputText;
            // An unchecked or null radio state counts as 0, not in use.
            model.UseFlag = rbUse.IsChecked.GetValueOrDefault() ? 1 : 0;

            // The insert returns the new row's sequence number, which is used right away to read
            // the stored row back.
            int lastSeq = SQLite.Instance().DaoOtherPay.InsertOtherPayInfo(model);
            otherpayList = SQLite.Instance().DaoOtherPay.GetOtherPayInfo(lastSeq);

            if (SaveClicked != null)
                SaveClicked(this, EventArgs.Empty);

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, EventArgs.Empty);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no record was handed in for editing.
            if (_otherpayModel == null) return;

            if (lbtCategotyName.InputText.Trim() == string.Empty)
            {
                try
                {
                    ((PosMain)System.Windows.Application.Current.MainWindow).showErrorPopup("결제수단명을 입력하세요.", "");
                }
                catch (Exception e1)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e1);
                }
                return;
            }

            var editotherpay = otherPays.Where(x => x.OtherPayName == lbtCategotyName.InputText.Trim()).FirstOrDefault();
            // A match on the record's own sequence number is allowed, so saving without renaming
            // passes; only another record with that name blocks the edit.
            if (editotherpay != null && _otherpayModel.OtherPaySeq != editotherpay.OtherPaySeq)
            {
                //경고
                //기존결제 수단 명이 있습니다.
                //수정이 불가능합니다.
                Window window = Window.GetWindow(this);
                CommonPopup cPopup = new CommonPopup("경고", "기존결제 수단 명이 있습니다.\n 수정이 불가능합니다.");
                cPopup.Owner = window;
                cPopup.ShowDialog();
                return;
            }

            _otherpayModel.OtherPayName = lbtCategotyName.InputText;
            _otherpayModel.UseFlag = rbUse.IsChecked==true ? 1 : 0;

            SQLite.Instance().DaoOtherPay.UdateOtherPayInfo(_otherpayModel);

            otherpayList = SQLite.Instance().DaoOtherPay.GetOtherPayInfo(_otherpayModel.OtherPaySeq);

            if (SaveClicked != null)
                SaveClicked(this, EventArgs.Empty);
        }

        private void OtherPayRadioButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
