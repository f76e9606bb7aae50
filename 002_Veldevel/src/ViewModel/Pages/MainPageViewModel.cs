/*
 * Drives the main page. It reports whether a sale day is open, toggles an embedded business-open
 * control, and exposes commands that navigate to other pages or run store actions. Most handlers
 * read and write shared state on PosMain.Instance(), such as the current sale, user, shop type and
 * smart order count. Navigation sets App.MainViewModel.CurrentPage and then calls the host page's
 * NavigationService. Closing the day and cancelling an opening first check for unpaid, unreceived
 * and other blocking orders, and these checks differ by shop type. A passing open cancel updates
 * SQLite, resets the in-memory sale and notifies the server, then recomputes StoreWorkingFlag;
 * exit and log-out are refused while a day is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;


using Veldevel.Views.Pages;
using Veldevel.Views.Popups;
using Veldevel.Common;
using Veldevel.EVTELIN.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;

using System.Windows.Controls;

using EVTELIN.Common.Utility;
using EVTELIN.Common.DllApi;
using static Veldevel.Common.MakeLog;

namespace Veldevel.ViewModel.Pages
{
    public class MainPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both constructors build one UCBizOpen control whose DataContext is this view model, so
        /// its bindings reach these commands, and then derive the working flag.
        /// </summary>
        public MainPageViewModel() : base(null, null)
        {
            UCBizOpenControl = new UCBizOpen();
            UCBizOpenControl.DataContext = this;
            SettingStoreWorkingFlag();
        }

        public MainPageViewModel(Window parent, Page host) : base(parent, host)
        {            
            UCBizOpenControl = new UCBizOpen();
            UCBizOpenControl.DataContext = this;

            SettingStoreWorkingFlag();
        }

        /// <summary>
        /// A sale counts as open only when SaleCode is non-empty and SaleSeq is non-zero; for
        /// example, a set SaleCode with SaleSeq 0 gives false. Each call also hides the
        /// business-open control.
        /// </summary>
        public void SettingStoreWorkingFlag()
        {
            //개점 했을 때 건수가 있는지 확인
            if(PosMain.Instance()._currentPosSale.SaleCode != "" &&
                    PosMain.Instance()._currentPosSale.SaleSeq != 0)
            {
                StoreWorkingFlag = true;
            }
            else
            {
                StoreWorkingFlag = false;
            }
            UCBizOpenVisibility = false;
        }

        #region Fields
        /// <summary>
        /// Each command field is filled on the first read of its property and reused afterwards.
        /// </summary>
        ICommand _closeCmd = null;
        ICommand _bizOpenCmd = null;
        ICommand _bizCloseCmd = null;
        ICommand _salesMgrCmd = null;

        ICommand _bizMgrCmd = null;
        ICommand _salesPresentCmd = null;
        ICommand _calcMgrCmd = null;
        ICommand _settingsCmd = null;
        ICommand _exitCmd = null;
        ICommand _hideCmd = null;
        ICommand _reomoteCmd = null;
        ICommand _logoutCmd = null;
        ICommand _opencancelCmd = null;
        ICommand _closecancelCmd = null;
        ICommand _moreServiceCmd = null;
        ICommand _noticeCmd = null;
        ICommand _smartOrderCmd = null;
        ICommand _externalOrderCmd = null;

        bool _ucBizOpenVis;
        ContentControl _ucBizOpenCtrl;
        bool _storeWorkingFlag;

        /// <summary>
        /// Assigned only through the ShopType setter; no code in this class sets it.
        /// </summary>
        int _shopType;
        
        /// <summary>
        /// The notice and sales pages are kept after their first creation, so later navigation
        /// reuses the same instances and their state.
        /// </summary>
        NoticePage noticePageInstance = null;

        SalesPage salesPageInstance = null;

        #endregion

        #region Commands
        public ICommand CommandClose
        {
            get
            {
                return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand));
            }
        }
        public ICommand CommandBizOpen
        {
            get
            {
                return _bizOpenCmd ?? (_bizOpenCmd = new RelayCommand2(BizOpenCommand));
            }
        }
        public ICommand CommandBizClose
        {
            get
            {
                return _bizCloseCmd ?? (_bizCloseCmd = new RelayCommand2(BizCloseCommand));
            }
        }
        public ICommand CommandSalesMgr
        {
            get
            {
                return _salesMgrCmd ?? (_salesMgrCmd = new RelayCommand2(SalesMgrCommand));
            }
        }
        public ICommand CommandBizMgr
        {
            get
            {
                return _bizMgrCmd ?? (_bizMgrCmd = new RelayCommand2(BizMgrCommand));
            }
        }
        public ICommand CommandSalesPresent
        {
            get
            {
                return _salesPresentCmd ?? (_salesPresentCmd = new RelayCommand2(SalesPresentCommand));
            }
        }
        public ICommand CommandCalcMgr
        {
            get
            {
                return _calcMgrCmd ?? (_calcMgrCmd = new RelayCommand2(CalcMgrCommand));
            }
        }

        public ICommand CommandSettings
        {
            get
            {
                return _settingsCmd ?? (_settingsCmd = new RelayCommand2(SettingsCommand));
            }
        }

        public ICommand CommandExit
        {
            get
            {
                return _exitCmd ?? (_exitCmd = new RelayCommand2(ExitCommand));
            }
        }

        public ICommand CommandHide
        {
            get
            {
                return _hideCmd ?? (_hideCmd = new RelayCommand2(HideCommand));
            }
        }

        public ICommand CommandRemote
        {
            get { return _reomoteCmd ?? (_reomoteCmd = new RelayCommand2(RemoteCommand)); }
        }

        public ICommand CommandLogOut
        {
            get { return _logoutCmd ?? (_logoutCmd = new RelayCommand2(LogOutCommand)); }
        }

        public ICommand CommandOpenCancel
        {
            get
            {
                return _opencancelCmd ?? (_opencancelCmd = new RelayCommand2(OpenCancelCommand));
            }
        }

        public ICommand CommandCloseCancel
        {
            get
            {
                return _closecancelCmd ?? (_closecancelCmd = new RelayCommand2(CloseCancelCommand));
            }
        }

        public ICommand CommandMoreService
        {
            get
            {
                return _moreServiceCmd ?? (_moreServiceCmd = new RelayCommand2(MoreServiceCommand));
            }
        }

        public ICommand CommandNotice
        {
            get
            {
                return _noticeCmd ?? (_noticeCmd = new RelayCommand2(NoticeCommand));
            }
        }

        public ICommand CommandSmartOrder
        {
            get
            {
                return _smartOrderCmd ?? (_smartOrderCmd = new RelayCommand2(SmartOrderCommand));
            }
        }

        public ICommand CommandExternalOrder
        {
            get
            {
                return _externalOrderCmd ?? (_externalOrderCmd = new RelayCommand2(ExternalOrderCommand));
            }
        }

        #endregion //Commnands


        #region Property Methods
        public bool UCBizOpenVisibility
        {
            get
            {
                return _ucBizOpenVis;
            }
            set
            {
                _ucBizOpenVis = value;
                OnPropertyChanged("UCBizOpenVisibility");
            }
        }
        public ContentControl UCBizOpenControl
        {
            get
            {
                return _ucBizOpenCtrl;
            }
            set
            {
                _ucBizOpenCtrl = value;
                OnPropertyChanged("UCBizOpenControl");
            }
        }

        public bool StoreWorkingFlag
        {
            get
            {
                return _storeWorkingFlag;
            }
            set
            {
                _storeWorkingFlag = value;
                OnPropertyChanged("StoreWorkingFlag");
            }
        }

        public int ShopType
        {
            get
            {
                return _shopType;
            }
            set
            {
                // Notification fires only on an actual change, unlike the other setters in this
                // class.
                if(_shopType != value)
                {
                    _shopType = value;
                    OnPropertyChanged("ShopType");
                }
                
            }
        }

        public object Owner
        {
            get;set;
        }

        public string ProgramVersion
        {
            get
            {
                return $"버전: v{Assembly.GetExecutingAssembly().GetName().Version}";
            }
        }

        #endregion //Property methods

        #region Methods
        /// <summary>
        /// Close and BizOpen only flip the visibility flag of the embedded control.
        /// </summary>
        void CloseCommand()
        {
            UCBizOpenVisibility = false;
        }

        void BizOpenCommand()
        {
            UCBizOpenVisibility = true;
        }

        void BizCloseCommand()
        {
            
            bool flagBlocked = false;
            // Shop type 0 checks the in-memory order list on App.OrderPage; every other type
            // checks deferred rows in the OrderWait table. A non-empty result blocks closing.
            if (PosMain.Instance().system.Shoptype == 0)
            {                
                if (App.OrderPage.SalesList.Count > 0)
                {
                    flagBlocked = true;
                }
            }
            else
            {
                List<OrderWait> li = SQLite.Instance().DaoOrderWait.GetWaitSalesListByOrderDefer();
                if (li != null && li.Count > 0)
                {
                    flagBlocked = true;
                }
            }

            if (flagBlocked)
            {
                CommonPopup popup = new CommonPopup("경고", $"미 결제된 주문이 있습니다.\n마감이 불가능합니다.")
                {
                    Owner = this.window
                };
                popup.ShowDialog();
                return;
            }
            
            // A second guard for shop type 1 only: a smart order count above zero also blocks
            // closing, with a different message and the PosMain window as owner.
            if(PosMain.Instance().system.Shoptype == 1 && PosMain.Instance()._smartOrderCount > 0)
            {
                flagBlocked = true;
            }
            if (flagBlocked)
            {
                // Window.GetWindow resolves the window that hosts PosMain, and that window owns
                // the popup.
                Window owner = Window.GetWindow(PosMain.Instance());
                CommonPopup popup = new CommonPopup("경고", $"미 접수된 주문이 있습니다.\n마감이 불가능합니다.")
                {
                    Owner = owner
                };
                popup.ShowDialog();
                return;
            }

            // SetChange picks the mode of the shared SalesManagement page before navigating to it;
            // the same page is reused with 0 from BizMgr and 3 from close cancel.
            App.SalesManagement.SetChange(2);
            App.MainViewModel.CurrentPage = App.SalesManagement;
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }


        public void MoreServiceCommand()
        {
            // A new MoreService page is created on each call, unlike the cached notice and sales
            // pages.
            App.MainViewModel.CurrentPage = new MoreService();
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        public void NoticeCommand()
        {
            if (noticePageInstance == null)
            {
                noticePageInstance = new NoticePage();
            }
            App.MainViewModel.CurrentPage = noticePageInstance;
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        public void SalesMgrCommand()
        {
            if (salesPageInstance == null)
            {
                salesPageInstance = new SalesPage(window);
            }
            else
            {
                // On reuse, only SetShoptype is called on the existing page; the first creation
                // passes this view model's window.
                salesPageInstance.SetShoptype();
            }
            App.MainViewModel.CurrentPage = salesPageInstance;
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        void BizMgrCommand()
        {
            App.SalesManagement.SetChange(0);
            App.MainViewModel.CurrentPage = App.SalesManagement;
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        void SalesPresentCommand()
        {
            // Navigates to the shared SalesCondition page held on App.
            App.MainViewModel.CurrentPage = App.SalesCondition;
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        void CalcMgrCommand()
        {
            // Each call navigates to a new SystemConfig page.
            App.MainViewModel.CurrentPage = new Veldevel.Views.Pages.SystemConfig();
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        void SettingsCommand()
        {

        }

        public void SmartOrderCommand()
        {
            PosMain main = (PosMain)System.Windows.Application.Current.MainWindow;
            // Opens the menu order view on the main window; the cast throws if MainWindow is not a
            // PosMain.
            main.ShowMenuOrderView();
        }

        public void ExternalOrderCommand()
        {
            App.MainViewModel.CurrentPage = new ExternOrderListPage();
            page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
        }

        public void GoBackCommand()
        {
            // No command property wraps this method, so callers invoke it directly.
            page.NavigationService.GoBack();
        }

        void OpenCancelCommand()
        {            
            // Shop types 1 and 2 check deferred OrderWait rows; any other type checks the
            // in-memory App.OrderPage list. The checks that follow run in order, and the first one
            // that fails shows its popup and returns.
            bool flagBlocked = false;            
            if(PosMain.Instance().system.Shoptype == 1)
            {
                List<OrderWait> li = SQLite.Instance().DaoOrderWait.GetWaitSalesListByOrderDefer();
                if(li != null && li.Count > 0)
                {
                    flagBlocked = true;
                }
            }
            else if(PosMain.Instance().system.Shoptype == 2)
            {
                List<OrderWait> li = SQLite.Instance().DaoOrderWait.GetWaitSalesListByOrderDefer();
                if (li != null && li.Count > 0)
                {
                    flagBlocked = true;
                }
            }
            else
            {
                if (App.OrderPage.SalesList.Count > 0)
                {
                    flagBlocked = true;
                }
            }
            
            if (flagBlocked)
            {
                CommonPopup popup = new CommonPopup("경고", $"미 결제된 주문이 있습니다.\n개점 취소가 불가능합니다.")
                {
                    Owner = this.window
                };
                popup.ShowDialog();
                return;
            }

            // As with closing, pending smart orders block cancellation only for shop type 1.
            if (PosMain.Instance().system.Shoptype == 1 && PosMain.Instance()._smartOrderCount > 0)
            {
                flagBlocked = true;
            }
            if (flagBlocked)
            {
                Window owner = Window.GetWindow(PosMain.Instance());
                CommonPopup popup = new CommonPopup("경고", $"미 접수된 주문이 있습니다.\n개점 취소가 불가능합니다.")
                {
                    Owner = owner
                };
                popup.ShowDialog();
                return;
            }
            //외부 주문 이력이 있으면, 개점 취소 금지
            if (PosMain.Instance().system.Shoptype == 1)
            {
                // For shop type 1, any external order already recorded under the current SaleSeq
                // blocks cancellation.
                List<ExternOrder> exOrderList = SQLite.Instance().DaoExternOrder.GetAllExOrderInfoBySaleSeq(PosMain.Instance()._currentPosSale.SaleSeq, -1, -2);
                if (exOrderList != null && exOrderList.Count > 0)
                {
                    CommonPopup popup = new CommonPopup("경고", $"외부 주문 이력이 있습니다.\n개점 취소가 불가능합니다.")
                    {
                        Owner = this.window
                    };
                    popup.ShowDialog();
                    return;
                }
            }
            // For every shop type, any order stored under the current SaleSeq and SaleCode means
            // sales happened after opening and blocks cancellation.
            List<Order> existingTodayOrders = SQLite.Instance().DaoOrder.GetOrderDataListUsingSaleSeq(PosMain.Instance()._currentPosSale.SaleSeq, PosMain.Instance()._currentPosSale.SaleCode);
            if (existingTodayOrders != null && existingTodayOrders.Count > 0)
            {
                CommonPopup popup = new CommonPopup("경고", $"개점 후 매출 이력이 있습니다.\n 개점 취소가 불가능합니다.")
                {
                    Owner = this.window
                };
                popup.ShowDialog();
                return;
            }

            // After the cancel completes, a MainPage host refreshes its store-open display; other
            // hosts are left unchanged.
            OpenCancelFunction();
            if(page != null && page is MainPage)
            {
                ((MainPage)page).ChangeStoreOpenData();
            }
        }

        void CloseCancelCommand()
        {
            // Only the first entry of the last-finished list matters; a null or empty list falls
            // through to the no-data popup.
            List<PosSale> list = SQLite.Instance().DaoPosSale.LastFinishedPosSaleInfo();

            PosSale item = list?.FirstOrDefault() ?? null;
            if(item != null)
            {
                App.SalesManagement.SetChange(3);
                App.MainViewModel.CurrentPage = App.SalesManagement;
                page.NavigationService.Navigate(App.MainViewModel.CurrentPage);
                return;
            }

            CommonPopup popup = new CommonPopup("마감취소", "마감 취소할 데이터가 없습니다.")
            {
                Owner = this.window
            };
            popup.ShowDialog();
        }

        public void OpenCancelFunction()
        {
            // Must run before the in-memory sale is replaced below, because the sale number, code
            // and current user passed here are read from that state.
            SQLite.Instance().DaoPosSale.UpdateCancelOpenPOSSaleInfo(PosMain.Instance()._currentPosSale.SaleSeq,
                                                                 PosMain.Instance()._currentPosSale.SaleCode,
                                                                 PosMain.Instance()._currentUserInfo.Userno,
                                                                 PosMain.Instance()._currentUserInfo.Name);

            // The in-memory sale is replaced by a new PosSale and Saledate is emptied, which is
            // the state that Exit and LogOut treat as closed.
            PosMain.Instance()._currentPosSale = new PosSale();
            PosMain.Instance().Saledate = "";

            // Uploads the latest PosSale row after the local update, then sets the server sales
            // status to 0.
            ServerAPIHandler.UploadPOSSalePart(SQLite.Instance().DaoPosSale.LastPosSaleInfo());  
            ServerAPIHandler.ChangeSalesStatus(0);


            CommonPopup popup = new CommonPopup("확인", "개점이 취소되었습니다.")
            {
                Owner = this.window
            };
            popup.ShowDialog();

            // Recomputes StoreWorkingFlag from the reset sale and hides the business-open control.
            SettingStoreWorkingFlag();

            PosMain.Instance().StopSoundLoop();
        }

        void ExitCommand()
        {
            // Exit proceeds when either Saledate is empty or SaleSeq is zero; otherwise a popup
            // asks the user to close the day first.
            if (PosMain.Instance().Saledate == "" || PosMain.Instance()._currentPosSale.SaleSeq == 0)
            {
                PosMain main = (PosMain)System.Windows.Application.Current.MainWindow;
                main.KillProgram();
            }
            else
            {
                CommonPopup popup = new CommonPopup("확인", "현재 개점 중입니다.\n 마감 후 종료해주세요.")
                {
                    Owner = this.window
                };
                popup.ShowDialog();
            }            
        }

        void HideCommand()
        {
            if(Application.Current.MainWindow != null)
            {
                // Hides rather than closes, so the process and its state keep running.
                Application.Current.MainWindow.Visibility = Visibility.Hidden; // 팝업도 같이 사라짐.
            }
        }

        void RemoteCommand()
        {
            // The launcher is expected in the RemoteCall folder under the application base
            // directory.
            string rsLauncherFileName = "rslauncher.exe";
            string path = AppDomain.CurrentDomain.BaseDirectory;

            Process proc = new Process();
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WorkingDirectory = path;
            proc.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + @"\RemoteCall\" + rsLauncherFileName;
            proc.StartInfo.Verb = "runas";
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;

            // The process is started and not waited on; no handle to it is kept.
            proc.Start();
        }

        void LogOutCommand()
        {
            // Uses the same open-day test as Exit.
            if (PosMain.Instance().Saledate == "" || PosMain.Instance()._currentPosSale.SaleSeq == 0)
            {
                // Clears the current user and stops the alive timer, the DLL timer and DLL
                // listening before showing a new LoginPage. Only CurrentPage is set here, with no
                // NavigationService call.
                PosMain.Instance()._currentUserInfo = null;
                ((PosMain)System.Windows.Application.Current.MainWindow).stopAlive();
                ((PosMain)System.Windows.Application.Current.MainWindow).DllExtTimerStop();            
                global::EVTELIN.Common.DllApi.DllHandler.Instance.StopListeningDll();
                ((PosMain)System.Windows.Application.Current.MainWindow).DllExtTimerStop();
                App.MainViewModel.CurrentPage = new LoginPage();
            }
            else
            {
                // While a day is open, nothing is cleared or stopped and the user is told to close
                // the day first.
                CommonPopup popup = new CommonPopup("확인", "현재 개점 중입니다.\n 마감 후 로그아웃 해주세요.")
                {
                    Owner = this.window
                };
                popup.ShowDialog();
            }
        }

        #endregion
    }
}
