/*
 * Manages the printer list page: the list is read from SQLite, shown through Printers and mirrored
 * into PosMain's PrinterList. Registering and editing both open UCConfig_PrinterRegisterPopup
 * inside a ControlPopup. On save, the chosen printer is uploaded to the server, the popup is
 * closed and the list is reloaded; on cancel, the popup only closes. Toggling a printer's use flag
 * writes it to SQLite and uploads that printer, and each upload also refreshes PosMain's
 * PrinterList from the database.
 */
using Veldevel.Database;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVTELIN.Common.Utility;
using EVTELIN.Items;
using System;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPrinterSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPrinterSetting : UserControl, INotifyPropertyChanged
    {
        private bool _HasNoPrint = false;

        private ObservableCollection<PrinterItem> _Printers = null;
        public bool HasNoPrint { get => _HasNoPrint; set
            {
                _HasNoPrint = value;
                OnPropertyChanged("HasNoPrint");
            }
        }
        /// <summary>
        /// Assigning null sets HasNoPrint to true, and any collection, even an empty one, sets it
        /// to false, so HasNoPrint reflects only whether a list was assigned.
        /// </summary>
        public ObservableCollection<PrinterItem> Printers
        {
            get => _Printers; set
            {
                _Printers = value;

                if (_Printers == null)
                {
                    HasNoPrint = true;
                }
                else
                {
                    HasNoPrint = false;
                }

                OnPropertyChanged("Printers");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region 기본 루틴

        public UCPrinterSetting()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is loaded here only when App.isLoaded is true; otherwise Printers keeps its
            // previous value, which starts as null.
            if (App.isLoaded)
            {
                CallGetPrinterListData();
            }

            scrollBase.SourceUpdated += ScrollBase_SourceUpdated;
        }

        private void ScrollBase_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
        }

        private void Printers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
        #endregion

        #region [프린터 목록]

        #region [프린터 등록]
        private void btnRegistPrinter_Click(object sender, RoutedEventArgs e)
        {
            // The popup is handed the current Printers list and given this page's DataContext,
            // while the host ControlPopup binds to the page itself.
            var ucPopup = new UCConfig_PrinterRegisterPopup(Printers);
            ucPopup.DataContext = DataContext;

            var cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(ucPopup);
            cup.DataContext = this;

            ucPopup.SaveClicked += (s, args) =>
            {
                // Order matters: the saved printer is uploaded first, then the dialog is closed
                // and the list reloaded, so the page shows the database state after the save.
                CallUploadPrinterServerAPI(ucPopup.PrinterSeq);
                Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));

                CallGetPrinterListData();
            };

            ucPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));
            };

            // ShowDialog blocks until the save or cancel handler closes the popup.
            cup.ShowDialog();
        }

        public void CallGetPrinterListData()
        {
            // The DAO receives this page as its argument, and the same list instance is then
            // shared with PosMain, so both see one collection.
            Printers = SQLite.Instance().DaoPrinter.GetPrinterListData(this);
            PosMain.Instance().PrinterList = Printers;
        }

        #endregion

        #region [프린터 수정]
        public void EditPrinterPopup(int printseq, PrinterItem printerItem)
        {
            // Same flow as registration, but the popup is opened with the sequence and item of the
            // printer being edited.
            var ucPopup = new UCConfig_PrinterRegisterPopup(Printers, printseq, printerItem);
            ucPopup.DataContext = DataContext;

            var cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(ucPopup);
            cup.DataContext = this;

            ucPopup.SaveClicked += (s, args) =>
            {
                CallUploadPrinterServerAPI(ucPopup.PrinterSeq);
                Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));

                CallGetPrinterListData();
            };

            ucPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));
            };
            cup.ShowDialog();
        }
        #endregion

        #region[프린터 사용여부 수정]
        public void UpdateUseFlag(int printseq, bool useflag)
        {
            // The flag is stored as 1 for in use and 0 for not in use, and then only that printer
            // is uploaded.
            SQLite.Instance().DaoPrinter.UpdateUseFlagPrinterData(printseq, useflag ? 1 : 0);
            CallUploadPrinterServerAPI(printseq);
        }
        #endregion

        #region [서버통신]
        public void CallUploadPrinterServerAPI(int printseq)
        {
            // Only the rows returned for printseq are uploaded. Afterwards PosMain gets a freshly
            // read list, requested with null in place of the page argument, which is a separate
            // instance from this page's Printers.
            ServerAPIHandler.UploadPOSPrinterPart(SQLite.Instance().DaoPrinter.GetUploadPrinterListData(printseq));
            PosMain.Instance().PrinterList = SQLite.Instance().DaoPrinter.GetPrinterListData(null);
        }
        #endregion

        #endregion
    }
}
