/*
 * Runs the two-step sale-closing screen. The step controls are created on first use with this view
 * model as their DataContext, CurrentViewIndex selects the step, and each navigation call also
 * notifies the hosting tab held in Tag. MakeNewPainting reads the deposit, cash in/out entries and
 * payments for one sale from SQLite. It keeps only orders counted as sales and rebuilds three
 * groups of get-only collections in place: sale summary, payment-type totals and discounts.
 * MakeNewPainting must run before the detail step reads these lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Views.Item.SalesConditions.DesignModel;
using Veldevel.Views.Pages.SalesConditions;

namespace Veldevel.ViewModel
{
    /// <summary>
    /// 마감정산 화면(1. 시재입력 UCSaleCloseDeposit, 2. 마감내역 UCSaleCloseDetail)의 뷰모델:
    /// 현재 영업의 시재·입출금·결제 데이터를 읽고 마감 정산내역(매출 요약/결제수단별/할인)을 계산한다.
    /// 계산 부분은 WPF 형식을 쓰지 않는다(필드에도 없음).
    /// </summary>
    public class CloseSaleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Held as object and cast back to List&lt;UserControl&gt; in the getter. It stays null
        /// until CloseSaleUCList is first read.
        /// </summary>
        private object _closeSaleUCList;    // List<UserControl>: 화면이 처음 쓰일 때 만든다
        private int _currentViewIndex;
        private Deposit _depositClass;
        private List<InoutCash> _inOutCashList;
        private List<OrderPayment> _orderPaymentsSaleCode;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>이 뷰모델을 쓰는 탭(UCCloseSalesViewTab)</summary>
        public object Tag { get; set; }

        /// <summary>마감정산 단계 화면: [0] 시재입력, [1] 마감내역</summary>
        public List<UserControl> CloseSaleUCList
        {
            get
            {
                if (_closeSaleUCList == null)
                {
                    _closeSaleUCList = new List<UserControl>
                    {
                        new UCSaleCloseDeposit { DataContext = this },
                        new UCSaleCloseDetail { DataContext = this }
                    };
                }
                return (List<UserControl>)_closeSaleUCList;
            }
        }

        /// <summary>현재 단계 (0: 시재입력, 1: 마감내역)</summary>
        public int CurrentViewIndex
        {
            get { return _currentViewIndex; }
            set
            {
                _currentViewIndex = value;
                OnPropertyChanged("CurrentViewIndex");
            }
        }

        /// <summary>저장된 시재 (없으면 null)</summary>
        public Deposit DepositClass
        {
            get { return _depositClass; }
            set
            {
                _depositClass = value;
                OnPropertyChanged("DepositClass");
            }
        }

        /// <summary>현재 영업의 입출금 내역 (삭제된 것 제외)</summary>
        public List<InoutCash> InOutCashList
        {
            get { return _inOutCashList; }
            set
            {
                _inOutCashList = value;
                OnPropertyChanged("InOutCashList");
            }
        }

        /// <summary>현재 영업의 결제 내역 (승인/취소)</summary>
        public List<OrderPayment> OrderPaymentsSaleCode
        {
            get { return _orderPaymentsSaleCode; }
            set
            {
                _orderPaymentsSaleCode = value;
                OnPropertyChanged("OrderPaymentsSaleCode");
            }
        }

        /// <summary>매출 요약 (총 매출액 ~ 순 매출액)</summary>
        public ObservableCollection<CloseItemModel> CloseSaleSummaryList { get; } = new ObservableCollection<CloseItemModel>();

        /// <summary>결제수단별 매출</summary>
        public ObservableCollection<CloseItemModel> ClosePaymentSaleList { get; } = new ObservableCollection<CloseItemModel>();

        /// <summary>결제수단별 매출 합계</summary>
        public ObservableCollection<CloseItemModel> ClosePaymentSaleTotalList { get; } = new ObservableCollection<CloseItemModel>();

        /// <summary>할인 매출 (할인이 없으면 비어 있음)</summary>
        public ObservableCollection<CloseItemModel> CloseDiscountSummaryList { get; } = new ObservableCollection<CloseItemModel>();

        /// <summary>
        /// 현재 영업(PosMain._currentPosSale)의 마감 데이터를 새로 읽는다
        /// </summary>
        public void MakeNewPainting()
        {
            // With no current sale, a blank PosSale supplies its default SaleSeq and SaleCode, so
            // the queries run for that default key.
            var posSale = PosMain.Instance()._currentPosSale ?? new PosSale();
            MakeNewPainting(posSale.SaleSeq, posSale.SaleCode);
        }

        /// <summary>
        /// 영업(saleseq, salecode)의 시재·입출금·결제를 읽고 마감 정산내역을 계산한다
        /// </summary>
        public void MakeNewPainting(int saleseq, string salecode)
        {
            var db = SQLite.Instance();

            // This stays null when no deposit has been saved for the sale.
            DepositClass = db.DaoDeposit.GetDepositData(saleseq, salecode);
            InOutCashList = db.DaoInOutCash.GetInOutCashRows(saleseq, salecode) ?? new List<InoutCash>();
            OrderPaymentsSaleCode = db.DaoOrderPayment.GetOrderPaymentListSaleCode(saleseq, salecode) ?? new List<OrderPayment>();

            // 보류(2) 주문은 매출이 아니다: 정상(1)/취소된 원주문(3)은 +, 취소(0)/부분취소(4) 주문은 - 금액
            var orders = db.DaoOrder.GetOrderDataListUsingSaleSeq(saleseq, salecode) ?? new List<Order>();
            // Keyed by Orderseq for lookup in MakeSaleSummary. ToDictionary throws if two orders
            // share an Orderseq.
            var saleOrders = orders.Where(o => o.Status == 0 || o.Status == 1 || o.Status == 3 || o.Status == 4)
                                   .ToDictionary(o => o.Orderseq);
            // Lines of held orders, or of orders not returned by the order query, are dropped.
            // This ensures the dictionary lookup in MakeSaleSummary always finds the order.
            var products = (db.DaoOrderProduct.GetReceiptProdcuctListSaleCode(saleseq, salecode) ?? new List<OrderProduct>())
                           .Where(p => saleOrders.ContainsKey(p.Orderseq)).ToList();

            MakeSaleSummary(saleOrders, products);
            // MakePaymentSummary reads OrderPaymentsSaleCode, so it must run after that property
            // is set above. The DAO list it receives supplies the other-payment rows, one per
            // name.
            MakePaymentSummary(db.DaoOrderPayment.GetOrderETCPaymentListSaleCode(saleseq, salecode));
            MakeDiscountSummary(products);
        }

        /// <summary>
        /// 시재 저장: 영업에 저장된 시재가 있으면 고치고 없으면 새로 넣는다
        /// </summary>
        public void SaveDaoDeposit(Deposit deposit)
        {
            var dao = SQLite.Instance().DaoDeposit;
            dao.InsertOrUpdateDepositData(deposit.Saleseq, deposit.Salecode, deposit.Deposit10, deposit.Deposit50, deposit.Deposit100,
                deposit.Deposit500, deposit.Deposit1000, deposit.Deposit5000, deposit.Deposit10000, deposit.Deposit50000,
                deposit.Deposit100000, deposit.Deposittemp);
            // Reads the stored row back after the insert or update, so DepositClass matches the
            // database and raises PropertyChanged.
            DepositClass = dao.GetDepositData(deposit.Saleseq, deposit.Salecode);
        }

        /// <summary>2단계(마감내역)로</summary>
        public void SendNextView()
        {
            // The step index changes first, then the detail control rebuilds its list from the
            // current collections, then the tab is told to move on.
            CurrentViewIndex = 1;
            (CloseSaleUCList[1] as UCSaleCloseDetail)?.MakeCloseSummaryList();
            (Tag as UCCloseSalesViewTab)?.CallNextCommand();
        }

        /// <summary>1단계(시재입력)로</summary>
        public void SendPreviousView()
        {
            CurrentViewIndex = 0;
            (Tag as UCCloseSalesViewTab)?.CloseCommand();
        }

        /// <summary>마감 후 처음 단계로 되돌린다</summary>
        public void GoMainPage()
        {
            CurrentViewIndex = 0;
            (Tag as UCCloseSalesViewTab)?.GotoMainCommand();
        }

        // 매출 요약: 총 매출액(할인 전) / 취소액 / 할인액 / 부가세 / 순 매출액 (순 매출 = 총 매출 + 취소 - 할인 - 부가세, 월간 매출현황과 같은 계산)
        private void MakeSaleSummary(Dictionary<int, Order> saleOrders, List<OrderProduct> products)
        {
            int totalSale = 0;
            int cancelSale = 0;
            int discountSale = 0;
            int taxSale = 0;

            foreach (var product in products)
            {
                // Because of the filter in MakeNewPainting, this lookup always finds the order.
                int status = saleOrders[product.Orderseq].Status;
                // Gross is the price after discount plus the discount; a 9000 line with a 1000
                // discount counts as 10000.
                int gross = product.Orderproducttotalprice + product.Orderproductdiscountprice;
                // Lines of status 0 and 4 go to cancelSale, which the net line adds rather than
                // subtracts. Discounts are summed for every line, whatever its status.
                if (status == 0 || status == 4)
                    cancelSale += gross;
                else
                    totalSale += gross;
                discountSale += product.Orderproductdiscountprice;
            }

            // 부가세: 주문별 과세상품 금액의 1/11 (vw_receiptsummary 와 같은 기준)
            foreach (var orderProducts in products.GroupBy(p => p.Orderseq))
            {
                // Taxable lines are those with Taxstatus 1, or Taxstatus 0 with a zero unit price.
                // Each order's taxable total is divided by 11 in integers, so 11000 gives 1000 and
                // 10999 gives 999. Across orders, the sum of these per-order results can fall
                // below the whole total divided by 11.
                taxSale += orderProducts.Where(p => p.Taxstatus == 1 || (p.Taxstatus == 0 && p.Orderproductprice == 0))
                                        .Sum(p => p.Orderproducttotalprice) / 11;
            }

            CloseSaleSummaryList.Clear();
            CloseSaleSummaryList.Add(new CloseItemModel { ItemName = "총 매출액", ItemPrice = totalSale });
            CloseSaleSummaryList.Add(new CloseItemModel { ItemName = "취소액", ItemPrice = cancelSale });
            CloseSaleSummaryList.Add(new CloseItemModel { ItemName = "할인액", ItemPrice = discountSale });
            CloseSaleSummaryList.Add(new CloseItemModel { ItemName = "부가세", ItemPrice = taxSale });
            // For example, a total of 50000, cancels of -10000, discount 2000 and tax 3454 give a
            // net of 34546.
            CloseSaleSummaryList.Add(new CloseItemModel { ItemName = "순 매출액", ItemPrice = totalSale + cancelSale - discountSale - taxSale });
        }

        // 결제수단별 매출: 현금(0) / 신용카드(1~4) / 기타결제수단(5, 이름별) / 모든페이(6), 취소 결제는 - 금액이라 합하면 순액
        private void MakePaymentSummary(List<CloseItemModel> etcPayments)
        {
            // Guards against MakePaymentSummary running before MakeNewPainting has filled the
            // payment list.
            var payments = OrderPaymentsSaleCode ?? new List<OrderPayment>();

            ClosePaymentSaleList.Clear();
            ClosePaymentSaleList.Add(new CloseItemModel { ItemName = "현금", ItemPrice = payments.Where(p => p.Paymenttype == 0).Sum(p => p.Paymentprice) });
            // Types 1 to 4 are all card payments. Type 5 is not summed here, because its rows come
            // from etcPayments.
            ClosePaymentSaleList.Add(new CloseItemModel { ItemName = "신용카드", ItemPrice = payments.Where(p => p.Paymenttype >= 1 && p.Paymenttype <= 4).Sum(p => p.Paymentprice) });
            if (etcPayments != null)
            {
                foreach (var etc in etcPayments)
                    ClosePaymentSaleList.Add(etc);
            }
            // Row order is cash, card, each other-payment row, then TelleZa; the cash, card and
            // TelleZa rows always appear, even when zero.
            ClosePaymentSaleList.Add(new CloseItemModel { ItemName = "모든페이", ItemPrice = payments.Where(p => p.Paymenttype == 6).Sum(p => p.Paymentprice) });

            ClosePaymentSaleTotalList.Clear();
            // The total adds every row, including the other-payment rows exactly as the DAO
            // returned them.
            ClosePaymentSaleTotalList.Add(new CloseItemModel { ItemName = "합계", ItemPrice = ClosePaymentSaleList.Sum(i => i.ItemPrice) });
        }

        // 할인 매출: 금액 할인(금액DC) / 비율 할인(%DC) / 서비스, 할인이 있을 때만 총 할인액과 함께
        private void MakeDiscountSummary(List<OrderProduct> products)
        {
            // Lines with state 2 are amount discounts and state 3 are service; every other state
            // counts as a rate discount. Lines without a discount add 0.
            int amountDiscount = products.Where(p => p.Orderproductstate == 2).Sum(p => p.Orderproductdiscountprice);
            int serviceDiscount = products.Where(p => p.Orderproductstate == 3).Sum(p => p.Orderproductdiscountprice);
            int rateDiscount = products.Where(p => p.Orderproductstate != 2 && p.Orderproductstate != 3).Sum(p => p.Orderproductdiscountprice);

            CloseDiscountSummaryList.Clear();
            // With no discount of any kind, the list is left empty.
            if (amountDiscount == 0 && serviceDiscount == 0 && rateDiscount == 0)
                return;

            if (amountDiscount != 0)
                CloseDiscountSummaryList.Add(new CloseItemModel { ItemName = "금액 할인", ItemPrice = amountDiscount });
            if (rateDiscount != 0)
                CloseDiscountSummaryList.Add(new CloseItemModel { ItemName = "비율 할인", ItemPrice = rateDiscount });
            if (serviceDiscount != 0)
                CloseDiscountSummaryList.Add(new CloseItemModel { ItemName = "서비스", ItemPrice = serviceDiscount });
            // Categories with a zero sum are left out, but the total row is always last and adds
            // all three sums.
            CloseDiscountSummaryList.Add(new CloseItemModel { ItemName = "총 할인액", ItemPrice = amountDiscount + rateDiscount + serviceDiscount });
        }
    }
}
