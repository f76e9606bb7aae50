using System.Linq;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>마감정산: 영업 하나의 주문/결제/시재로 마감 정산내역을 계산하고 시재를 저장한다 (CloseSaleViewModel).</summary>
    [Collection("SQLite.Instance")]
    public class CloseSaleViewModelTests
    {
        private static SQLite Open(TempDatabase db)
        {
            var sqlite = SQLite.Instance();
            sqlite.DaoDeposit.initTable(db.ConnectionString);
            sqlite.DaoInOutCash.initTable(db.ConnectionString);
            sqlite.DaoOrder.initTable(db.ConnectionString);
            sqlite.DaoOrderProduct.initTable(db.ConnectionString);
            sqlite.DaoOrderPayment.initTable(db.ConnectionString);
            sqlite.DaoOtherPay.initTable(db.ConnectionString);
            return sqlite;
        }

        private static string AddOrder(SQLite sqlite, int saleseq, string salecode, int sort, int total, int status, out int orderseq)
        {
            string ordercode = "20260101-01-" + sort.ToString("D5");
            orderseq = sqlite.DaoOrder.InsertOrderData(saleseq, salecode, sort, ordercode, "2026-01-01 10:00:00", "", "", "", "",
                total, "00001", "점원", status, 1, "", 0, 0, "");
            return ordercode;
        }

        private static void AddProduct(SQLite sqlite, int orderseq, string ordercode, int cost, int count, int total, int discount, int state, int tax)
        {
            sqlite.DaoOrderProduct.InsertOrderProductData(orderseq, ordercode, "C1", "P" + cost, "상품" + cost, cost, count, total, discount, state, "", tax);
        }

        private static void AddPayment(SQLite sqlite, int orderseq, string ordercode, int type, string name, int price, int status)
        {
            sqlite.DaoOrderPayment.InsertOrderPaymentData(orderseq, ordercode, type, name, price, 0, "", "", price, "", "",
                "00001", "점원", "", "", status, "", "", "", "2026-01-01 10:00:00");
        }

        [Fact]
        public void CloseSheetIsComputedFromTheSalesOrdersAndPayments()
        {
            using (var db = new TempDatabase())
            {
                var sqlite = Open(db);
                int seq;

                // 현금 10,000 판매 후 취소 (원주문 3, 취소주문 0)
                string code = AddOrder(sqlite, 1, "S1", 1, 10000, 3, out seq);
                AddProduct(sqlite, seq, code, 10000, 1, 10000, 0, 1, 1);
                AddPayment(sqlite, seq, code, 0, "현금", 10000, 3);
                code = AddOrder(sqlite, 1, "S1", 2, -10000, 0, out seq);
                AddProduct(sqlite, seq, code, -10000, -1, -10000, 0, 1, 1);
                AddPayment(sqlite, seq, code, 0, "현금", -10000, 0);

                // 카드 9,000: 5,000 x 2 금액DC 1,000 + 서비스 3,000 (면세)
                code = AddOrder(sqlite, 1, "S1", 3, 9000, 1, out seq);
                AddProduct(sqlite, seq, code, 5000, 2, 9000, 1000, 2, 1);
                AddProduct(sqlite, seq, code, 3000, 1, 0, 3000, 3, 0);
                AddPayment(sqlite, seq, code, 1, "신용카드", 9000, 1);

                // 기타결제(기타매출) 1,800: 2,000 10%DC
                code = AddOrder(sqlite, 1, "S1", 4, 1800, 1, out seq);
                AddProduct(sqlite, seq, code, 2000, 1, 1800, 200, 1, 1);
                AddPayment(sqlite, seq, code, 5, "기타매출", 1800, 1);

                // 보류 주문과 다른 영업의 주문은 들어가지 않는다
                code = AddOrder(sqlite, 1, "S1", 5, 7000, 2, out seq);
                AddProduct(sqlite, seq, code, 7000, 1, 7000, 0, 1, 1);
                code = AddOrder(sqlite, 2, "S2", 1, 50000, 1, out seq);
                AddProduct(sqlite, seq, code, 50000, 1, 50000, 0, 1, 1);
                AddPayment(sqlite, seq, code, 0, "현금", 50000, 1);

                sqlite.DaoInOutCash.InsertInOutCashData(new InoutCash { Saleseq = 1, Salecode = "S1", Inouttype = 0, Inoutprice = 3000, Inoutinfo = "준비금", Add_Userno = "00001", Add_Username = "점원" });

                var vm = new CloseSaleViewModel();
                vm.MakeNewPainting(1, "S1");

                Assert.Null(vm.DepositClass);
                Assert.Single(vm.InOutCashList);
                Assert.Equal(4, vm.OrderPaymentsSaleCode.Count);

                var summary = vm.CloseSaleSummaryList.ToDictionary(i => i.ItemName, i => i.ItemPrice);
                Assert.Equal(25000, summary["총 매출액"]);
                Assert.Equal(-10000, summary["취소액"]);
                Assert.Equal(4200, summary["할인액"]);
                Assert.Equal(10000 / 11 - 10000 / 11 + 9000 / 11 + 1800 / 11, summary["부가세"]);
                Assert.Equal(25000 - 10000 - 4200 - summary["부가세"], summary["순 매출액"]);

                var payments = vm.ClosePaymentSaleList.ToDictionary(i => i.ItemName, i => i.ItemPrice);
                Assert.Equal(0, payments["현금"]);
                Assert.Equal(9000, payments["신용카드"]);
                Assert.Equal(1800, payments["기타매출"]);
                Assert.Equal(0, payments["모든페이"]);
                Assert.Equal(10800, vm.ClosePaymentSaleTotalList.Single().ItemPrice);

                Assert.Equal(new[] { "금액 할인", "비율 할인", "서비스", "총 할인액" }, vm.CloseDiscountSummaryList.Select(i => i.ItemName));
                Assert.Equal(new[] { 1000, 200, 3000, 4200 }, vm.CloseDiscountSummaryList.Select(i => i.ItemPrice));
            }
        }

        [Fact]
        public void DepositIsSavedOncePerSaleAndReadBack()
        {
            using (var db = new TempDatabase())
            {
                var sqlite = Open(db);
                var vm = new CloseSaleViewModel();

                vm.SaveDaoDeposit(new Deposit { Saleseq = 1, Salecode = "S1", Deposit10000 = 2, Deposit100 = 5, Deposittemp = 500 });
                vm.SaveDaoDeposit(new Deposit { Saleseq = 1, Salecode = "S1", Deposit10000 = 3, Deposittemp = 700 });

                Assert.Single(sqlite.DaoDeposit.GetDepositDataAll());
                Assert.Equal(3, vm.DepositClass.Deposit10000);
                Assert.Equal(0, vm.DepositClass.Deposit100);
                Assert.Equal(700, vm.DepositClass.Deposittemp);

                vm.MakeNewPainting(1, "S1");
                Assert.Equal(3, vm.DepositClass.Deposit10000);
                Assert.Empty(vm.CloseDiscountSummaryList);
                Assert.Equal(0, vm.ClosePaymentSaleTotalList.Single().ItemPrice);
            }
        }
    }
}
