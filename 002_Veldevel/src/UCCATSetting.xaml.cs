/*
 * Shows the terminal entries (CatItem) stored in the local SQLite database and lets the user
 * register, edit and enable or disable them. Register and edit both host UCConfig_CATRegisterPopup
 * inside a modal ControlPopup. On save, each upload is sent before the list is reloaded. The
 * reload puts the same collection into this control's CATItems and into PosMain's shared CATList.
 * CheckVCAT then offers to install VCAT. UpdateUseFlag writes the flag, uploads the entry and
 * refreshes only the shared list, so afterwards PosMain and this control can hold separate
 * collection instances.
 */
using Veldevel.Database;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCCATSetting.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class UCCATSetting : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing flag for bindings that show the empty state. It is normally set through the
        /// CATItems setter rather than on its own.
        /// </summary>
        private bool _HasNoCAT;

        public bool HasNoCAT
        {
            get { return _HasNoCAT; }
            set
            {
                _HasNoCAT = value;
                OnPropertyChanged(nameof(HasNoCAT));

            }
        }

        /// <summary>
        /// Replaced as a whole by CallGetCATListData rather than edited in place.
        /// </summary>
        private ObservableCollection<CatItem>? _CATItems;

        public ObservableCollection<CatItem>? CATItems
        {
            get { return _CATItems; }
            set
            {
                _CATItems = value;
                // A null list and an empty list both count as having no entries. The check runs
                // only when a collection is assigned, so later Add or Remove calls on the same
                // instance do not change HasNoCAT.
                if (_CATItems == null || _CATItems.Count == 0)
                {
                    HasNoCAT = true;
                }
                else
                {
                    HasNoCAT = false;
                }
                OnPropertyChanged(nameof(CATItems));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCCATSetting()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is fetched only while App.isLoaded is true; otherwise CATItems keeps its
            // current value.
            if (App.isLoaded)
            {
                CallGetCATListData();
            }
            scrollBase.SourceUpdated += ScrollBase_SourceUpdated;
        }

        private void ScrollBase_SourceUpdated(object? sender, DataTransferEventArgs e)
        {
        }

        private void CATItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
        }
        private void btnRegistCAT_Click(object sender, RoutedEventArgs e)
        {
            // The popup receives the current CATItems collection and shares this control's
            // DataContext.
            UCConfig_CATRegisterPopup catregisterPopup = new UCConfig_CATRegisterPopup(CATItems)
            {
                DataContext = this.DataContext,

            };
            // ControlPopup is a generic host window: the register view goes into its rootGrid, and
            // the owner is set so the dialog stays tied to the window containing this control.
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(catregisterPopup);
            cup.Owner = Window.GetWindow(this);



            // Save order: upload the entry chosen in the popup (CATSeq), close any nested
            // commonPopup and then the host, reload the list, and finally run the VCAT check
            // against the refreshed shared list.
            catregisterPopup.SaveClicked += (s, args) =>
            {
                CallUploadCatServerAPI(catregisterPopup.CATSeq);


                this.Dispatcher.Invoke(() =>
                {
                    if (catregisterPopup.commonPopup != null)
                    {
                        catregisterPopup.commonPopup.Close();
                    }
                    cup.Close();
                });
                CallGetCATListData();
                //vcat 설치 체크
                CheckVCAT();
            };

            catregisterPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            // ShowDialog blocks until one of the handlers above closes the host, so both handlers
            // must be attached before this call.
            cup.ShowDialog();

        }

        /// <summary>
        /// The DAO receives this control as an argument. The returned collection is assigned to
        /// CATItems and then shared by reference as PosMain's CATList.
        /// </summary>
        public void CallGetCATListData()
        {
            CATItems = SQLite.Instance().DaoCat.GetCATListData(this);
            PosMain.Instance().CATList = CATItems;
        }

        /// <summary>
        /// Same flow as registration, except the popup is opened on an existing entry (catseq,
        /// catItem), and only the host is closed on save.
        /// </summary>
        public void EditCATPopup(int catseq, CatItem catItem)
        {
            UCConfig_CATRegisterPopup catregisterPopup = new UCConfig_CATRegisterPopup(CATItems, catseq, catItem)
            {
                DataContext = this.DataContext,

            };
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(catregisterPopup);
            cup.Owner = Window.GetWindow(this);


            catregisterPopup.SaveClicked += (s, args) =>
            {
                CallUploadCatServerAPI(catregisterPopup.CATSeq);

                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
                CallGetCATListData();
                //vcat 설치 체크
                CheckVCAT();
            };

            catregisterPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            cup.ShowDialog();

        }

        public void UpdateUseFlag(int catseq, bool useflag)
        {


            // The boolean is stored as 1 or 0.
            SQLite.Instance().DaoCat.UpdateUseFlagCATData(catseq, useflag == true ? 1 : 0);

            CallUploadCatServerAPI(catseq);

            // The shared list is rebuilt from a fresh DAO query with a null argument. CATItems is
            // not reassigned here.
            PosMain.Instance().CATList = SQLite.Instance().DaoCat.GetCATListData(null);
        }


        /// <summary>
        /// Scans the shared list for entries with VANType 1 and CATType 1. Each matching entry runs
        /// its own install check and prompt.
        /// </summary>
        public void CheckVCAT()
        {
            if (PosMain.Instance().CATList != null)
            {
                foreach (CatItem catItem in PosMain.Instance().CATList)
                {
                    if (catItem.VANType == 1 && catItem.CATType == 1)
                    {
                        if (!PosMain.Instance().smartRoVCATHandler.CheckVCATInstalled())
                        {
                            Window window = Window.GetWindow(this);
                            CommonPopup commonPopup = new CommonPopup("프린터 등록", "VCAT이 미설치 상태입니다.\n 설치하시겠습니까?", MessageBoxButton.YesNo);
                            commonPopup.Owner = window;
                            commonPopup.ShowDialog();
                            // Either OK or Yes starts the install, so the check works whichever
                            // result CommonPopup reports for its confirm button.
                            if (commonPopup.Result == MessageBoxResult.OK || commonPopup.Result == MessageBoxResult.Yes)
                            {
                                //vcat 설치
                                PosMain.Instance().smartRoVCATHandler.StartCATInstall();
                            }


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it can be called without an instance. The DAO builds the upload payload for
        /// that single sequence number, and ServerAPIHandler sends it.
        /// </summary>
        public static void CallUploadCatServerAPI(int catseq)
        {
            ServerAPIHandler.UploadPOSCATPart(SQLite.Instance().DaoCat.GetUploadCATListData(catseq));

        }


    }




}
