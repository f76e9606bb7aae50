/*
 * Replays the settings screens' Dao calls, in screen order, against a fresh POS database, then
 * reads the rows back as the screens and uploads would see them. Each fact starts from
 * PosDatabase.Fresh(), so assigned codes begin at the first number and sort numbers start at 1.
 * The download facts serialize what an upload sends, read it back as the server's answer type, and
 * feed it into a second fresh database through the Set…ListInfo methods. The order download runs
 * inside a PosConfig start, so the copied configuration and the local server on port 18080 are
 * live for LoginTests.Send.
 */
using System.Collections.Generic;
using System.Linq;
using EVTELIN.Common.Utility;
using Newtonsoft.Json;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Xunit;
using static Veldevel.ServerAPI.ServerAPIClass;

namespace Veldevel.Tests
{
    /// <summary>
    /// Settings and master data (SystemConfig's tabs), where their path runs through the Daos: each test follows the
    /// screen's own sequence of Dao calls on the POS database (PosDatabase.Fresh()) and checks the rows it writes and
    /// the rows it hands to the upload. ServerAPIHandler's senders name WPF types: the uploads and downloads go to the
    /// stand-in server through LoginTests.Send, and the answers are fed to the Daos as the download callbacks do.
    /// </summary>
    public class ProductSettingTests
    {
        // 상품 등록(UCProductAddPopup.btnSave → fnOptionSave): 상품과 옵션·옵션상세·링크가 코드를 받아 저장되고, 수정 화면
        // (GetProductOptionInfo)이 그 옵션을 다시 읽는다. 같은 옵션(같은 해시)을 쓰는 두 번째 상품은 해시로 찾은 옵션에 링크만 더한다.
        // (fnOptionSave는 화면의 옵션 항목(WPF)을 돌며 갈래를 정하므로, 여기서는 그 갈래마다 부르는 Dao를 차례로 부른다.)
        [Fact]
        public void ProductIsSavedWithItsOptionsAndASharedOptionIsOnlyLinked()
        {
            SQLite db = PosDatabase.Fresh();
            // InsertCategoryInfo returns only the new sequence, so the code is read back with
            // GetCategoryInfo. The CategoryModel passed to InsertProductInfo carries both values,
            // and the product assertions expect both to be copied onto the product.
            int coffeeSeq = db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = "커피", UseFlag = 1 });
            var coffee = new CategoryModel { CategorySeq = coffeeSeq, CategoryCode = db.DaoCategory.GetCategoryInfo(coffeeSeq).Single().CategoryCode };
            Assert.Equal("C00001", coffee.CategoryCode);

