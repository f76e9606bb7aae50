using System.Linq;
using Veldevel.Database.Dao;
using Veldevel.ViewModel.Sales;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// Business status, closing, close cancel and the sales reports, where their path runs through the Daos:
    /// the POS sale row that UCSalesSummary / UCSaleCloseDetail / UCSaleCloseCancel read and write, and the
    /// report views that the month summary, the day summary popup and the product analysis read.
    /// </summary>
    public class ReportTests
    {
        [Fact]
        public void ClosingShowsAsTheLastClosedSaleAndCancellingReopensIt()
        {
            using (var db = new TempDatabase())
            {
                var dao = new DaoPosSale();
                dao.initTable(db.ConnectionString);
                dao.InsertPOSSaleInfo(new PosSaleModel { SaleDate = "20240105", InitialCash = 50000, StartUserid = "00000", StartUsername = "점주", Postype = 0 });

                var open = dao.GetStartedPosSaleInfo().Single();
                Assert.Empty(dao.LastFinishedPosSaleInfo());

                // 마감 (UCSaleCloseDetail.UpdatePOSSaleData)
                dao.UpdatePOSSaleInfo(open.SaleSeq, open.SaleCode, "00001", "직원");
                Assert.Empty(dao.GetStartedPosSaleInfo());
                var closed = dao.LastFinishedPosSaleInfo().Single();
                Assert.Equal(open.SaleSeq, closed.SaleSeq);
                Assert.Equal("00001", closed.EndUserid);
                Assert.Equal("직원", closed.EndUsername);
                Assert.False(string.IsNullOrEmpty(closed.EndDate));

                // 마감취소 (UCSaleCloseCancel.CloseSaleCancel): 다시 영업중인 영업으로
                dao.UpdateCancelClosePOSSaleInfo(closed.SaleSeq, closed.SaleCode, "00000", "점주");
                Assert.Empty(dao.LastFinishedPosSaleInfo());
                var reopened = dao.GetStartedPosSaleInfo().Single();
                Assert.Equal(open.SaleSeq, reopened.SaleSeq);
                Assert.Equal("20240105", reopened.SaleDate);
            }
        }

        [Fact]
        public void ReceiptAndProductSummariesAddUpTheDaysOrders()
        {
            using (var db = new TempDatabase())
            {
                var orders = new DaoOrder();
                var products = new DaoOrderProduct();
                var payments = new DaoOrderPayment();
                var receipts = new DaoReceiptSummary();
                var productSummary = new DaoProductSalesSummary();
                orders.initTable(db.ConnectionString);
                products.initTable(db.ConnectionString);
                payments.initTable(db.ConnectionString);
                receipts.initTable(db.ConnectionString);
                productSummary.initTable(db.ConnectionString);

                // 1월 5일: 현금 10,000 (상품 A 2개), 카드 7,000 (상품 B 8,000 - 할인 1,000) / 1월 6일: 현금 5,000 (상품 A 1개)
                AddOrder(orders, products, payments, "202401050001", "A", "상품A", 5000, 2, 0, paymenttype: 0);
                AddOrder(orders, products, payments, "202401050002", "B", "상품B", 8000, 1, 1000, paymenttype: 1);
                AddOrder(orders, products, payments, "202401060001", "A", "상품A", 5000, 1, 0, paymenttype: 0);

                var day5 = receipts.GetDailyReceiptSummarylist("20240105", "20240105");
                Assert.Equal(2, day5.Count);
                Assert.Equal(10000, day5.Sum(r => r.Cashsale));
                Assert.Equal(7000, day5.Sum(r => r.Cardsale));
                Assert.Equal(18000, day5.Sum(r => r.Orderproducttotalprice + r.Orderproductdiscountprice));
                Assert.Equal(1000, day5.Sum(r => r.Orderproductdiscountprice));

                var day6 = receipts.GetReceiptSummarylist("20240106");
                Assert.Equal("202401060001", day6.Single().Ordercode);
                Assert.Equal(3, receipts.GetDailyReceiptSummarylist("20240101", "20240131").Count);

                var byProduct = productSummary.GetProductSalesSummarylist("20240105", "20240106");
                Assert.Equal(new[] { "A", "B" }, byProduct.Select(p => p.Productcode).ToArray());
                Assert.Equal(15000, byProduct[0].Sumtotal);
                Assert.Equal(3, byProduct[0].Sumpluscount);
                Assert.Equal(8000, byProduct[1].Sumtotal);

                var aDaily = productSummary.GetProductSalesDetaillist("A", "20240105", "20240106");
                Assert.Equal(new[] { "20240105", "20240106" }, aDaily.Select(d => d.Saledate).OrderBy(d => d).ToArray());
            }
        }

        private static void AddOrder(DaoOrder orders, DaoOrderProduct products, DaoOrderPayment payments,
            string ordercode, string productcode, string productname, int price, int count, int discount, int paymenttype)
        {
            int total = price * count - discount;
            int orderseq = orders.InsertOrderData(1, "PS00001", 1, ordercode, "2024-01-05 12:00:00", "", "", "", "", total, "00000", "점주", 1, 0, "", 0, 0, "");
            products.InsertOrderProductData(orderseq, ordercode, "C1", productcode, productname, price, count, total, discount, discount > 0 ? 2 : 1, "", 1);
            payments.InsertOrderPaymentData(orderseq, ordercode, paymenttype, paymenttype == 0 ? "현금" : "카드", total,
                0, "", "", total, "", "", "00000", "점주", "", "", 1, "", "", "", "2024-01-05 12:00:00");
        }
    }
}
