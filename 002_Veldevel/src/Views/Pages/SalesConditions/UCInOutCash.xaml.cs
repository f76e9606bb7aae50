/*
 * Records cash paid into and out of the register during an open sale, and lists the entries for a
 * chosen date. On load, the date picker takes the POS sale date, the entry form is reset and the
 * list is read from SQLite. Adding or deleting an entry writes to SQLite and then sends the
 * affected row to the server. The selected list row is kept in InOutCashModelData, which a delete
 * requires. The amount box is re-parsed and re-formatted after each key, and the info box can open
 * an on-screen keypad.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel.SalesConditions;
using Veldevel.Views.Popups;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCInOutCash.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCInOutCash : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Row selected in the list. InOutCashList_Selected sets it, and every reload clears it, as
        /// do load and delete, so a delete works only on a row picked since the last refresh.
        /// </summary>
        public InOutCashModel InOutCashModelData;

        public int intcashin;
        public int intcashout;

        ICommand keyBoardCommand;
        bool _keypadOpen;

        /// <summary>
        /// 0 for cash in and 1 for cash out; it is stored as Inouttype, and GetInoutCashData treats
        /// any non-zero type as cash out.
        /// </summary>
        public int InouttypeFlag;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ICommand KeyBoardCommand
        {
            get
            {
                if (keyBoardCommand == null) keyBoardCommand = new RelayCommand2(this.keyboard);
                return keyBoardCommand;
            }
        }

        public bool KeypadOpen
        {
            get { return _keypadOpen; }
            set { _keypadOpen = value; OnPropertyChanged("KeypadOpen"); }
        }

        ObservableCollection<InOutCashModel> _inOutCashList;
        public ObservableCollection<InOutCashModel> InOutCashList
        {
            get { return _inOutCashList; }
            set { _inOutCashList = value; OnPropertyChanged("InOutCashList"); }
        }

        bool _inOutCashScrollDown;
        public bool InOutCashScrollDown
        {
            get { return _inOutCashScrollDown; }
            set { _inOutCashScrollDown = value; OnPropertyChanged("InOutCashScrollDown"); }
        }

        bool _inOutCashScrollUp;
        public bool InOutCashScrollUp
        {
            get { return _inOutCashScrollUp; }
            set { _inOutCashScrollUp = value; OnPropertyChanged("InOutCashScrollUp"); }
        }

        public UCInOutCash()
        {
            InitializeComponent();
            this.DataContext = this;

            this.Loaded += UCInOutCash_Loaded;
        }

        private void UCInOutCash_Loaded(object sender, RoutedEventArgs e)
        {
            // Does nothing unless App.isLoaded is true, so a load before then leaves the date,
            // form and list untouched.
            if (App.isLoaded == true)
            {
                if (PosMain.Instance().Saledate != null && PosMain.Instance().Saledate != "")
                {
                    string saledate = PosMain.Instance().Saledate;
                    // Saledate must be eight digits in yyyyMMdd form, or ParseExact throws
                    // FormatException; a null or empty sale date falls back to today.
                    ldpw_saledate.Dp_Date.SelectedDate = DateTime.ParseExact(saledate, "yyyyMMdd", CultureInfo.InvariantCulture);
                }
                else
                {
                    ldpw_saledate.Dp_Date.SelectedDate = DateTime.Now;
                }

                try
                {
                    //일반
                    this.Dispatcher.Invoke(() =>
                    {
                        // Resets the type to cash in on each load; a failure here is only logged,
                        // so loading goes on.
                        rbInClick.IsChecked = true;
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex);
                }

                ClearInputData();

                GetInoutCashData();

                InOutCashModelData = null;
            }
        }

        public void CallInsertInOutCashData()
        {
            this.InouttypeFlag = 0;

            // Entries are blocked while no sale is open, which shows as an empty sale date or a
            // SaleSeq of 0.
            if (PosMain.Instance().Saledate == "" || PosMain.Instance()._currentPosSale.SaleSeq == 0)
            {
                CommonPopup popup1 = new CommonPopup("경고", "개점하지 않은 경우\n 입출금 등록할 수 없습니다.");
                Window parent1 = Window.GetWindow(this);
                popup1.Owner = parent1;
                popup1.ShowDialog();
                return;
            }

            // If neither radio button is checked, the flag stays 0 and the entry is recorded as
            // cash in.
            if (rbInClick.IsChecked == true)
            {
                this.InouttypeFlag = 0;
            }
            else if (rbOutClick.IsChecked == true)
            {
                this.InouttypeFlag = 1;
            }

            InoutCash insertItem = new InoutCash();

            insertItem.Saleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            insertItem.Salecode = PosMain.Instance()._currentPosSale.SaleCode;

            insertItem.Inouttype = this.InouttypeFlag;
            // The amount is parsed back from the formatted text in the box, so it is whatever
            // CostTexttoPrice makes of the displayed string.
            insertItem.Inoutprice = CommonUtil.CostTexttoPrice(tb_InOutCash.Text);
            insertItem.Inoutinfo = tb_InOutCashInfo.Text;

            insertItem.Add_Userno = PosMain.Instance()._currentUserInfo.Userno;
            insertItem.Add_Username = PosMain.Instance()._currentUserInfo.Name;

            // The insert's return value is passed on as the new row's seq, and the upload uses it
            // to look the row up again.
            int insertTouple = SQLite.Instance().DaoInOutCash.InsertInOutCashData(insertItem);

            // 서버 자동 전송 호출
            CallInoutcashUploadServerapi(insertTouple);

            ClearInputData();

            GetInoutCashData();
        }

        public void CallDeleteInOutCashData()
        {
            if (this.InOutCashModelData == null)
            {
                CommonPopup popup1 = new CommonPopup("경고", "선택된 입출금 정보가 없습니다.");
                Window parent1 = Window.GetWindow(this);
                popup1.Owner = parent1;
                popup1.ShowDialog();
                return;
            }

            //OpenDate Check
            if (PosMain.Instance()._currentPosSale.SaleSeq != InOutCashModelData.SaleSeq
                    || PosMain.Instance()._currentPosSale.SaleCode != InOutCashModelData.SaleCode)
            {
                CommonPopup popup1 = new CommonPopup("경고", "이전 개점 입출금 정보입니다.\n 삭제할 수 없습니다.");
                Window parent1 = Window.GetWindow(this);
                popup1.Owner = parent1;
                popup1.ShowDialog();
                return;
            }

            // The delete records the current user's number and name together with the row's seq.
            SQLite.Instance().DaoInOutCash.DeleteInOutCashData(
                this.InOutCashModelData.Inoutcashseq,
                PosMain.Instance()._currentUserInfo.Userno,
                PosMain.Instance()._currentUserInfo.Name);

            // 서버 자동 전송 호출
            CallInoutcashUploadServerapi(InOutCashModelData.Inoutcashseq);

            // Clearing the selection forces a new pick before another delete. Only
            // DeleteButton_Click reloads the list afterwards, so any other caller must call
            // GetInoutCashData itself.
            InOutCashModelData = null;

        }

        public void GetInoutCashData()
        {
            InOutCashModelData = null;

            // The filter is the picker's current text, handed unchanged to the DAO query.
            string stdDateStr = ldpw_saledate.InputText;

            List<Database.Model.InoutCash> inoutCashRows
                = SQLite.Instance().DaoInOutCash.GetInOutCashRowsUsingSaleDate(stdDateStr);

            
            // A new collection replaces the old one, and the setter raises PropertyChanged so the
            // bound list rebinds; a null query result leaves the list empty.
            InOutCashList = new ObservableCollection<InOutCashModel>();

            // Seq is a 1-based display counter in query order, not a database key; Inoutcashseq
            // carries the key.
            int ind = 0;
            if (inoutCashRows != null)
            {
                foreach (Database.Model.InoutCash cash in inoutCashRows)
                {
                    // Each row fills one amount column and shows formatted 0 in the other; for a
                    // cash-out row of 5000, InCash shows formatted 0 and OutCash shows formatted
                    // 5000.
                    int inCash = 0;
                    int outCash = 0;
                    if (cash.Inouttype == 0)
                    {
                        inCash = cash.Inoutprice;
                    }
                    else
                    {
                        outCash = cash.Inoutprice;
                    }

                    InOutCashModel inOutModel = new InOutCashModel
                    {
                        Seq = ++ind,
                        SaleSeq = cash.Saleseq,
                        SaleCode = cash.Salecode,
                        Inoutcashseq = cash.Inoutcashseq,
                        InCash = CommonUtil.PricetoCostText(inCash),
                        OutCash = CommonUtil.PricetoCostText(outCash),
                        UserCode = cash.Add_Userno,
                        UserName = cash.Add_Username,
                        InOutInfo = cash.Inoutinfo,
                        Date = cash.Add_date
                    };

                    InOutCashList.Add(inOutModel);

                    
                }
            }
        }

        private void InOutCashList_Selected(object sender, RoutedEventArgs e)
        {
            // Expects the routed source to be a ListBoxItem; if its content is not an
            // InOutCashModel, the previous selection stays in place.
            InOutCashModel _seletedCloseSale = ((e.Source as ListBoxItem).Content as InOutCashModel);
            if (_seletedCloseSale != null)
            {
                this.InOutCashModelData = _seletedCloseSale;
            }
        }

        private void InOutCashList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        private void InOutCashList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer view = ViewHelper.GetDescendantByType(lbInOutCashList, typeof(ScrollViewer)) as ScrollViewer;
            if (view != null)
            {
                // Moves the list one offset unit per click. InOutCashList_ScrollChanged then
                // updates the up/down flags.
                view.ScrollToVerticalOffset(view.VerticalOffset - 1);
            }
        }

        private void InOutCashList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer view = ViewHelper.GetDescendantByType(lbInOutCashList, typeof(ScrollViewer)) as ScrollViewer;
            if (view != null)
            {
                view.ScrollToVerticalOffset(view.VerticalOffset + 1);
            }
        }

        private void InOutCashList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = (e.OriginalSource as ScrollViewer);
            // When everything fits, ScrollableHeight is zero and both flags go false. Otherwise Up
            // means the offset is above 0, and Down means the viewport's end is short of the
            // extent. With viewport 5, offset 5 and extent 10, the sum is 10, which is not below
            // 10, so Down is false.
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    InOutCashScrollUp = true;
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                        InOutCashScrollDown = true;
                    else
                        InOutCashScrollDown = false;
                }
                else
                {
                    InOutCashScrollUp = false;
                    InOutCashScrollDown = true;
                }
            }
            else
            {
                InOutCashScrollUp = false;
                InOutCashScrollDown = false;
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            CallDeleteInOutCashData();
            GetInoutCashData();
        }

        void keyboard()
        {
            // Toggles the keypad rather than setting it; opening it also focuses the info box so
            // the keypad's keys type there.
            this.KeypadOpen = !this._keypadOpen;
            if (this.KeypadOpen)
            {
                uckeyboard.Visibility = Visibility.Visible;
                this.tb_InOutCashInfo.Focus();
            }
            else
            {
                uckeyboard.Visibility = Visibility.Collapsed;
            }
        }

        private void sp_InOutType_GotFocus(object sender, RoutedEventArgs e)
        {
            uc_ubInOutType.HasFocus = true;
        }

        private void sp_InOutType_LostFocus(object sender, RoutedEventArgs e)
        {
            uc_ubInOutType.HasFocus = false;
        }

        private void tb_InOutCash_GotFocus(object sender, RoutedEventArgs e)
        {
            // Puts the caret after the last character so that typed digits are appended.
            this.tb_InOutCash.Select(this.tb_InOutCash.Text.Length, 0);
            uc_ubInOutCash.HasFocus = true;
        }

        private void tb_InOutCash_LostFocus(object sender, RoutedEventArgs e)
        {
            uc_ubInOutCash.HasFocus = false;
        }

        private void tb_InOutCashInfo_GotFocus(object sender, RoutedEventArgs e)
        {
            uc_ubInOutInfo.HasFocus = true;
        }

        private void tb_InOutCashInfo_LostFocus(object sender, RoutedEventArgs e)
        {
            uc_ubInOutInfo.HasFocus = false;
            // Because keyboard() toggles, leaving the info box flips the keypad state: an open
            // keypad is hidden and a closed one is shown.
            this.keyboard();
        }

        private void tb_InOutCash_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key for which KeyboardUtil.IsNumericInput returns true is swallowed here.
            if (KeyboardUtil.IsNumericInput(e))
                e.Handled = true;

            // Past 9 characters, counting any separators in the formatted text, only Delete and
            // Backspace get through, which caps the amount's length.
            if (tb_InOutCash.Text.Length > 9)
            {
                if (e.Key == Key.Delete || e.Key == Key.Back)
                {

                }
                else
                    e.Handled = true;
            }
        }

        private void tb_InOutCash_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Re-parses and re-formats after every key so the box always holds formatted text. An
            // empty box becomes 0, and the caret is moved back to the end because replacing Text
            // resets it.
            int tmpcashin = CommonUtil.CostTexttoPrice(this.tb_InOutCash.Text);
            if (this.tb_InOutCash.Text == "" || this.tb_InOutCash.Text == null)
            {
                this.tb_InOutCash.Text = "0";
            }
            else
            {
                this.tb_InOutCash.Text = CommonUtil.PricetoCostText(tmpcashin);
            }
            this.tb_InOutCash.Select(this.tb_InOutCash.Text.Length, 0);
        }

        private void bt_CashInfoAdd_Click(object sender, RoutedEventArgs e)
        {
            CallInsertInOutCashData();
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            GetInoutCashData();
        }

        public void CallInoutcashUploadServerapi(int inoutcashseq)
        {
            // Reads the row back from SQLite by seq, so after a delete it sends whatever state the
            // DAO has left for that row.
            ServerAPIHandler.UploadPOSInoutcashPart(
                SQLite.Instance().DaoInOutCash.GetInOutCashRowInoutSeq(inoutcashseq)
                );
        }
                
        public void ClearInputData()
        {
            // The amount resets to 0, which is the same text PreviewKeyUp writes for an empty box.
            this.tb_InOutCash.Text = "0";
            this.tb_InOutCashInfo.Text = "";
        }
    }
}
