using System;
using System.Collections.Generic;
using System.Linq;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Xunit;
using MqMessage = global::EVTELIN.Common.DllApi.MqMessage;

namespace Veldevel.Tests
{
    /// <summary>
    /// Taking orders and payment (OrderPage and its payment panels). The screens, the cart (OrderMenuModel) and the
    /// terminals are WPF or devices; what runs here is the Dao work they rest on, called as SQLite.Instance() with the
    /// values the order screen computes, in the order it makes the calls, plus the WPF-free parsing on the payment paths.
    /// </summary>
    public class SalesTests
    {
        /// <summary>
        /// This is the date prefix of every order code MakeTempOrder builds, and the date the
        /// receipt-number reads ask about.
        /// </summary>
        private const string Saledate = "20240105";

        /// <summary>The menu as the settings screens save it: 음료 (아메리카노 with a 샷 option of two details, 라떼) and a category not in use.</summary>
        private sealed class Menu
        {
            public CategoryModel Drinks;
            public Product Americano, Latte;
            public int ShotOptionSeq, OneShotSeq, TwoShotsSeq;

            public Menu(SQLite db)
            {
                Drinks = new CategoryModel { CategoryName = "음료", UseFlag = 1 };
                // The insert returns only the new sequence. The category code is made by the
                // database and has to be read back.
                Drinks.CategorySeq = db.DaoCategory.InsertCategoryInfo(Drinks);
                Drinks.CategoryCode = db.DaoCategory.GetCategoryInfo(Drinks.CategorySeq).Single().CategoryCode;
                // An unused category and a deleted one exist only to show that the order screen's
                // category read leaves both out.
                db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = "미사용", UseFlag = 0 });
                var deleted = new CategoryModel { CategoryName = "삭제됨", UseFlag = 1 };
                deleted.CategorySeq = db.DaoCategory.InsertCategoryInfo(deleted);
                deleted.DeleteFlag = 1;
                // Deleting is an update that sets DeleteFlag on an existing row.
                db.DaoCategory.UdateCategoryInfo(deleted);

                Americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4000, TaxStatus = 1, UseFlag = 1 }, Drinks).Single();
                Latte = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "라떼", ProductPrice = 5000, TaxStatus = 1, UseFlag = 1 }, Drinks).Single();
                // UseFlag 0 keeps this product off the order screen, which lists only two
                // products.
                db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "판매중지", ProductPrice = 3000, TaxStatus = 1, UseFlag = 0 }, Drinks);

                ProductOption shot = db.DaoOption.InsertProductOptionInfo(new ProductOptionModel { OptionName = "샷", OptionType = 0, OptionHash = "shot" }).Single();
                ShotOptionSeq = shot.Optionseq;
                // The detail sequences are kept because the option lookup and the sold-out update
                // find details by them.
                OneShotSeq = db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = shot.Optionseq, OptionCode = shot.Optioncode, OptionDetailName = "1샷", OptionDetailPrice = 0 });
                TwoShotsSeq = db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = shot.Optionseq, OptionCode = shot.Optioncode, OptionDetailName = "2샷", OptionDetailPrice = 500 });
                // Only 아메리카노 is linked, so 라떼 comes back with no options.
                db.DaoProductOptionLink.InsertProductOptionLinkInfo(Americano.ProductSeq, shot.Optionseq);
            }
        }

        /// <summary>CallMakeTempOrderRow: the order is written before payment, in the hold state (2).</summary>
        private static Order MakeTempOrder(SQLite db, int receiptno, int totalgetprice)
        {
            // Receipt number 1 gives "20240105-01-00001", padded to five digits. Status 2 is the
            // hold state that DeleteTempOrderData and the waiting list rely on.
            var order = new Order
            {
                Saleseq = 1, Salecode = "S1", Ordersort = receiptno, Ordercode = Saledate + "-01-" + string.Format("{0:D5}", receiptno),
                Orderdate = "2024-01-05 12:00:00", Sectioncode = "", Sectionname = "", Tablecode = "", Tablename = "",
                Ordertotalprice = totalgetprice, Userno = "00000", Username = "점주", Status = 2, OrderType = 0, Payorderseq = "", Originorderseq = 0, Deliveryrequest = ""
            };
            // The returned sequence is stored on the order, because payments and item rows
            // reference the order by it.
            order.Orderseq = db.DaoOrder.InsertOrderData(order.Saleseq, order.Salecode, order.Ordersort, order.Ordercode, order.Orderdate, order.Sectioncode, order.Sectionname,
                order.Tablecode, order.Tablename, order.Ordertotalprice, order.Userno, order.Username, order.Status, order.OrderType, order.Payorderseq, order.ExternalType,
                order.Originorderseq, order.Deliveryrequest);
            return order;
        }

        /// <summary>CallMakeOrderPayMentRow with the OrderPayment the MakeOrderPayMent* method built (fields it leaves unset stay null).</summary>
        private static int AddPayment(SQLite db, OrderPayment p)
        {
            return db.DaoOrderPayment.InsertOrderPaymentData(p.Orderseq, p.Ordercode, p.Paymenttype, p.Paymentstring, p.Paymentprice, p.Paymentinstallment,
                p.Paymentconfirmno, p.Paymentconfirmdate, p.Getprice, p.Originconfirmno, p.Originconfirmdate, p.Confirmuserno, p.Confirmusername, p.Cardname,
                p.Cardno, p.Status, p.Payorderseq, p.Catid, p.Acquirecode, p.Add_date);
        }

        /// <summary>MakeOrderPayMentDefaultCash's payment row.</summary>
        private static OrderPayment DefaultCash(Order order, int paymentprice, int changeprice)
        {
            // Getprice is what was handed over: 14,000 + 6,000 change = 20,000.
            return new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = (int)PayType.Cash, Paymentstring = "", Paymentprice = paymentprice,
                Paymentinstallment = 0, Paymentconfirmno = "", Getprice = paymentprice + changeprice, Confirmuserno = "00000", Confirmusername = "점주",
                Cardname = "", Cardno = "", Catid = "", Status = 1, Add_date = "2024-01-05 12:01:00"
            };
        }

        // OrderPage_Loaded builds the category and product grids from these two reads; a product with options opens
        // the option panel (ActionItemOptionClick), one without goes straight into the cart (ActionItemClick).
        [Fact]
        public void OrderScreenReadsCategoriesInUseAndProductsWithTheirOptions()
        {
            SQLite db = PosDatabase.Fresh();
            var menu = new Menu(db);

            Assert.Equal(new[] { "음료" }, db.DaoCategory.GetNotDeleteAndUseCategoryInfo().Select(c => c.CategoryName).ToArray());

            var products = db.DaoProduct.GetAllProductOptionInfo();
            Assert.Equal(new[] { "아메리카노", "라떼" }, products.Select(p => p.ProductName).ToArray());
            Assert.All(products, p => Assert.Equal(menu.Drinks.CategorySeq, p.CategorySeq));

            var americano = products[0];
            Assert.Equal(4000, americano.ProductPrice);
            var shot = americano.Options.Single();
            Assert.Equal("샷", shot.OptionName);
            Assert.Equal(0, shot.OptionType); // 필수 옵션
            Assert.Equal(new[] { "1샷", "2샷" }, shot.OptionDetails.Select(d => d.OptionDetailName).ToArray());
            Assert.Equal(500, shot.OptionDetails[1].OptionDetailPrice);
            Assert.Empty(products[1].Options);
        }

        // A cash sale of 아메리카노 x2 with 2샷 (4,000 + 500 each) and 라떼 x1, 14,000 paid with 20,000.
        // OnPay_CashClick → CallMakeTempOrderData; btnPay → MakeOrderPayMentDefaultCash → payment row;
        // CallCustomerPrintFuction → MakeOrderSubDataAll → print, product, option and option detail rows;
        // CheckPayFinished → CallUpdateOrderRow (paid); ClearDataObjects → UploadPOSOrderPart queues the order for the uploader.
        [Fact]
        public void CashSaleTurnsItsTempOrderIntoAPaidOrderWithAllItsRowsQueuedForUpload()
        {
            SQLite db = PosDatabase.Fresh();
            var menu = new Menu(db);
            // 9,000 = 2 x (4,000 + 500).
            const int total = 9000 + 5000;

            Order order = MakeTempOrder(db, 1, total);
            // Before payment, the temp order shows as waiting for its sale.
            Assert.Equal(order.Ordercode, db.DaoOrder.GetWaitOrderDataListUsingSaleSeq(1, "S1").Single().Ordercode);

            int paymentseq = AddPayment(db, DefaultCash(order, total, 6000));

            // print rows: product (typeflag 1) then its options (typeflag 0)
            int row = 0;
            // row++ numbers the print rows so the receipt keeps product-then-option order. The
            // option row has count and total 0 because its 500 is already inside the product's
            // 9,000.
            db.DaoOrderPrintRow.InsertOrderPrintRowData(order.Orderseq, order.Ordercode, row++, 1, menu.Americano.ProductSeq, menu.Americano.ProductSeq.ToString(), "아메리카노", 4000, 2, 9000, 1);
            db.DaoOrderPrintRow.InsertOrderPrintRowData(order.Orderseq, order.Ordercode, row++, 0, menu.TwoShotsSeq, null, "2샷", 500, 0, 0, 1);
            db.DaoOrderPrintRow.InsertOrderPrintRowData(order.Orderseq, order.Ordercode, row++, 1, menu.Latte.ProductSeq, menu.Latte.ProductSeq.ToString(), "라떼", 5000, 1, 5000, 1);

            // product rows; each selected option detail is looked up by its sequence for its option and detail rows
            int americanoRow = db.DaoOrderProduct.InsertOrderProductData(order.Orderseq, order.Ordercode, menu.Drinks.CategoryCode, menu.Americano.ProductCode, "아메리카노",
                4000, 2, 9000, 0, CommonUtil.RemarkStringToInt(null), null, 1);
            // This looks up the detail's sequence. The returned option carries the chosen detail
            // first, and the receipt check below confirms it is 2샷.
            var selected = db.DaoOption.GetSelectedOptionInfo(menu.TwoShotsSeq)[0];
            int optionRow = db.DaoOrderOption.InsertOrderOptionData(americanoRow, selected.OptionCode, selected.OptionName, selected.OptionType);
            db.DaoOrderOptionDetail.InsertOrderOptionDetailData(optionRow, selected.OptionDetails[0].OptionDetailCode, selected.OptionDetails[0].OptionDetailName, selected.OptionDetails[0].OptionDetailPrice);
            db.DaoOrderProduct.InsertOrderProductData(order.Orderseq, order.Ordercode, menu.Drinks.CategoryCode, menu.Latte.ProductCode, "라떼",
                5000, 1, 5000, 0, CommonUtil.RemarkStringToInt(null), null, 1);

            // The last argument 1 is the paid status, which the waiting list no longer shows.
            db.DaoOrder.UpdateOrderData(order.Orderseq, order.Saleseq, order.Salecode, order.Ordersort, order.Ordercode, "2024-01-05 12:01:00", "", "", "", "",
                total, "00000", "점주", order.Originorderseq, 1);
            // Status 0 is a queued upload that has not yet been sent.
            db.DaoUploadData.InsertUploadData("1234567890", order.Ordercode, string.Empty, 0);

            Order saved = db.DaoOrder.GetOrderInfo(order.Ordercode);
            Assert.Equal(1, saved.Status);
            Assert.Equal(total, saved.Ordertotalprice);
            Assert.Empty(db.DaoOrder.GetWaitOrderDataListUsingSaleSeq(1, "S1"));
            // One order exists on this date, so the next receipt number follows 1.
            Assert.Equal(1, db.DaoOrder.ReceiptnoOrderData(Saledate)); // PosMain continues the receipt numbers from here

            OrderPayment cash = db.DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode).Single();
            Assert.Equal(paymentseq, cash.Paymentseq);
            Assert.Equal((int)PayType.Cash, cash.Paymenttype);
            Assert.Equal(total, cash.Paymentprice);
            Assert.Equal(20000, cash.Getprice);

            Assert.Equal(new[] { "아메리카노", "2샷", "라떼" }, db.DaoOrderPrintRow.GetReceiptPrintRowList(order.Ordercode).OrderBy(r => r.Receiptrowno).Select(r => r.Rowname).ToArray());
            Assert.Equal(new[] { "아메리카노", "라떼" }, db.DaoOrderProduct.GetReceiptProdcuctList(order.Ordercode).Select(p => p.Productname).ToArray());
            Assert.Equal("샷", db.DaoOrderOption.GetReceiptOptionList(order.Ordercode).Single().Optionname);
            OrderOptionDetail detail = db.DaoOrderOptionDetail.GetReceiptOptionDetailList(order.Ordercode).Single();
            Assert.Equal("2샷", detail.Optiondetailname); // the chosen detail, not the option's first
            Assert.Equal(500, detail.Orderoptiondetailprice);

            UploadData queued = db.DaoUploadData.GetUploadList().Single();
            Assert.Equal(order.Ordercode, queued.Ordercode);
            Assert.Equal(0, queued.Status);
        }

        // Leaving the payment screen unpaid (BackCommand): the temp order is deleted and its receipt number given back;
        // DeleteTempOrderData only ever deletes an order still in the hold state.
        [Fact]
        public void LeavingPaymentUnpaidDeletesOnlyTheTempOrder()
        {
            SQLite db = PosDatabase.Fresh();
            Order paid = MakeTempOrder(db, 1, 5000);
            // The first order is moved out of the hold state so that DeleteTempOrderData must skip
            // it.
            db.DaoOrder.UpdateStatusOrderData(paid.Orderseq, (int)OrderStatus.Normal);
            Order temp = MakeTempOrder(db, 2, 5000);

            db.DaoOrder.DeleteTempOrderData(temp.Orderseq);
            db.DaoOrder.DeleteTempOrderData(paid.Orderseq);

            Assert.Equal(new[] { paid.Ordercode }, db.DaoOrder.GetOrderListAll().Select(o => o.Ordercode).ToArray());
            // Only the paid order is left, so receipt number 2 is free again.
            Assert.Equal(1, db.DaoOrder.ReceiptnoOrderData(Saledate));
        }

        // NiceCatHandler.ReqParser reads each field of the terminal's answer by its place between FS separators;
        // an answer shorter than the field asked for gives "" (ReqParser then shows the error instead of saving).
        [Fact]
        public void NiceAnswerFieldsAreReadByTheirPlace()
        {
            const char FS = (char)0x1C;
            // There are fifteen fields, 0 to 14, joined by the ASCII file separator. The trailing
            // space in field 7 must come back as is.
            string answer = string.Join(FS.ToString(), new[] { "\u0002D1", "A", "0000", "", "240105120130", "", "", "30012345 ", "", "PRT", "01", "", "", "1234-56**-****-7890", "00" });
            var nice = new NiceCatHandler();

            Assert.Equal("A", nice.GetData(1, answer));
            Assert.Equal("240105120130", nice.GetData(4, answer));
            Assert.Equal("30012345 ", nice.GetData(7, answer));
            Assert.Equal("1234-56**-****-7890", nice.GetData(13, answer));
            Assert.Equal("00", nice.GetData(14, answer));
            // Field 17 is past the last field and gives "", not an exception.
            Assert.Equal("", nice.GetData(17, answer));
        }

        // A cash receipt added afterwards (UCPay_CashReceiptPopup.UpdateData) lands on the sale's cash payment only:
        // not on a card payment, nor on a cash payment already cancelled.
        [Fact]
        public void CashReceiptAddedLaterGoesOnlyOnAnActiveCashPayment()
        {
            SQLite db = PosDatabase.Fresh();
            Order order = MakeTempOrder(db, 1, 15000);
            int cashseq = AddPayment(db, DefaultCash(order, 10000, 0));
            int cancelledseq = AddPayment(db, DefaultCash(order, 3000, 0));
            // This marks the payment cancelled. The status check in the split-payment test shows
            // it as 3.
            db.DaoOrderPayment.UpdateStautsOrderPaymentData(cancelledseq);
            int cardseq = AddPayment(db, new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = (int)PayType.Card, Paymentstring = "", Paymentprice = 5000,
                Paymentconfirmno = "30000001", Paymentconfirmdate = "20240105", Cardname = "신한", Cardno = "1234-****", Status = 1, Add_date = "2024-01-05 12:01:00"
            });

            foreach (int seq in new[] { cashseq, cancelledseq, cardseq })
            {
                // The update is tried on all three payments, but only the active cash payment
                // takes the receipt.
                db.DaoOrderPayment.UpdatePayMentCashReceiptAddData(seq, order.Orderseq, order.Ordercode, "010-****-5678", "70000001", "20240105", "CAT1", "");
            }

            var payments = db.DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode).ToDictionary(p => p.Paymentseq);
            Assert.Equal("010-****-5678", payments[cashseq].Cardno);
            Assert.Equal("70000001", payments[cashseq].Paymentconfirmno);
            // The cancelled cash payment keeps the empty card number DefaultCash gave it.
            Assert.Equal("", payments[cancelledseq].Cardno);
            Assert.Equal("1234-****", payments[cardseq].Cardno);
            Assert.Equal("30000001", payments[cardseq].Paymentconfirmno);
        }

        // The payment DLL's MQ message PAYMENTDONEBYCUST without an accept flag (MqMessageJsonDecidesHowAWebOrderIsHandled reads its kinds) is a 모든페이
        // payment and goes to OrderPage.HandlePopup (amounts read with CostTexttoPrice). The payment row keeps the pay order
        // number that a later cancel sends back to the DLL.
        [Fact]
        public void TellezaPaymentMessageIsRecordedWithItsPayOrderNumber()
        {
            // Amounts arrive as text. CostTexttoPrice turns "14000.00" into 14000 and "00" into 0.
            var payment = Newtonsoft.Json.JsonConvert.DeserializeObject<MqMessage>(
                "{\"messageType\":\"6\",\"orderSeq\":\"P20240105001\",\"amount\":\"14000.00\",\"installment\":\"00\",\"approvalNo\":\"12345678\",\"approvalDate\":\"20240105\",\"finName\":\"모든페이\",\"maskedCardNo\":\"\"}");
            SQLite db = PosDatabase.Fresh();
            Order order = MakeTempOrder(db, 1, 14000);
            AddPayment(db, new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = (int)PayType.TelleZa, Paymentstring = "",
                Paymentprice = CommonUtil.CostTexttoPrice(payment.amount), Paymentinstallment = CommonUtil.CostTexttoPrice(payment.installment),
                Paymentconfirmno = payment.approvalNo, Paymentconfirmdate = payment.approvalDate, Originconfirmno = "", Originconfirmdate = "",
                Cardname = payment.finName, Cardno = "", Catid = "", Status = 1, Payorderseq = payment.orderSeq, Add_date = "2024-01-05 12:01:00"
            });

            OrderPayment saved = db.DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode).Single();
            Assert.Equal((int)PayType.TelleZa, saved.Paymenttype);
            Assert.Equal((14000, 0), (saved.Paymentprice, saved.Paymentinstallment));
            // The pay order number must survive, because a later cancel is sent back with it.
            Assert.Equal("P20240105001", saved.Payorderseq);
            Assert.Equal("12345678", saved.Paymentconfirmno);
        }

        // Split payment (UCPay_Complex): card 6,000 and cash 4,000; the cash part is cancelled (original marked 3, a minus
        // row in state 2) and paid again with another payment type (UCPay_ETC lists tbl_otherpay rows in use, not deleted).
        [Fact]
        public void SplitPaymentPartIsCancelledAndPaidAgainWithAnotherType()
        {
            SQLite db = PosDatabase.Fresh();
            db.DaoOtherPay.InsertOtherPayInfo(new OtherPayModel { OtherPayName = "상품권", UseFlag = 1 });
            db.DaoOtherPay.InsertOtherPayInfo(new OtherPayModel { OtherPayName = "쿠폰", UseFlag = 0 });
            var voucher = new OtherPayModel { OtherPayName = "포인트", UseFlag = 1 };
            voucher.OtherPaySeq = db.DaoOtherPay.InsertOtherPayInfo(voucher);
            voucher.DeleteFlag = 1;
            db.DaoOtherPay.UdateOtherPayInfo(voucher);
            // 쿠폰 (not in use) and 포인트 (deleted) are left out. 기타매출 is listed first although this
            // test never inserts it.
            Assert.Equal(new[] { "기타매출", "상품권" }, db.DaoOtherPay.GetNotDeleteAndUseOtherPayInfo().Select(o => o.OtherPayName).ToArray()); // 기타매출: seeded by initTable

            Order order = MakeTempOrder(db, 1, 10000);
            AddPayment(db, new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = (int)PayType.Card, Paymentstring = "", Paymentprice = 6000,
                Paymentconfirmno = "30000001", Paymentconfirmdate = "20240105", Cardname = "신한", Cardno = "1234-****", Status = 1, Add_date = "2024-01-05 12:01:00"
            });
            int cashseq = AddPayment(db, DefaultCash(order, 4000, 0));

            // MakeMinusPaymentItem
            db.DaoOrderPayment.UpdateStautsOrderPaymentData(cashseq);
            // The minus row carries -4,000 in state 2, so the cancelled part nets to zero beside
            // the original in state 3.
            AddPayment(db, new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = 0, Paymentprice = -4000, Paymentconfirmno = "", Paymentconfirmdate = "",
                Cardno = "", Cardname = "", Catid = "", Status = 2, Add_date = "2024-01-05 12:02:00"
            });
            // MakeOrderPayMentOther
            AddPayment(db, new OrderPayment
            {
                Orderseq = order.Orderseq, Ordercode = order.Ordercode, Paymenttype = (int)PayType.Other, Paymentstring = "상품권", Paymentprice = 4000,
                Paymentconfirmno = "", Originconfirmno = "", Originconfirmdate = "", Cardname = "", Cardno = "", Catid = "", Status = 1, Add_date = "2024-01-05 12:03:00"
            });

            var payments = db.DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode);
            // By sequence: the card stays 1, the cancelled cash is 3, the minus row is 2, and the
            // replacement is 1.
            Assert.Equal(new[] { 1, 3, 2, 1 }, payments.OrderBy(p => p.Paymentseq).Select(p => p.Status).ToArray());
            Assert.Equal("상품권", payments.Single(p => p.Paymenttype == (int)PayType.Other).Paymentstring);
        }

        // Held orders at the POS counter (선결제 보류 → fnSaveWaitList with table 0). "대기 주문" (UCOrder_KeepOrder) lists
        // the table's waiting rows, newest first; loading one back (UCOrder_KeepOrderDetailPopup) marks it taken (1).
        // The rows are put in by DaoOrderWait.SetOrderWaitListInfo (as a download restores them): InsertOrderWaitInfo reads
        // TableInfo.TotalPrice, which sums OrderMenuModel (a WPF-holding type), and the AES text comes from PosMain (a Window).
        [Fact]
        public void HeldOrdersAreListedUntilLoadedBack()
        {
            SQLite db = PosDatabase.Fresh();
            // Rows are written with their sequences and statuses as given, as a download restores
            // them.
            db.DaoOrderWait.SetOrderWaitListInfo(new List<OrderWait>
            {
                new OrderWait { OrderWaitSeq = 1, TableSeq = 0, Status = 0, SalesList = "first", TotalPrice = 5000 },
                new OrderWait { OrderWaitSeq = 2, TableSeq = 0, Status = 0, SalesList = "second", TotalPrice = 9000 },
            });

            // Both held rows have TableSeq 0, which a new TableInfo matches.
            var held = db.DaoOrderWait.GetWaitSalesListByTableSeq(new TableInfo());
            // Newest first: sequence 2 comes before 1.
            Assert.Equal(new[] { "second", "first" }, held.Select(w => w.SalesList).ToArray());
            Assert.Equal(9000, held[0].TotalPrice);

            db.DaoOrderWait.UpdateOrderWaitStatusByOrderWait(held[0], "1");

            Assert.Equal(new[] { "first" }, db.DaoOrderWait.GetWaitSalesListByTableSeq(new TableInfo()).Select(w => w.SalesList).ToArray());
        }

        // Paying a table that has no open wait row (OrderPage → CallUpdateStatusWaitOrderRow(table, "1", "", 0)) leaves the
        // table's finished rows as they were uploaded.
        [Fact]
        public void ClosingATableLeavesItsFinishedWaitRowsAlone()
        {
            SQLite db = PosDatabase.Fresh();
            db.DaoOrderWait.SetOrderWaitListInfo(new List<OrderWait> { new OrderWait { OrderWaitSeq = 1, TableSeq = 2, Status = 1, SalesList = "paid", TotalPrice = 7000 } });

            // Table 2 has no open row. Its finished row must keep its sales list and total.
            db.DaoOrderWait.UpdateOrderWaitStatusByOrderWaitSeq(2, "1", "", 0);

            OrderWait finished = db.DaoOrderWait.GetOrderWaitAll().Single();
            Assert.Equal(("paid", 7000), (finished.SalesList, finished.TotalPrice));
        }

        // UCSoldoutSelect marks a product and an option detail sold out with the models it read, keeping every other
        // column; the order screen then reads them sold out (ActionItemClick ignores a sold-out product, the option panel
        // disables the detail) and the returned rows are what UploadPOSProductTable / UploadPOSOptiondetailTable send.
        [Fact]
        public void SoldOutProductAndOptionDetailKeepTheirDataAndShowSoldOutOnTheOrderScreen()
        {
            SQLite db = PosDatabase.Fresh();
            var menu = new Menu(db);

            Product p = db.DaoProduct.GetNotDeleteCategoryProductInfo(menu.Drinks).Single(x => x.ProductName == "라떼");
            // Every column is copied from the row just read, so the update changes only
            // SoldoutFlag and leaves the rest as stored.
            var latte = new ProductModel
            {
                ProductSeq = p.ProductSeq, CategorySeq = p.CategorySeq, CategoryCode = p.CategoryCode, ProductCode = p.ProductCode, ProductName = p.ProductName,
                ProductPrice = p.ProductPrice, TaxStatus = p.TaxStatus, ProductSort = p.ProductSort, AddDate = p.Add_date, ModDate = p.Mod_date,
                UseFlag = p.Useflag, SoldoutFlag = p.Soldoutflag, DeleteFlag = p.Deleteflag,
            };
            latte.SoldoutFlag = 1;
            // The update returns the stored rows, and these are what the product upload sends.
            Product uploaded = db.DaoProduct.UdateProductInfo(latte).Single();
            Assert.Equal(1, uploaded.Soldoutflag);

            // The detail model comes from the full option read, so its other fields are the stored
            // ones when it is written back.
            ProductOptionDetailModel twoShots = db.DaoOption.GetAllOptionInfo().SelectMany(o => o.OptionDetails).Single(d => d.OptionDetailSeq == menu.TwoShotsSeq);
            twoShots.OptiondetailSoldoutFlag = 1;
            db.DaoOptionDetail.UdateProductOptionDetailInfo(twoShots);
            ProductOptionDetail uploadedDetail = db.DaoOptionDetail.SelectOptionDetailSeq(menu.TwoShotsSeq);
            Assert.Equal(1, uploadedDetail.Optiondetailsoldoutflag);

            var products = db.DaoProduct.GetAllProductOptionInfo();
            ProductModel onScreenLatte = products.Single(x => x.ProductName == "라떼");
            Assert.Equal(1, onScreenLatte.SoldoutFlag);
            Assert.Equal(5000, onScreenLatte.ProductPrice);
            Assert.Equal(p.ProductCode, onScreenLatte.ProductCode);
            Assert.Equal(0, products.Single(x => x.ProductName == "아메리카노").SoldoutFlag);

            var details = products.Single(x => x.ProductName == "아메리카노").Options.Single().OptionDetails;
            // Sold-out is per detail: 1샷 stays available, and the details keep their order and
            // price.
            Assert.Equal(new[] { 0, 1 }, details.Select(d => d.OptiondetailSoldoutFlag).ToArray());
            Assert.Equal(new[] { "1샷", "2샷" }, details.Select(d => d.OptionDetailName).ToArray());
            Assert.Equal(500, details[1].OptionDetailPrice);
        }
    }
}
