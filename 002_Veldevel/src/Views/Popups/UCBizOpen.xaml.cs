/*
 * Starts a business day from a popup on the main screen. Each time the popup is shown, the fields
 * reset to today's date and zero cash. The open button first checks the current sale that
 * `PosMain.Instance()` holds and stops if one is already running. Otherwise it inserts a new sale
 * row and reloads that sale into the shared `PosMain` state, along with its receipt counters. It
 * then uploads the sale and refreshes the main screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel.Pages;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Pages;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 개점 화면(메인 화면 안 팝업): 오늘 영업일자와 준비금으로 영업(tbl_possale)을 시작하고 서버에 올린다. 개점 취소(MainPageViewModel.OpenCancelFunction)의 짝.
    /// </summary>
    public partial class UCBizOpen : UserControl
    {
        public UCBizOpen()
        {
            InitializeComponent();
            // This runs on both show and hide, but only a show resets the fields, so each opening
            // starts clean.
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    tbSaleDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    tbInitialCash.Text = "0";
                }
            };
        }

        private void tbInitialCash_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled drops the input, so a chunk containing any non-digit, such as '-' or
            // '.', is rejected whole.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel vm = DataContext as MainPageViewModel;
            PosMain main = PosMain.Instance();

            // A sale counts as open only when it has both a non-empty code and a non-zero
            // sequence; the flag is refreshed so the screen matches that sale.
            if (main._currentPosSale.SaleCode != "" && main._currentPosSale.SaleSeq != 0)
            {
                new CommonPopup("확인", "이미 개점 중입니다.") { Owner = Window.GetWindow(this) }.ShowDialog();
                vm?.SettingStoreWorkingFlag();
                return;
            }

            // Commas are stripped, so "12,000" parses as 12000; text that isn't a number, or is
            // too large for int, fails TryParse.
            if (!int.TryParse(tbInitialCash.Text.Replace(",", "").Trim(), out int initialCash) || initialCash < 0)
            {
                main.showErrorPopup("준비금을 확인해 주세요.", "");
                return;
            }

            User user = main._currentUserInfo;
            // The shown date is not read; the stored date is taken again from the clock in
            // eight-digit form.
            PosSaleModel posSale = new PosSaleModel
            {
                SaleDate = DateTime.Now.ToString("yyyyMMdd"),
                InitialCash = initialCash,
                StartUserid = user?.Userno,
                StartUsername = user?.Name,
                Postype = main.system.Shoptype
            };
            SQLite.Instance().DaoPosSale.InsertPOSSaleInfo(posSale);

            // The sale is read back instead of keeping posSale, which sets no SaleCode or SaleSeq;
            // the check above depends on those two fields.
            main._currentPosSale = SQLite.Instance().DaoPosSale.GetStartedPosSaleInfo()?.FirstOrDefault() ?? new PosSale();
            main.Saledate = main._currentPosSale.SaleDate;
            // The receipt counters are recomputed for the new sale date.
            main.Receiptno = SQLite.Instance().DaoOrder.ReceiptnoOrderData(main.Saledate);
            main.ExternReceiptno = SQLite.Instance().DaoExternOrder.GetLastOrderReceiptNo(main.Saledate);

            ServerAPIHandler.UploadPOSSalePart(main._currentPosSale);
            ServerAPIHandler.ChangeSalesStatus(1);

            // 팝업을 닫고 메인 화면의 영업 표시를 바꾼다
            vm?.SettingStoreWorkingFlag();
            (vm?.page as MainPage ?? App.MainViewModel.mainPage)?.ChangeStoreOpenData();
        }
    }
}
