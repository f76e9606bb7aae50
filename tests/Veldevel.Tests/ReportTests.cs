/*
 * Checks the close-of-sale and sales-report side of the POS against a database filled one row at a
 * time. Each test takes a new database from PosDatabase.Fresh and fills it through the private
 * helpers AddOrder, AddProduct and AddPayment. AddTwoDays uses the same helpers to build a shared
 * two-day fixture. The tests then read the data back through CloseSaleViewModel, DaoPosSale or the
 * summary Daos. CloseSaleViewModel gets no database argument, so its assertions hold only if it
 * reads the rows that Fresh's database received. In these tests, order status 1 marks a paid order
 * and status 2 a held one.
 */
using System.Linq;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// 영업관리와 매출현황, 경로가 WPF 밖을 지나는 곳에서:
    /// 마감정산의 뷰모델(CloseSaleViewModel: 정산내역 계산과 시재 저장), 마감과 마감취소가 쓰는 POS 영업 행(DaoPosSale),
    /// 매출현황 탭들이 읽는 뷰(vw_totalsummary, vw_receiptsummary, vw_categorysalessummary, vw_productsalessummary)와 외부주문.
    /// </summary>
    public class ReportTests
    {
        // ---- 마감정산 (UCSaleCloseDeposit / UCSaleCloseDetail → CloseSaleViewModel) ----

        [Fact]
        public void CloseSheetIsComputedFromTheSalesOrdersAndPayments()
        {
            var db = PosDatabase.Fresh();

            // 현금 10,000
            int seq = AddOrder(db, 1, "S1", "20260101-01-00001", 10000, 1);
            // The arguments after the product code are unit cost, count, line total, discount,
            // state and tax flag. By the discount assertions at the end of this test, state 2
            // counts as an amount discount, state 3 as service, and a discount on a state 1 line
            // as a rate discount.
            AddProduct(db, seq, "20260101-01-00001", "C1", "P1", 10000, 1, 10000, 0, 1, 1);
            AddPayment(db, seq, "20260101-01-00001", 0, "현금", 10000, 1);

            // 카드 9,000: 5,000 x 2 금액DC 1,000 + 서비스 3,000 (면세)
            seq = AddOrder(db, 1, "S1", "20260101-01-00003", 9000, 1);
            // 5,000 x 2 = 10,000, less the 1,000 amount discount, gives the 9,000 line total,
            // which is also the order total and the card payment.
            AddProduct(db, seq, "20260101-01-00003", "C1", "P2", 5000, 2, 9000, 1000, 2, 1);
            // A service line has total 0 and a discount equal to the full 3,000 price. Its tax
            // flag is 0, so it adds to gross sales and discounts but not to VAT.
            AddProduct(db, seq, "20260101-01-00003", "C1", "P3", 3000, 1, 0, 3000, 3, 0);
            AddPayment(db, seq, "20260101-01-00003", 1, "신용카드", 9000, 1);

            // 기타결제(기타매출) 1,800: 2,000 10%DC
            seq = AddOrder(db, 1, "S1", "20260101-01-00004", 1800, 1);
            AddProduct(db, seq, "20260101-01-00004", "C1", "P4", 2000, 1, 1800, 200, 1, 1);
            AddPayment(db, seq, "20260101-01-00004", 5, "기타매출", 1800, 1);

            // 보류 주문과 다른 영업의 주문은 들어가지 않는다
            seq = AddOrder(db, 1, "S1", "20260101-01-00005", 7000, 2);
            AddProduct(db, seq, "20260101-01-00005", "C1", "P5", 7000, 1, 7000, 0, 1, 1);
            seq = AddOrder(db, 2, "S2", "20260102-01-00001", 50000, 1);
            AddProduct(db, seq, "20260102-01-00001", "C1", "P1", 50000, 1, 50000, 0, 1, 1);
            AddPayment(db, seq, "20260102-01-00001", 0, "현금", 50000, 1);

            // Inout type 0 records 3,000 as 준비금 for sale 1, and it is the one row InOutCashList
            // returns.
            db.DaoInOutCash.InsertInOutCashData(new InoutCash { Saleseq = 1, Salecode = "S1", Inouttype = 0, Inoutprice = 3000, Inoutinfo = "준비금", Add_Userno = "00001", Add_Username = "점원" });

            var vm = new CloseSaleViewModel();
            vm.MakeNewPainting(1, "S1");

            // 시재 입력 화면이 읽는 것: 저장된 시재 없음, 그 영업의 입출금과 결제
            Assert.Null(vm.DepositClass);
            Assert.Single(vm.InOutCashList);
            // Payment amounts come back in insertion order. The held order has no payment, and
            // sale 2's 50,000 is left out.
            Assert.Equal(new[] { 10000, 9000, 1800 }, vm.OrderPaymentsSaleCode.Select(p => p.Paymentprice));

            // 매출 요약: 순 매출 = 총 매출 + 취소 - 할인 - 부가세
            var summary = vm.CloseSaleSummaryList.ToDictionary(i => i.ItemName, i => i.ItemPrice);
            // Gross 25,000 = line totals 10,000 + 9,000 + 0 + 1,800, plus discounts 1,000 + 3,000
            // + 200.
            Assert.Equal(25000, summary["총 매출액"]);
            Assert.Equal(0, summary["취소액"]);
            Assert.Equal(4200, summary["할인액"]);
            // VAT is each taxable amount divided by 11 with integer truncation: 909 + 818 + 163 =
            // 1,890. The tax-free service line adds nothing.
            Assert.Equal(10000 / 11 + 9000 / 11 + 1800 / 11, summary["부가세"]);
            // With no cancellations, net sales are 25,000 - 4,200 - 1,890 = 18,910.
            Assert.Equal(25000 - 4200 - summary["부가세"], summary["순 매출액"]);

            // 결제수단별: 기타결제는 등록된 이름별, 합계
            var payments = vm.ClosePaymentSaleList.ToDictionary(i => i.ItemName, i => i.ItemPrice);
            // 모든페이 is listed even though no payment of that kind exists in this data.
            Assert.Equal(new[] { "현금", "신용카드", "기타매출", "모든페이" }, vm.ClosePaymentSaleList.Select(i => i.ItemName));
            Assert.Equal(10000, payments["현금"]);
            Assert.Equal(9000, payments["신용카드"]);
            Assert.Equal(1800, payments["기타매출"]);
            // The total is 10,000 + 9,000 + 1,800; the discounts are not part of the payment
            // total.
            Assert.Equal(20800, vm.ClosePaymentSaleTotalList.Single().ItemPrice);

            // 할인: 금액DC / %DC / 서비스
            Assert.Equal(new[] { "금액 할인", "비율 할인", "서비스", "총 할인액" }, vm.CloseDiscountSummaryList.Select(i => i.ItemName));
            Assert.Equal(new[] { 1000, 200, 3000, 4200 }, vm.CloseDiscountSummaryList.Select(i => i.ItemPrice));
        }

        [Fact]
        public void DepositIsSavedOncePerSaleAndReadBackByTheCloseScreen()
        {
            var db = PosDatabase.Fresh();
            var vm = new CloseSaleViewModel();

            // 시재 저장 (UCSaleCloseDeposit.SaveDepositData), 이전 단계로 돌아가 다시 저장하면 고친다
            vm.SaveDaoDeposit(new Deposit { Saleseq = 1, Salecode = "S1", Deposit10000 = 2, Deposit100 = 5, Deposittemp = 500 });
            vm.SaveDaoDeposit(new Deposit { Saleseq = 1, Salecode = "S1", Deposit10000 = 3, Deposittemp = 700 });
            vm.SaveDaoDeposit(new Deposit { Saleseq = 2, Salecode = "S2", Deposit1000 = 1 });

            Assert.Equal(2, db.DaoDeposit.GetDepositDataAll().Count);

            vm.MakeNewPainting(1, "S1");
            Assert.Equal(3, vm.DepositClass.Deposit10000);
            // The second save left Deposit100 unset, and it reads back as 0. The stored row
            // therefore takes the new values instead of merging with the 5 from the first save.
            Assert.Equal(0, vm.DepositClass.Deposit100);
            Assert.Equal(700, vm.DepositClass.Deposittemp);

            // 주문 없는 영업: 할인 내역 없음, 결제 합계 0
            Assert.Empty(vm.CloseDiscountSummaryList);
            Assert.Equal(0, vm.ClosePaymentSaleTotalList.Single().ItemPrice);
        }

        // ---- 마감 / 마감취소 / 영업현황 (DaoPosSale) ----

        [Fact]
        public void ClosingShowsAsTheLastClosedSaleAndCancellingReopensIt()
        {
            var dao = PosDatabase.Fresh().DaoPosSale;
            // Inserting the sale row opens it: GetStartedPosSaleInfo returns exactly this row, and
            // no sale counts as finished yet.
            dao.InsertPOSSaleInfo(new PosSaleModel { SaleDate = "20240105", InitialCash = 50000, StartUserid = "00000", StartUsername = "점주", Postype = 0 });

            var open = dao.GetStartedPosSaleInfo().Single();
            Assert.Empty(dao.LastFinishedPosSaleInfo());

            // 마감 (UCSaleCloseDetail.UpdatePOSSaleData): 업로드하는 행은 마감된 행
            dao.UpdatePOSSaleInfo(open.SaleSeq, open.SaleCode, "00001", "직원");
            Assert.Empty(dao.GetStartedPosSaleInfo());
            var closed = dao.LastFinishedPosSaleInfo().Single();
            Assert.Equal(open.SaleSeq, closed.SaleSeq);
            Assert.Equal("00001", closed.EndUserid);
            Assert.Equal("직원", closed.EndUsername);
            Assert.False(string.IsNullOrEmpty(closed.EndDate));
            Assert.Equal(closed.EndDate, dao.GetPosSaleInfo(open.SaleSeq).Single().EndDate);

            // 마감취소 (UCSaleCloseCancel.CloseSaleCancel): 다시 영업중인 영업으로
            dao.UpdateCancelClosePOSSaleInfo(closed.SaleSeq, closed.SaleCode, "00000", "점주");
            Assert.Empty(dao.LastFinishedPosSaleInfo());
            var reopened = dao.GetStartedPosSaleInfo().Single();
            Assert.Equal(open.SaleSeq, reopened.SaleSeq);
            Assert.Equal("20240105", reopened.SaleDate);
            Assert.Equal(50000, reopened.InitialCash);
        }

        // ---- 매출현황: 이틀의 주문 ----

        [Fact]
        public void MonthSummaryViewsCountEachDaysSalesAndExternalOrders()
        {
            var db = PosDatabase.Fresh();
            AddTwoDays(db);

            // 달력 (vw_totalsummary): 날짜별 판매/취소 건수와 금액, 외부주문 포함
            var days = db.DaoTotalSummary.GetTotalSummarylist("20240105", "20240106");
            Assert.Equal(new[] { "20240105", "20240106" }, days.Select(d => d.SaleDate));
            // The columns follow Row: plus count, plus amount, minus count, minus amount, total.
            // On 5 January these are the 10,000 cash order and the 7,000 card order.
            Assert.Equal(new[] { 2, 17000, 0, 0, 17000 }, Row(days[0]));
            // 6 January counts the paid 5,000 order and the 12,000 delivery order. The held order
            // and the cancelled 9,000 external order are left out.
            Assert.Equal(new[] { 2, 5000 + 12000, 0, 0, 5000 + 12000 }, Row(days[1]));
            // The range from 6 to 31 January returns one row, so days with no sales produce no
            // row.
            Assert.Single(db.DaoTotalSummary.GetTotalSummarylist("20240106", "20240131"));

            // 일자별 목록, 엑셀, 하루 요약 (vw_receiptsummary): 영수증별 결제수단 금액과 부가세
            var month = db.DaoReceiptSummary.GetDailyReceiptSummarylist("20240101", "20240131");
            // The month has two receipts on the 5th and one on the 6th. The held order and both
            // external orders are not among them.
            Assert.Equal(3, month.Count);
            var day6 = db.DaoReceiptSummary.GetReceiptSummarylist("20240106").Single();
            Assert.Equal("20240106-01-00002", day6.Ordercode);
            Assert.Equal(5000, day6.Cashsale);
            // 5,000 / 11 truncates to 454.
            Assert.Equal(5000 / 11, day6.Taxorderproducttotalprice);
            var day5 = db.DaoReceiptSummary.GetReceiptSummarylist("20240105");
            Assert.Equal(10000, day5.Sum(r => r.Cashsale));
            Assert.Equal(7000, day5.Sum(r => r.Cardsale));
            // Line totals 10,000 + 7,000 plus the 1,000 discount give 18,000 before discount.
            Assert.Equal(18000, day5.Sum(r => r.Orderproducttotalprice + r.Orderproductdiscountprice));
            Assert.Equal(1000, day5.Sum(r => r.Orderproductdiscountprice));
        }

        [Fact]
        public void CategoryAndProductChartsLeaveHeldOrdersOut()
        {
            var db = PosDatabase.Fresh();
            AddTwoDays(db);

            // 카테고리 분석 (vw_categorysalessummary): 매출액 순위, 판매 수량, 날짜별 선
            var categories = db.DaoCategorySalesSummary.GetCategorySalesSummarylist("20240105", "20240106");
            Assert.Equal(new[] { "C00001", "C00002" }, categories.Select(c => c.Categorycode));
            // Sumtotal is the amount before discount. Coffee is 10,000 + 5,000, without the held
            // 5,000. Cake is its 7,000 total plus the 1,000 discount.
            Assert.Equal(new[] { 15000, 8000 }, categories.Select(c => c.Sumtotal));
            // Sumpluscount adds up quantities (2 + 1 cups of P1 over the two days), not the number
            // of orders.
            Assert.Equal(new[] { 3, 1 }, categories.Select(c => c.Sumpluscount));
            var coffeeDays = db.DaoCategorySalesSummary.GetCategorySalesDetaillist("C00001", "20240105", "20240106");
            // Sorting the strings makes this check independent of the order in which the detail
            // rows come back.
            Assert.Equal(new[] { "20240105:10000", "20240106:5000" }, coffeeDays.Select(d => d.Saledate + ":" + d.Sumtotal).OrderBy(s => s));

            // 상품 분석 (vw_productsalessummary)
            var products = db.DaoProductSalesSummary.GetProductSalesSummarylist("20240105", "20240106");
            Assert.Equal(new[] { "P1", "P2" }, products.Select(p => p.Productcode));
            Assert.Equal(new[] { 15000, 8000 }, products.Select(p => p.Sumtotal));
            var p1Days = db.DaoProductSalesSummary.GetProductSalesDetaillist("P1", "20240105", "20240106");
            Assert.Equal(new[] { "20240105:10000", "20240106:5000" }, p1Days.Select(d => d.Saledate + ":" + d.Sumtotal).OrderBy(s => s));
        }

        [Fact]
        public void ExternalOrdersOfADateListEveryStatusButSalesLeaveCancelledOnesOut()
        {
            var db = PosDatabase.Fresh();
            AddTwoDays(db);

            // 외부주문 탭 (UCExternalOrderSummary): 그날의 주문 전부, 배달/포장 구분
            Assert.Equal(2, db.DaoExternOrder.GetAllExOrderInfoBySaledate("20240106", -1, -2).Count);
            // A type of 1 keeps only the order inserted with type 1, the delivery order.
            Assert.Equal("202401060001", db.DaoExternOrder.GetAllExOrderInfoBySaledate("20240106", 1, -2).Single().Exordercode);
            Assert.Empty(db.DaoExternOrder.GetAllExOrderInfoBySaledate("20240105", -1, -2));
            // 월별 매출의 외부매출: 취소(-1)된 주문은 빠진다
            Assert.Equal("12000", db.DaoExternOrder.GetAllExOrderInfoBySaleduration("20240101", "20240131").Single().Payamount);
        }

        private static int[] Row(TotalSummary day)
        {
            // The fields are in the same order as the numbers in the calendar assertions.
            return new[] { day.SumPlusCount, day.SumPlus, day.SumMinusCount, day.SumMinus, day.SumTotal };
        }

        /// <summary>
        /// 1월 5일: 현금 10,000 (커피 P1 5,000 x 2), 카드 7,000 (케이크 P2 8,000 금액DC 1,000)
        /// 1월 6일: 현금 5,000 (P1 x 1), 보류 주문 (P1 x 1), 배달 외부주문 12,000, 포장 외부주문 취소 9,000
        /// </summary>
        private static void AddTwoDays(SQLite db)
        {
            db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = "커피", UseFlag = 1 });
            db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = "케이크", UseFlag = 1 });

            int cash = AddOrder(db, 1, "S1", "20240105-01-00001", 10000, 1);
            AddProduct(db, cash, "20240105-01-00001", "C00001", "P1", 5000, 2, 10000, 0, 1, 1);
            AddPayment(db, cash, "20240105-01-00001", 0, "현금", 10000, 1);
            int card = AddOrder(db, 1, "S1", "20240105-01-00002", 7000, 1);
            AddProduct(db, card, "20240105-01-00002", "C00002", "P2", 8000, 1, 7000, 1000, 2, 1);
            AddPayment(db, card, "20240105-01-00002", 1, "신용카드", 7000, 1);

            int seq = AddOrder(db, 2, "S2", "20240106-01-00002", 5000, 1);
            AddProduct(db, seq, "20240106-01-00002", "C00001", "P1", 5000, 1, 5000, 0, 1, 1);
            AddPayment(db, seq, "20240106-01-00002", 0, "현금", 5000, 1);
            seq = AddOrder(db, 2, "S2", "20240106-01-00003", 5000, 2);
            AddProduct(db, seq, "20240106-01-00003", "C00001", "P1", 5000, 1, 5000, 0, 1, 1);

            // The arguments include the order code, sale sequence 2, order type 1, the amount as a
            // string, and status 5 last. The next order has type 0 and status -1.
            db.DaoExternOrder.InsertExternOrderData("202401060001", 2, 1, "2024-01-06 12:00", "010-0000-0000", "서울", "", "12000", "커피 외", "3000", "배달앱", "A1", "D1", 5);
            db.DaoExternOrder.InsertExternOrderData("202401060002", 2, 0, "2024-01-06 13:00", "010-0000-0001", "", "", "9000", "케이크", "0", "배달앱", "A2", "D2", -1);
        }

        private static int AddOrder(SQLite db, int saleseq, string salecode, string ordercode, int total, int status)
        {
            // The receipt sort number is parsed from the order code starting at index 12, so
            // "20240105-01-00001" gives 1. Every order gets the same order time, so the dates the
            // report views group by do not come from this value.
            return db.DaoOrder.InsertOrderData(saleseq, salecode, int.Parse(ordercode.Substring(12)), ordercode, "2024-01-05 12:00:00", "", "", "", "",
                total, "00001", "점원", status, 0, "", 0, 0, "");
        }

        private static void AddProduct(SQLite db, int orderseq, string ordercode, string category, string product, int cost, int count, int total, int discount, int state, int tax)
        {
            // The product name is "상품" plus the product code. Tax flag 1 makes the line taxable,
            // and 0 makes it tax-free.
            db.DaoOrderProduct.InsertOrderProductData(orderseq, ordercode, category, product, "상품" + product, cost, count, total, discount, state, "", tax);
        }

        private static int AddPayment(SQLite db, int orderseq, string ordercode, int type, string name, int price, int status)
        {
            // The price is passed again as the received amount, so no change is recorded. Each
            // payment is stored as active with status 1 and the same add date.
            return db.DaoOrderPayment.InsertOrderPaymentData(orderseq, ordercode, type, name, price, 0, "", "", price, "", "",
                "00001", "점원", "", "", status, "", "", "", "2024-01-05 12:00:00");
        }
    }
}
