/*
 * Shows the sales-close detail lists, keeps the up and down scroll flags of the payment list in
 * step with its ScrollViewer, and carries out the close. Closing prints the close sheet, saves and
 * uploads the finished sale, clears the in-memory sale state and returns to the main view, in that
 * order. When the POS is loaded and the auto-close flag is set, loading this control runs the
 * close by itself and switches to the main page. Most handlers fetch the CloseSaleViewModel from
 * DataContext again rather than relying on the cached field.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCSaleCloseDetail.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSaleCloseDetail : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Bound flags that tell the view whether the payment list can move further down or up.
        /// Both start false in the constructor.
        /// </summary>
        private bool _paymentCanScrollDown;
        public bool PaymentCanScrollDown
        {
            get { return _paymentCanScrollDown; }
            set
            {
                _paymentCanScrollDown = value;
                OnPropertyChanged("PaymentCanScrollDown");
            }
        }
        private bool _paymentcanScrollUp;
        public bool PaymentCanScrollUp
        {
            get { return _paymentcanScrollUp; }
            set
            {
                _paymentcanScrollUp = value;
                OnPropertyChanged("PaymentCanScrollUp");
            }
        }
        /// <summary>
        /// The flags are derived from the scroll geometry. No scrollable height clears both flags.
        /// An offset of 0 allows only down. Otherwise up is allowed, and down is allowed while the
        /// viewport end is short of the extent. For example, a viewport of 5 at offset 3 in an
        /// extent of 10 ends at 8, which is less than 10, so down stays true.
        /// </summary>
        private void ClosePaymentSaleList_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    PaymentCanScrollUp = true;
                    if((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        PaymentCanScrollDown = true;
                    }
                    else
                    {
                        PaymentCanScrollDown = false;
                    }                    
                }
                else
                {
                    PaymentCanScrollUp = false;
                    PaymentCanScrollDown = true;
                }                
            }
            else
            {
                PaymentCanScrollDown = false;
                PaymentCanScrollUp = false;
            }       
        }

        private void ClosePaymentSaleList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is searched for inside the list's visual tree, so it is null until
            // the template has been applied. That case does nothing.
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbClosePaymentSaleList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Moves by one unit of vertical offset. The change raises ScrollChanged, which
                // refreshes the flags.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }
        private void ClosePaymentSaleList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbClosePaymentSaleList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        public UCSaleCloseDetail()
        {
            InitializeComponent();
            this.Loaded += UCSaleCloseDetail_Loaded;
            PaymentCanScrollDown = false;
            PaymentCanScrollUp = false;
        }

        private void UCSaleCloseDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler calls CloseSale_Click with null arguments, which those steps never read.
            // CloseSale_Click resets _autoSaleClose, so a later Loaded event does not close again.
            if(App.isLoaded && PosMain.Instance()._autoSaleClose == true)
            {
                CloseSale_Click(null, null);
                App.MainViewModel.CurrentPage = new MainPage(Application.Current.MainWindow);
            }
        }

        Veldevel.ViewModel.CloseSaleViewModel viewModel;
        private void ucReceivedMoney_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            global::EVTELIN.Common.Utility.KeyboardUtil.IsNumericInput(e);
        }

        public void MakeCloseSummaryList()
        {
            viewModel = this.DataContext as Veldevel.ViewModel.CloseSaleViewModel;
            // All four lists share the single CloseSaleViewModel taken from DataContext.
            lbCloseSaleSummaryList.DataContext = viewModel;
            lbClosePaymentSaleList.DataContext = viewModel;
            lbCloseDiscountSummaryList.DataContext = viewModel;
            lbCloseSaleListItemFooter.DataContext = viewModel;
        }

        private void BeforeButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as Veldevel.ViewModel.CloseSaleViewModel;
            viewModel.SendPreviousView();
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            PrintCloseSaleData();
        }

        private void CloseSale_Click(object sender, RoutedEventArgs e)
        {
            // Printing comes first, while the view model still holds the totals. UpdatePOSSaleData
            // reads _currentPosSale, so it must run before ClearPOSData replaces that object.
            viewModel = this.DataContext as Veldevel.ViewModel.CloseSaleViewModel;

            PrintCloseSaleData();

            UpdatePOSSaleData();

            ClearPOSData();

            App.OrderPage.ClearDataObjects();

            viewModel.GoMainPage();

            PosMain.Instance()._autoSaleClose = false;

            Window owner = Window.GetWindow(this);

            Popups.CommonPopup closepopup = new Popups.CommonPopup("확인", Globalization.Message.MESSAGE_CLOSINGCOMPLETE);
            closepopup.Owner = owner;

            closepopup.ShowDialog();
        }


        public void PrintCloseSaleData()
        {
            viewModel = this.DataContext as Veldevel.ViewModel.CloseSaleViewModel;
            PosMain.Instance().receiptPrintHandler.CallMakeCloseSheetPrint(viewModel);
        }

        /// <summary>
        /// POS클로즈되면 POS영업테이블을 업데이트한다
        /// </summary>
        public void UpdatePOSSaleData()
        {
            // Marks the current sale finished with its sequence, its code and the current user.
            // The row is then read back and uploaded.
            SQLite.Instance().DaoPosSale.UpdatePOSSaleInfo (PosMain.Instance()._currentPosSale.SaleSeq, 
                                                                            PosMain.Instance()._currentPosSale.SaleCode,
                                                                            PosMain.Instance()._currentUserInfo.Userno, 
                                                                            PosMain.Instance()._currentUserInfo.Name);
            ServerAPIHandler.ChangeSalesStatus(0);  //영업상태 끔으로 서버로 상태 전송 > 서버에서도 자동으로 닫히도록 한다
            // The saved row is uploaded only if it is found. Its deposit record then goes up as a
            // one-item list.
            var resultPosSaleData = SQLite.Instance().DaoPosSale.GetPosSaleInfo
                            (PosMain.Instance()._currentPosSale.SaleSeq)?.FirstOrDefault();
            if (resultPosSaleData != null)
            {
                ServerAPIHandler.UploadPOSSalePart(resultPosSaleData);

                var resultUpDeposit = SQLite.Instance().DaoDeposit.GetDepositData(resultPosSaleData.SaleSeq, resultPosSaleData.SaleCode);
                ServerAPIHandler.UploadPOSDepositPart(new List<Deposit>(new Deposit[] { resultUpDeposit }));
            }
        }

        /// <summary>
        /// POS클로즈되면 POS영업 / POS에 영업 관련 데이터를 초기화한다.
        /// </summary>
        public void ClearPOSData()
        {
            // A new PosSale and an empty Saledate leave no open sale for the summary screen.
            PosMain.Instance()._currentPosSale = new PosSale();
            PosMain.Instance().Saledate = "";

            // 골프샵이면 테이블 상태 초기화 해줌
            if (PosMain.Instance().system.Shoptype == 2)
            {
                long tableCount = SQLite.Instance().DaoGolfTable.GetMaxTableSeq();
                // Table numbers run from 1 to the highest stored table sequence, inclusive. Each
                // table gets its game list's paid status set and is shown as Lobby_Lock.
                for (int tableNumber = 1; tableNumber <= tableCount; tableNumber++)
                {
                    SQLite.Instance().DaoGolfGameList.SetGameListPaidStatusByTableSeq(tableNumber);

                    // 테이블 정보 업데이트 해주기
                    ViewModel.GolfTableInfo tableInfo = new ViewModel.GolfTableInfo();
                    tableInfo.storeRoomNo = tableNumber;
                    tableInfo.roomStatus = ViewModel.RoomStatus.Lobby_Lock;
                    App.GolfTablePage.UpdateRoomStatus(tableInfo);
                }
            }
        }

        public void CallUploadServerapi()
        {
        }
    }
}
