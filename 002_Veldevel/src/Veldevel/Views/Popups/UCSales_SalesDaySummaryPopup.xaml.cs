/*
 * Setting SaleDate loads that day's receipt summaries and external orders from SQLite. It folds
 * them into one DailySummary and publishes the summary and the receipt list through
 * PropertyChanged to the bindings on this control. A null result from either query counts as an
 * empty list, so a day with no sales yields a summary holding only the date and zero totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 월별 매출 달력에서 하루를 누르면 뜨는 일자 매출 요약: 그날의 영수증별 결제 내역(vw_receiptsummary)과
    /// 외부주문을 월별 매출 목록과 같은 방식으로 합산해 보여준다. 닫기는 CancelClicked.
    /// </summary>
    public partial class UCSales_SalesDaySummaryPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _saleDate;
        private DailySummary _daySummary = new DailySummary();
        private ObservableCollection<ReceiptSummary> _receiptList = new ObservableCollection<ReceiptSummary>();

        /// <summary>조회할 영업일 (yyyyMMdd)</summary>
        public string SaleDate
        {
            get { return _saleDate; }
            set
            {
                _saleDate = value;
                OnPropertyChanged(nameof(SaleDate));
                // Every assignment reloads, even for the same date. The new date is announced
                // before the load starts.
                LoadDaySummary();
            }
        }

        public DailySummary DaySummary
        {
            get { return _daySummary; }
            set { _daySummary = value; OnPropertyChanged(nameof(DaySummary)); }
        }

        public ObservableCollection<ReceiptSummary> ReceiptList
        {
            get { return _receiptList; }
            set { _receiptList = value; OnPropertyChanged(nameof(ReceiptList)); }
        }

        public UCSales_SalesDaySummaryPopup()
        {
            InitializeComponent();
            // The control is its own binding source, so the XAML binds straight to SaleDate,
            // DaySummary and ReceiptList.
            DataContext = this;
        }

        // 월별 매출(UCSalesMonthSummary.GetMonthSaleData)의 하루 합산과 같은 계산
        private void LoadDaySummary()
        {
            List<ReceiptSummary> receipts = SQLite.Instance().DaoReceiptSummary.GetReceiptSummarylist(_saleDate) ?? new List<ReceiptSummary>();
            // The same date is passed as both start and end, which limits the query to the one
            // business day.
            List<ExternOrder> exorders = SQLite.Instance().DaoExternOrder.GetAllExOrderInfoBySaleduration(_saleDate, _saleDate) ?? new List<ExternOrder>();

            DailySummary summ = new DailySummary { Saledate = CommonUtil.MakeDateTimeString(_saleDate) };
            foreach (ReceiptSummary summary in receipts)
            {
                // Totalsale counts the price before discount. A receipt with 9000 total and 1000
                // discount adds 10000 here and 1000 to Discountsale.
                summ.Totalsale += summary.Orderproducttotalprice + summary.Orderproductdiscountprice;
                summ.Discountsale += summary.Orderproductdiscountprice;
                summ.Taxsale += summary.Taxorderproducttotalprice;
                summ.Salecount++;
                summ.Cashsale += summary.Cashsale;
                summ.Cardsale += summary.Cardsale;
                summ.Etcsale += summary.Etcsale;
                summ.OtherEtcsale += summary.OtherEtcsale;
                summ.Tellezasale += summary.Tellezasale;
            }
            foreach (ExternOrder exorder in exorders)
            {
                summ.Externsale += CommonUtil.CostTexttoPrice(exorder.Payamount);
                // Each external order counts as one sale, just as each receipt does.
                summ.Salecount++;
            }
            // External payments carry no tax field, so one eleventh of their total is booked as
            // tax; 22000 of external sales adds 2000.
            summ.Taxsale += summ.Externsale / 11;
            summ.Totalsale += summ.Externsale;
            // For example, a total of 32000 with a discount of 1000 and tax of 2900 gives a net of
            // 28100.
            summ.Netsale = summ.Totalsale - summ.Discountsale - summ.Taxsale;

            // New collections are assigned rather than modified in place, so the setters raise
            // change notifications for the bindings.
            ReceiptList = new ObservableCollection<ReceiptSummary>(receipts);
            DaySummary = summ;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