            // InsertProductInfo returns the stored row. The tuple checks the assigned product
            // code, the category seq and code taken from the model, and sort 1 because this is the
            // category's first product.
            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4500, UseFlag = 1, TaxStatus = 1 }, coffee).Single();
            Assert.Equal(("P00001", coffeeSeq, "C00001", 1), (americano.ProductCode, americano.CategorySeq, americano.CategoryCode, americano.ProductSort));

            // The option has to be stored first, because the details and the product link refer to
            // the Optionseq and Optioncode of the returned row.
            ProductOption shot = db.DaoOption.InsertProductOptionInfo(new ProductOptionModel { OptionName = "샷", OptionType = 0, OptionHash = "hash-shot" }).Single();
            // Each detail carries both the option's seq and its code. Details get their D codes in
            // insertion order, so this one becomes D00001 and the next D00002, as the edit-screen
            // check expects.
            db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = shot.Optionseq, OptionCode = shot.Optioncode, OptionDetailName = "샷 추가", OptionDetailPrice = 500 });
            db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = shot.Optionseq, OptionCode = shot.Optioncode, OptionDetailName = "연하게", OptionDetailPrice = 0 });
            // The link insert returns the link row's own sequence, and
            // GetSelectProductOptionLinkInfo uses it to confirm the link points back at the
            // product.
            int poseq = db.DaoProductOptionLink.InsertProductOptionLinkInfo(americano.ProductSeq, shot.Optionseq);
            Assert.Equal(americano.ProductSeq, db.DaoProductOptionLink.GetSelectProductOptionLinkInfo(poseq).Single().Productseq);

            // Only ProductSeq is set on the model. The product comes back with its options nested
            // and each option's details nested inside it, which is the shape the edit popup reads.
            ProductOptionModel edited = db.DaoProduct.GetProductOptionInfo(new ProductModel { ProductSeq = americano.ProductSeq }).Single().Options.Single();
            Assert.Equal((shot.Optionseq, "O00001", "샷"), (edited.OptionSeq, edited.OptionCode, edited.OptionName));
            // Joining name, price and code per detail checks all three fields and their order in
            // one comparison.
            Assert.Equal(new[] { "샷 추가:500:D00001", "연하게:0:D00002" },
                edited.OptionDetails.Select(d => d.OptionDetailName + ":" + d.OptionDetailPrice + ":" + d.OptionDetailCode));

            // A second product in the same category gets sort 2, one past the first.
            Product latte = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "라떼", ProductPrice = 5000, UseFlag = 1, TaxStatus = 1 }, coffee).Single();
            Assert.Equal(2, latte.ProductSort);
            // The shared option is found by its hash rather than inserted again, so only a link
            // row is added and the option table still holds one row.
            db.DaoProductOptionLink.InsertProductOptionLinkInfo(latte.ProductSeq, db.DaoOption.GetOptionInfoByHash("hash-shot").Single().Optionseq);
            Assert.Single(db.DaoOption.GetAllTableOptionInfo());
            // 옵션관리의 "사용상품"
            Assert.Equal(new[] { "아메리카노", "라떼" }, db.DaoProduct.GetProductInfoByOptionSeq(shot.Optionseq.ToString()).Select(p => p.ProductName));
        }
    }

    /// <summary>
    /// Every screen loads its own copy of the system row before any save and then writes only its
    /// own columns. The final read shows that no later save wrote a stale copy's values back over
    /// an earlier one.
    /// </summary>
    public class SalesSettingTests
    {
        // 마감시간·돈통·매장유형, 머리말·꼬리말: 화면마다 자기 열만 쓰므로, 먼저 열어 둔 다른 화면의 저장이 앞선 저장을 되돌리지 않는다.
        [Fact]
        public void EachSettingsScreenSavesItsOwnColumnsOfTheSystemRow()
        {
            SQLite db = PosDatabase.Fresh();
            // These two copies are taken before the finish-time saves run. If the cash drawer or
            // shop type setter wrote the whole row, the auto-finish flag and time would come back
            // as their original values.
            POSSystem drawerScreen = db.DaoSystem.GetPOSSystemInfo();
            POSSystem shopTypeScreen = db.DaoSystem.GetPOSSystemInfo();

            // UCFinishTimeSetting: 토글과 Enter
            POSSystem finishScreen = db.DaoSystem.GetPOSSystemInfo();
            // The flag and the time are saved by separate calls on the same object, one for the
            // toggle and one for Enter.
            finishScreen.Autofinishflag = 1;
            db.DaoSystem.SetPOSSystemAutoFinishFlag(finishScreen);
            finishScreen.Autofinishtime = "23:30";
            db.DaoSystem.SetPOSSystemAutoFinishTime(finishScreen);

            // UCCashDrawerSetting.SaveButton_Click
            drawerScreen.Cashdrawerflag = 1;
            drawerScreen.Cashdrawerport = "COM3";
            drawerScreen.Cashdrawerbaudrate = "9600";
            db.DaoSystem.SetPOSSystemCashDrawerInfo(drawerScreen);

            // UCShopTypeSetting.RadioButton_Click: 후불
            shopTypeScreen.Shoptype = 1;
            db.DaoSystem.SetPOSSystemShopType(shopTypeScreen);

            // UCPrintHeaderSetting / UCPrintFooterSetting
            db.DaoSystem.SetPOSSystemHeader("벨데벨 카페", "123-45-67890", "홍길동", "02-123-4567", "서울 마포구");
            // The header and footer setters take plain values rather than a POSSystem, so no
            // screen's copy is involved in them.
            db.DaoSystem.SetPOSSystemFooter("원두: 에티오피아산");

            // A single read after all the saves. The columns asserted below each come from a
            // different screen.
            POSSystem saved = db.DaoSystem.GetPOSSystemInfo();
            Assert.Equal(1, saved.Autofinishflag);
            Assert.Equal("23:30", saved.Autofinishtime);
            Assert.Equal(1, saved.Cashdrawerflag);
            Assert.Equal("COM3", saved.Cashdrawerport);
            Assert.Equal("9600", saved.Cashdrawerbaudrate);
            Assert.Equal(1, saved.Shoptype);
            Assert.Equal("벨데벨 카페", saved.Businessnamestring);
            Assert.Equal("123-45-67890", saved.Businessnostring);
            Assert.Equal("홍길동", saved.Businessownerstring);
            Assert.Equal("02-123-4567", saved.Businesstelnostring);
            Assert.Equal("서울 마포구", saved.Businessaddressstring);
            Assert.Equal("원두: 에티오피아산", saved.Foodsourcestring);
            // No screen touched Systemname, so it keeps the value the fresh database starts with.
            Assert.Equal("포스01", saved.Systemname);
        }
    }

    /// <summary>
    /// Covers the two form types, 0 for the receipt and 1 for the order sheet. An update is
    /// identified by Printformseq together with the form type, so a row is only changed when its
    /// seq and its own type match.
    /// </summary>
    public class PrintFormSettingTests
    {
        // 출력물 본문: 영수증·주문서 양식은 각자의 항목을 순번 순으로 보이고, 저장은 그 양식의 그 항목만 바꾼다(PosMain.PrintformListSetting이 읽는 전체 목록).
        [Fact]
        public void PrintBodyListsEachFormsItemsInOrderAndSavingChangesOnlyThatItem()
        {
            SQLite db = PosDatabase.Fresh();
            // These are the fresh database's items for each form, in the order GetPrintFormsInfo
            // returns them. On the order sheet, detail type 2 comes before 0, so the order is not
            // numeric.
            Assert.Equal(new[] { 0, 4, 5, 6, 7 }, db.DaoPrintForm.GetPrintFormsInfo(0).Select(p => p.Printformdetailtype));
            Assert.Equal(new[] { 1, 2, 0, 3 }, db.DaoPrintForm.GetPrintFormsInfo(1).Select(p => p.Printformdetailtype));

            // UCPrintBodySetting.Button_Click: 영수증 상품내역을 굵게·세로확대, 주문서 테이블번호를 끔
            PrintForm receiptProducts = db.DaoPrintForm.GetPrintFormsInfo(0).First();
            // The update sends every column (use, bold, font size), so all values the row should
            // keep are passed again, not only the changed ones.
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = receiptProducts.Printformseq, Printformtype = 0, Printformdetailtype = 0, Useflag = 1, Boldflag = 1, Fontsize = 2 });
            // The order sheet's item is found by its detail type rather than its position, because
            // that form's list is not in detail-type order.
            PrintForm orderTable = db.DaoPrintForm.GetPrintFormsInfo(1).Single(p => p.Printformdetailtype == 2);
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = orderTable.Printformseq, Printformtype = 1, Printformdetailtype = 2, Useflag = 0, Boldflag = 0, Fontsize = 0 });
            // 다른 양식의 같은 순번으로는 바뀌지 않는다
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = receiptProducts.Printformseq, Printformtype = 1, Printformdetailtype = 0, Useflag = 0, Boldflag = 0, Fontsize = 3 });

            // Both forms are read in one list, so the assertions can check rows of either type
            // together.
            List<PrintForm> all = db.DaoPrintForm.GetPrintFormsInfoAll();
            PrintForm products = all.Single(p => p.Printformseq == receiptProducts.Printformseq);
            // The receipt row keeps the values of its own update. The later update that carried
            // the order sheet's type with this row's seq left it unchanged.
            Assert.Equal((1, 1, 2), (products.Useflag, products.Boldflag, products.Fontsize));
            Assert.Equal(0, all.Single(p => p.Printformseq == orderTable.Printformseq).Useflag);
            // The forms have five and four items, nine in all. With the order sheet's table item
            // switched off, eight in use means every other item stayed on, and a single bold row
            // means only the receipt products row is bold.
            Assert.Equal(8, all.Count(p => p.Useflag == 1));
            Assert.Equal(1, all.Count(p => p.Boldflag == 1));
        }
    }

    /// <summary>
    /// Download paths: answers shaped like the server's replies are written into the Daos the same
    /// way the download callbacks write them.
    /// </summary>
    public class PosDownloadTests
    {
        // 상품 다운로드: 업로드가 보낸 상품 테이블들을 서버가 그대로 돌려줄 때, DownloadPOSProduct의 콜백이 다른 POS의 Dao에 넣은 결과가
        // 판매 화면의 상품·옵션과 같다. 다시 받아도 행이 늘지 않는다(INSERT OR REPLACE).
        [Fact]
        public void ProductDownloadLandsWhatTheUploadSentInTheDaos()
        {
            SQLite db = PosDatabase.Fresh();
            int categorySeq = db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = "커피", UseFlag = 1 });
            Category category = db.DaoCategory.GetCategoryInfo(categorySeq).Single();
            Product product = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4500, UseFlag = 1, TaxStatus = 1 },
                new CategoryModel { CategorySeq = category.CategorySeq, CategoryCode = category.CategoryCode }).Single();
            var option = new ProductOptionModel { OptionName = "샷", OptionHash = "hash-shot" };
            ProductOption saved = db.DaoOption.InsertProductOptionInfo(option).Single();
            // Two details are added under the one option, so the download must carry both and keep
            // them apart by code.
            foreach (var (name, price) in new[] { ("샷 추가", 500), ("연하게", 0) })
            {
                db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = saved.Optionseq, OptionCode = saved.Optioncode, OptionDetailName = name, OptionDetailPrice = price });
            }
            db.DaoProductOptionLink.InsertProductOptionLinkInfo(product.ProductSeq, saved.Optionseq);
            // Snapshot of products with their options and details nested, reduced to codes, names
            // and prices. Row sequences and dates therefore take no part in the comparison with
            // the downloaded copy.
            string expected = JsonConvert.SerializeObject(db.DaoProduct.GetAllProductOptionInfo().Select(p => new { p.ProductCode, p.ProductName, p.ProductPrice, p.CategoryCode, Options = p.Options.Select(o => new { o.OptionCode, o.OptionName, Details = o.OptionDetails.Select(d => d.OptionDetailCode + d.OptionDetailName + d.OptionDetailPrice) }) }));

            // 업로드가 보내는 목록 (DeleteAndUploadProductTableAll과 같은 Dao 조회), 서버가 그 목록을 돌려준다
            string answer = JsonConvert.SerializeObject(new SV_REQ_15
            {
                CategoryList = db.DaoCategory.GetAllCategoryInfo(),
                ProductList = db.DaoProduct.GetAllProductInfo(),
                OptionList = db.DaoOption.GetAllTableOptionInfo(),
                OptiondetailList = db.DaoOptionDetail.GetOptionDetailList(),
                ProductoptionlinkList = db.DaoProductOptionLink.GetAllProductOptionLinkInfo()
            });

            // A second fresh database takes the download, so nothing from the first reaches it
            // except the answer string.
            db = PosDatabase.Fresh();
            // The answer is applied twice. The counts checked afterwards stay at one category, two
            // details and one link, so a repeated download replaces rows instead of adding them.
            for (int i = 0; i < 2; i++)
            {
                // ServerSendCallAsync가 응답을 읽고, DownloadPOSProduct의 콜백이 Dao에 넣는다
                SV_RES_27 res = JsonConvert.DeserializeObject<SV_RES_27>(answer);
                db.DaoCategory.SetCategoryListInfo(res.CategoryList);
                db.DaoProduct.SetProductListInfo(res.ProductList);
                db.DaoOption.SetOptionListInfo(res.OptionList);
                db.DaoOptionDetail.SetOrderOptionDetailListInfo(res.OptiondetailList);
                db.DaoProductOptionLink.SetProductOptionLinkListInfo(res.ProductoptionlinkList);
            }

            // Uses the same projection as the snapshot taken before the download, so the two JSON
            // strings can be compared as text.
            string downloaded = JsonConvert.SerializeObject(db.DaoProduct.GetAllProductOptionInfo().Select(p => new { p.ProductCode, p.ProductName, p.ProductPrice, p.CategoryCode, Options = p.Options.Select(o => new { o.OptionCode, o.OptionName, Details = o.OptionDetails.Select(d => d.OptionDetailCode + d.OptionDetailName + d.OptionDetailPrice) }) }));
            Assert.Equal(expected, downloaded);
            // The second detail's code, name and price are concatenated with no separator; here
            // the price is 0.
            Assert.Contains("D00002연하게0", downloaded);
            // The repeated download leaves exactly one category.
            Assert.Single(db.DaoCategory.GetNotDeleteAndUseCategoryInfo());
            Assert.Equal(2, db.DaoOptionDetail.GetOptionDetailList().Count);
            Assert.Single(db.DaoProductOptionLink.GetAllProductOptionLinkInfo());
        }

        // 주문 다운로드(UCPOSUpDownSetting.MakeRequestUsingCondition → DownloadPOSOrder): 고른 기간의 주문과 그 상품만 받는다
        [Fact]
        public void OrderDownloadBringsTheOrdersOfTheChosenDaysOnly()
        {
            // The order download needs the POS configuration, so the work runs in a new AppDomain
            // started by PosConfig. A failure there returns as text and is rethrown as a test
            // failure. The lambda returns null only because Start takes a Func<object>.
            using (var pos = new PosConfig())
            {
                pos.Start(() => { OrdersOfChosenDays(); return null; });
            }
        }

        /// <summary>
        /// Runs inside the PosConfig start. It starts the local server, loads the POS settings,
        /// registers the POS, uploads three orders placed around one business day, then downloads
        /// only that day into a fresh database.
        /// </summary>
        private static void OrdersOfChosenDays()
        {
            using (var server = new PosServer.PosServer(18080))
            {
                // The server has to be listening before the settings are loaded and any request is
                // sent.
                server.Start();
                ConfigUtil.LoadPersonalizationPosSettings();
                SQLite db = PosDatabase.Fresh();
                LoginTests.Register(db, "1234");
                foreach (var (code, orderdate) in new[] { ("R1", "2026-12-09 23:50:00"), ("R2", "2026-12-10 12:00:00"), ("R3", "2026-12-11 00:10:00") })
                {
                    // Each order gets one product row carrying the same code, so the downloaded
                    // product can be matched to its order.
                    int seq = db.DaoOrder.InsertOrderData(1, "S1", 1, code, orderdate, "", "", "", "", 5000, "1", "관리자", 1, 0, "", 0, 0, "");
                    db.DaoOrderProduct.InsertOrderProductData(seq, code, "C1", "P1", "아메리카노", 5000, 1, 5000, 0, 1, "", 0);
                }
                // The upload must succeed first; otherwise the download below would have nothing
                // to filter.
                Assert.True(LoginTests.Send<SV_RES_17>(ServerAPIHandler.SERVERAPIName.API_UPLOAD_POSORDER,
                    new SV_REQ_17 { OrderList = db.DaoOrder.GetOrderListAll(), OrderproductList = db.DaoOrderProduct.GetReceiptProdcuctListAll() }).isSuccess());

                // Start and end are the same day in yyyyMMdd form. Only the noon order falls on
                // it, so the download leaves out the order just before midnight on the previous
                // day and the one just after midnight on the next day.
                var res = LoginTests.Send<SV_RES_30>(ServerAPIHandler.SERVERAPIName.API_DOWNLOAD_POSORDER, new SV_REQ_30 { startdate = "20261210", enddate = "20261210" });
                // A new fresh database holds only what the download writes.
                db = PosDatabase.Fresh();
                db.DaoOrder.SetOrderListInfo(res.OrderList);
                db.DaoOrderProduct.SetOrderProductListInfo(res.OrderproductList);

                // Only the order from the chosen day remains, and its single product row belongs
                // to it.
                Assert.Equal(new[] { "R2" }, db.DaoOrder.GetOrderListAll().Select(o => o.Ordercode));
                Assert.Equal("R2", db.DaoOrderProduct.GetReceiptProdcuctListAll().Single().Ordercode);
            }
        }

        // DownloadPOSOrderWait / DownloadPOSCardCpname: 받은 사전예약과 카드사명이 버려지지 않고 테이블에 남는다.
        [Fact]
        public void OrderWaitAndCardCompanyDownloadsLandInTheirTables()
        {
            SQLite db = PosDatabase.Fresh();
            // The JSON uses the server's lower-case field names. saleslist is itself a JSON string
            // and is stored as text, exactly as it arrived.
            var waits = JsonConvert.DeserializeObject<SV_RES_31>(@"{""resultCode"":""0000000"",""resultMsg"":""ok"",""OrderwaitList"":[
                {""orderwaitseq"":3,""tableseq"":2,""status"":0,""saleslist"":""[{\""P00001\"":2}]"",""totalprice"":9000,""add_date"":""2024-01-05 12:00:00"",""mod_date"":""2024-01-05 12:10:00""},
                {""orderwaitseq"":4,""tableseq"":5,""status"":1,""saleslist"":"""",""totalprice"":0,""add_date"":""2024-01-05 12:20:00"",""mod_date"":""2024-01-05 12:30:00""}]}");
            db.DaoOrderWait.SetOrderWaitListInfo(waits.OrderwaitList);

            // The fields come back under the model's own property names. The stored Mod_date is
            // the one from the answer, not the time the row was written.
            OrderWait open = db.DaoOrderWait.GetOrderWaitAll().Single(o => o.OrderWaitSeq == 3);
            Assert.Equal((2, 0, "[{\"P00001\":2}]", 9000, "2024-01-05 12:10:00"), (open.TableSeq, open.Status, open.SalesList, open.TotalPrice, open.Mod_date));
            // Only wait 3, with status 0, is returned by GetWaitSalesListByOrderDefer. Wait 4,
            // with status 1, is left out.
            Assert.Equal(new[] { 3 }, db.DaoOrderWait.GetWaitSalesListByOrderDefer().Select(o => o.OrderWaitSeq));

            var names = JsonConvert.DeserializeObject<SV_RES_26>(@"{""resultCode"":""0000000"",""CardcpnameList"":[
                {""cardcpnameseq"":1,""cardcpname"":""비씨카드"",""add_date"":""2024-01-05 09:00:00""},
                {""cardcpnameseq"":30,""cardcpname"":""토스카드"",""add_date"":""2024-01-05 09:00:00""}]}");
            // The fresh database already holds card company names, so the count is taken before
            // the download.
            int before = db.DaoCardCPName.GetCardCpNames().Count;
            db.DaoCardCPName.SetCardCpNameListInfo(names.CardcpnameList);

            List<CardCpname> cardNames = db.DaoCardCPName.GetCardCpNames();
            // Two names arrive but the count rises by one, so one of the two seqs already existed
            // and was replaced while the other was added.
            Assert.Equal(before + 1, cardNames.Count);
            Assert.Equal("비씨카드", cardNames.Single(c => c.Cardcpnameseq == 1).Cardcpname);
            Assert.Equal("토스카드", cardNames.Single(c => c.Cardcpnameseq == 30).Cardcpname);
        }
    }
}
