using System.Collections.Generic;
using System.Linq;
using EVTELIN.Common.Utility;
using Newtonsoft.Json;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.ViewModel.User;
using Xunit;
using static Veldevel.ServerAPI.ServerAPIClass;

namespace Veldevel.Tests
{
    /// <summary>
    /// Settings and master data (SystemConfig's tabs), where their path runs through the Daos: each test follows the
    /// screen's own sequence of Dao calls on the POS database (PosDatabase.Fresh()) and checks the rows it writes and
    /// the rows it hands to the upload. The uploads and downloads themselves (ServerAPIHandler) name WPF types and
    /// can't run under Mono; the download test feeds the server's answer to the Daos as the download callback does.
    /// </summary>
    public class ProductSettingTests
    {
        /// <summary>UCCategoryAddPopup.btnSave: the category row and the model UcProductSetting keeps for it.</summary>
        private static CategoryModel AddCategory(SQLite db, string name)
        {
            int seq = db.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = name, UseFlag = 1 });
            Category row = db.DaoCategory.GetCategoryInfo(seq).Single();
            return new CategoryModel { CategorySeq = row.CategorySeq, CategoryCode = row.CategoryCode, CategoryName = row.CategoryName, CategorySort = row.CategorySort, UseFlag = row.Useflag, DeleteFlag = row.Deleteflag };
        }

        /// <summary>UcProductSetting.GetProductList: the models the product list (and its edit, delete and sort) work on.</summary>
        private static List<ProductModel> ProductList(SQLite db, CategoryModel category)
        {
            return db.DaoProduct.GetNotDeleteCategoryProductInfo(category).Select(p => new ProductModel
            {
                ProductSeq = p.ProductSeq, CategorySeq = p.CategorySeq, CategoryCode = p.CategoryCode, ProductCode = p.ProductCode,
                ProductName = p.ProductName, ProductPrice = p.ProductPrice, TaxStatus = p.TaxStatus, ProductSort = p.ProductSort,
                AddDate = p.Add_date, ModDate = p.Mod_date, UseFlag = p.Useflag, SoldoutFlag = p.Soldoutflag, DeleteFlag = p.Deleteflag
            }).ToList();
        }

        private static ProductOptionModel Option(string name, params (string name, int price)[] details)
        {
            var option = new ProductOptionModel { OptionName = name, OptionType = 0 };
            foreach (var d in details)
            {
                option.OptionDetails.Add(new ProductOptionDetailModel { OptionDetailName = d.name, OptionDetailPrice = d.price });
            }
            return option;
        }

        /// <summary>
        /// UCProductAddPopup.fnOptionSave: the product's links are dropped (their seqs go to the server's delete list),
        /// each option is found by its hash or registered with its details, and linked to the product.
        /// Returns the deleted link seqs and the new link rows, as the popup hands them to ChangedUploadProductAll.
        /// </summary>
        private static (List<int> deleted, List<ProductOptionLink> links) SaveOptions(SQLite db, int productSeq, params (ProductOptionModel option, string hash)[] options)
        {
            List<int> deleted = db.DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByProductSeq(productSeq);
            db.DaoProductOptionLink.DeleteProductOptionLinkInfoBySeq(productSeq);
            var links = new List<ProductOptionLink>();
            foreach (var (option, hash) in options)
            {
                List<ProductOption> registered = db.DaoOption.GetOptionInfoByHash(hash);
                if (registered == null || registered.Count == 0)
                {
                    option.OptionHash = hash;
                    registered = db.DaoOption.InsertProductOptionInfo(option);
                    foreach (ProductOptionDetailModel detail in option.OptionDetails)
                    {
                        detail.OptionSeq = registered[0].Optionseq;
                        detail.OptionCode = registered[0].Optioncode;
                        detail.OptionDetailSeq = db.DaoOptionDetail.InsertProductOptionDetailInfo(detail);
                    }
                }
                int poseq = db.DaoProductOptionLink.InsertProductOptionLinkInfo(productSeq, registered[0].Optionseq);
                links.AddRange(db.DaoProductOptionLink.GetSelectProductOptionLinkInfo(poseq));
            }
            return (deleted, links);
        }

        // C1 상품 등록: 상품과 옵션·옵션상세·링크가 저장되고, 수정 화면(GetProductOptionInfo)이 그 옵션을 다시 읽는다.
        // 같은 옵션(같은 해시)을 쓰는 두 번째 상품은 옵션을 새로 만들지 않고 링크만 더한다.
        [Fact]
        public void ProductIsSavedWithItsOptionsAndASharedOptionIsOnlyLinked()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            Assert.Equal("C00001", coffee.CategoryCode);

            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4500, UseFlag = 1, TaxStatus = 1 }, coffee).Single();
            Assert.Equal("P00001", americano.ProductCode);
            Assert.Equal(coffee.CategorySeq, americano.CategorySeq);
            Assert.Equal("C00001", americano.CategoryCode);
            Assert.Equal(1, americano.ProductSort);

            var (deleted, links) = SaveOptions(db, americano.ProductSeq, (Option("샷", ("샷 추가", 500), ("연하게", 0)), "hash-shot"));
            Assert.Empty(deleted);
            ProductOptionLink link = links.Single();
            Assert.Equal(americano.ProductSeq, link.Productseq);

            ProductModel edited = db.DaoProduct.GetProductOptionInfo(ProductList(db, coffee).Single()).Single();
            ProductOptionModel shot = edited.Options.Single();
            Assert.Equal(link.Optionseq, shot.OptionSeq);
            Assert.Equal("O00001", shot.OptionCode);
            Assert.Equal("샷", shot.OptionName);
            Assert.Equal(new[] { "샷 추가:500:D00001", "연하게:0:D00002" },
                shot.OptionDetails.Select(d => d.OptionDetailName + ":" + d.OptionDetailPrice + ":" + d.OptionDetailCode));

            Product latte = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "라떼", ProductPrice = 5000, UseFlag = 1, TaxStatus = 1 }, coffee).Single();
            Assert.Equal(2, latte.ProductSort);
            SaveOptions(db, latte.ProductSeq, (Option("샷", ("샷 추가", 500), ("연하게", 0)), "hash-shot"));
            Assert.Single(db.DaoOption.GetAllTableOptionInfo());
            Assert.Equal(2, db.DaoOptionDetail.GetOptionDetailList().Count);
            // 옵션관리의 "사용상품"
            Assert.Equal(new[] { "아메리카노", "라떼" }, db.DaoProduct.GetProductInfoByOptionSeq(shot.OptionSeq.ToString()).Select(p => p.ProductName));
        }

        // C1 상품 수정: UdateProductInfo가 바뀐 행을 업로드용으로 돌려주고, 옵션 저장은 예전 링크를 지우고 그 순번을 삭제 목록으로 넘긴다.
        [Fact]
        public void EditingAProductReturnsTheChangedRowAndReplacesItsOptionLinks()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4500, UseFlag = 1, TaxStatus = 1 }, coffee).Single();
            var (_, oldLinks) = SaveOptions(db, americano.ProductSeq, (Option("샷", ("샷 추가", 500)), "hash-shot"), (Option("온도", ("ICE", 0)), "hash-ice"));

            ProductModel model = ProductList(db, coffee).Single();
            model.ProductName = "아이스 아메리카노";
            model.ProductPrice = 5000;
            model.TaxStatus = 0;
            Product changed = db.DaoProduct.UdateProductInfo(model).Single();
            Assert.Equal("아이스 아메리카노", changed.ProductName);
            Assert.Equal(5000, changed.ProductPrice);
            Assert.Equal(0, changed.TaxStatus);
            Assert.Equal("P00001", changed.ProductCode);

            var (deleted, links) = SaveOptions(db, americano.ProductSeq, (Option("온도", ("ICE", 0)), "hash-ice"));
            Assert.Equal(oldLinks.Select(l => l.Poseq), deleted);
            Assert.DoesNotContain(links.Single().Poseq, deleted);
            Assert.Equal(new[] { "온도" }, db.DaoProduct.GetProductOptionInfo(model).Single().Options.Select(o => o.OptionName));
        }

        // C1 카테고리 삭제(소프트): 카테고리와 그 상품은 deleteflag 1로 남아 업로드되고, 목록에서 빠지며, 상품의 옵션 링크는 지워진다.
        [Fact]
        public void DeletingACategorySoftDeletesItAndItsProductsAndDropsTheirLinks()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            CategoryModel tea = AddCategory(db, "차");
            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", ProductPrice = 4500, UseFlag = 1 }, coffee).Single();
            var (_, links) = SaveOptions(db, americano.ProductSeq, (Option("샷", ("샷 추가", 500)), "hash-shot"));

            // UcProductSetting.btnCategoryDel_Click
            coffee.DeleteFlag = 1;
            db.DaoCategory.UdateCategoryInfo(coffee);
            var changedProducts = new List<Product>();
            var deletedLinks = new List<int>();
            foreach (ProductModel product in ProductList(db, coffee))
            {
                product.DeleteFlag = 1;
                changedProducts.AddRange(db.DaoProduct.UdateProductInfo(product));
                deletedLinks.AddRange(db.DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByProductSeq(product.ProductSeq));
                db.DaoProductOptionLink.DeleteProductOptionLinkInfoBySeq(product.ProductSeq);
            }
            List<Category> uploadedCategory = db.DaoCategory.GetCategoryInfo(coffee.CategorySeq);

            Assert.Equal(1, changedProducts.Single().Deleteflag);
            Assert.Equal(links.Select(l => l.Poseq), deletedLinks);
            Assert.Equal(1, uploadedCategory.Single().Deleteflag);
            Assert.Equal(new[] { "차" }, db.DaoCategory.GetNotDeleteCategoryInfo().Select(c => c.CategoryName));
            Assert.Equal(2, db.DaoCategory.GetAllCategoryInfo().Count);
            Assert.Empty(db.DaoProduct.GetNotDeleteCategoryProductInfo(coffee));
            Assert.Empty(db.DaoProductOptionLink.GetAllProductOptionLinkInfo());
        }

        // C1 순서변경: 카테고리·상품 순서 편집의 저장이 바뀐 순서만 다시 쓰고, 목록이 그 순서로 나온다. 상품 순서는 카테고리마다 1부터.
        [Fact]
        public void SortEditsReorderCategoriesAndTheProductsOfACategory()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            AddCategory(db, "차");
            CategoryModel dessert = AddCategory(db, "디저트");
            db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", UseFlag = 1 }, coffee);
            Assert.Equal(3, dessert.CategorySort);

            // UCCategorySortEditPopup.btnSave: 디저트를 맨 위로
            List<CategoryModel> sorted = db.DaoCategory.GetNotDeleteCategoryInfo()
                .Select(c => new CategoryModel { CategorySeq = c.CategorySeq, CategoryCode = c.CategoryCode, CategoryName = c.CategoryName, CategorySort = c.CategorySort, UseFlag = c.Useflag })
                .OrderBy(c => c.CategoryName == "디저트" ? 0 : 1).ToList();
            int sort = 1;
            foreach (CategoryModel model in sorted)
            {
                if (model.CategorySort != sort)
                {
                    model.CategorySort = sort;
                    db.DaoCategory.UdateCategoryInfo(model);
                }
                sort++;
            }
            Assert.Equal(new[] { "디저트", "커피", "차" }, db.DaoCategory.GetNotDeleteCategoryInfo().Select(c => c.CategoryName));

            Product cake = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "케이크", UseFlag = 1 }, dessert).Single();
            db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "쿠키", UseFlag = 1 }, dessert);
            Assert.Equal(1, cake.ProductSort);

            // UCProductSortEditPopup.btnSave: 쿠키를 앞으로
            List<ProductModel> products = ProductList(db, dessert);
            products.Reverse();
            sort = 1;
            foreach (ProductModel product in products)
            {
                if (product.ProductSort != sort)
                {
                    product.ProductSort = sort;
                    db.DaoProduct.UdateProductInfo(product);
                }
                sort++;
            }
            Assert.Equal(new[] { "쿠키", "케이크" }, db.DaoProduct.GetNotDeleteCategoryProductInfo(dessert).Select(p => p.ProductName));
        }

        // C1 옵션관리 수정: 옵션 해시·상세를 고치고 새 상세를 더하며, 목록에서 빠진 상세는 지워 삭제 목록으로 넘긴다.
        // 삭제: 그 옵션을 쓰는 모든 상품의 링크, 상세, 옵션이 지워지고, 상품은 옵션 없이 판매 목록에 남는다.
        [Fact]
        public void OptionManagementEditsAnOptionForEveryProductAndDeletesItFromEveryProduct()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", UseFlag = 1 }, coffee).Single();
            Product latte = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "라떼", UseFlag = 1 }, coffee).Single();
            SaveOptions(db, americano.ProductSeq, (Option("샷", ("샷 추가", 500), ("연하게", 0)), "hash-shot"));
            SaveOptions(db, latte.ProductSeq, (Option("샷", ("샷 추가", 500), ("연하게", 0)), "hash-shot"));

            // UCOptionManagementPopup.Button_Message_OK_Click, 수정
            ProductOptionModel option = db.DaoOption.GetAllOptionInfo().Single();
            int removedSeq = option.OptionDetails[1].OptionDetailSeq;
            option.OptionDetails[0].OptionDetailName = "샷 2개";
            option.OptionDetails[0].OptionDetailPrice = 1000;
            option.OptionDetails.RemoveAt(1);
            option.OptionDetails.Add(new ProductOptionDetailModel { OptionDetailName = "시럽", OptionDetailPrice = 300 });
            option.OptionHash = "hash-shot-2";
            db.DaoOption.UdateProductOptionInfo(option);
            List<ProductOption> uploadedOptions = db.DaoOption.GetOptionInfoByHash("hash-shot-2");
            var uploadedDetails = new List<ProductOptionDetail>();
            foreach (ProductOptionDetailModel detail in option.OptionDetails)
            {
                if (detail.OptionDetailSeq == 0)
                {
                    detail.OptionSeq = option.OptionSeq;
                    detail.OptionCode = option.OptionCode;
                    detail.OptionDetailSeq = db.DaoOptionDetail.InsertProductOptionDetailInfo(detail);
                }
                else
                {
                    db.DaoOptionDetail.UdateProductOptionDetailInfo(detail);
                }
                uploadedDetails.Add(db.DaoOptionDetail.SelectOptionDetailSeq(detail.OptionDetailSeq));
            }
            List<int> deletedDetails = db.DaoOptionDetail.SelectOptionDetailByOpsionSeq(option.OptionSeq)
                .Where(op => !uploadedDetails.Any(od => od.Optiondetailseq == op.Optiondetailseq)).Select(op => op.Optiondetailseq).ToList();
            foreach (int seq in deletedDetails)
            {
                db.DaoOptionDetail.DeleteOptionDetailInfoByOptionDetailSeq(seq);
            }

            Assert.Equal(option.OptionSeq, uploadedOptions.Single().Optionseq);
            Assert.Equal(new[] { removedSeq }, deletedDetails);
            foreach (Product product in new[] { americano, latte })
            {
                ProductOptionModel shown = db.DaoProduct.GetProductOptionInfo(new ProductModel { ProductSeq = product.ProductSeq }).Single().Options.Single();
                Assert.Equal(new[] { "샷 2개:1000", "시럽:300" }, shown.OptionDetails.Select(d => d.OptionDetailName + ":" + d.OptionDetailPrice));
            }

            // 삭제
            List<int> deletedLinks = db.DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByOptionSeq(option.OptionSeq);
            db.DaoProductOptionLink.DeleteProductOptionLinkInfoByOptionSeq(option.OptionSeq);
            List<int> deletedAllDetails = db.DaoOptionDetail.SelectOptionDetailInfoByOptionSeq(option.OptionSeq);
            db.DaoOptionDetail.DeleteOptionDetailInfoByOptionSeq(option.OptionSeq);
            db.DaoOption.DeleteProductOptionInfoByOptionSeq(option.OptionSeq);

            Assert.Equal(2, deletedLinks.Count);
            Assert.Equal(2, deletedAllDetails.Count);
            Assert.Empty(db.DaoOption.GetAllOptionInfo());
            List<ProductModel> onSale = db.DaoProduct.GetAllProductOptionInfo();
            Assert.Equal(new[] { "아메리카노", "라떼" }, onSale.Select(p => p.ProductName));
            Assert.All(onSale, p => Assert.Empty(p.Options));
        }

        // C1 옵션 불러오기(btnOptinLoad_Click): 상품에 이미 있는 옵션의 해시는 목록에서 빠지고, 옵션이 없으면 모두 나온다.
        [Fact]
        public void OptionLoadListLeavesOutTheOptionsTheProductAlreadyHas()
        {
            SQLite db = PosDatabase.Fresh();
            CategoryModel coffee = AddCategory(db, "커피");
            Product americano = db.DaoProduct.InsertProductInfo(new ProductModel { ProductName = "아메리카노", UseFlag = 1 }, coffee).Single();
            SaveOptions(db, americano.ProductSeq, (Option("샷", ("샷 추가", 500)), "hash-shot"), (Option("온도", ("ICE", 0)), "hash-ice"), (Option("컵", ("머그", 0)), "hash-cup"));

            Assert.Equal(new[] { "컵" }, db.DaoOption.GetOptionInfoByNotInHash("'hash-shot','hash-ice'").Select(o => o.OptionName));
            Assert.Equal(new[] { "샷", "온도", "컵" }, db.DaoOption.GetOptionInfoByNotInHash(string.Empty).Select(o => o.OptionName));
        }
    }

    public class SalesSettingTests
    {
        // C2 마감시간·돈통·매장유형, C3 머리말·꼬리말: 화면마다 자기 열만 쓰므로, 먼저 열어 둔 다른 화면의 저장이 앞선 저장을 되돌리지 않는다.
        [Fact]
        public void EachSettingsScreenSavesItsOwnColumnsOfTheSystemRow()
        {
            SQLite db = PosDatabase.Fresh();
            POSSystem drawerScreen = db.DaoSystem.GetPOSSystemInfo();
            POSSystem shopTypeScreen = db.DaoSystem.GetPOSSystemInfo();

            // UCFinishTimeSetting: 토글과 Enter
            POSSystem finishScreen = db.DaoSystem.GetPOSSystemInfo();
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
            db.DaoSystem.SetPOSSystemFooter("원두: 에티오피아산");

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
            Assert.Equal("포스01", saved.Systemname);
        }

        /// <summary>UCOtherPayTypeSetting.GetOtherPayList.</summary>
        private static List<OtherPayModel> OtherPayList(SQLite db)
        {
            return db.DaoOtherPay.GetNotDeleteOtherPayInfo().Select(o => new OtherPayModel
            {
                OtherPaySeq = o.OtherPaySeq, OtherPayCode = o.OtherPayCode, OtherPayName = o.OtherPayName, OtherPaySort = o.OtherPaySort,
                AddDate = o.Add_date, ModDate = o.Mod_date, UseFlag = o.Useflag, DeleteFlag = o.Deleteflag
            }).ToList();
        }

        // C2 기타결제: 추가·수정·순서변경·삭제(소프트). 결제 화면(UCPay_ETC)은 삭제되지 않고 사용하는 것만 순서대로 본다.
        [Fact]
        public void OtherPayTypesAreAddedEditedSortedAndSoftDeleted()
        {
            SQLite db = PosDatabase.Fresh();
            Assert.Equal(new[] { "E00001:기타매출:1" }, OtherPayList(db).Select(o => o.OtherPayCode + ":" + o.OtherPayName + ":" + o.OtherPaySort));

            // UCOtherPayAddPopup.btnSave
            int voucherSeq = db.DaoOtherPay.InsertOtherPayInfo(new OtherPayModel { OtherPayName = "상품권", UseFlag = 1 });
            OtherPay voucher = db.DaoOtherPay.GetOtherPayInfo(voucherSeq).Single();
            Assert.Equal("E00002", voucher.OtherPayCode);
            Assert.Equal(2, voucher.OtherPaySort);
            int pointSeq = db.DaoOtherPay.InsertOtherPayInfo(new OtherPayModel { OtherPayName = "포인트", UseFlag = 1 });

            // UCOtherPayAddPopup.btnEdit: 미사용으로
            OtherPayModel point = OtherPayList(db).Single(o => o.OtherPaySeq == pointSeq);
            point.OtherPayName = "적립금";
            point.UseFlag = 0;
            db.DaoOtherPay.UdateOtherPayInfo(point);

            // UCOtherPaySortEditPopup.btnSave: 적립금, 기타매출, 상품권
            List<OtherPayModel> sorted = OtherPayList(db).OrderBy(o => o.OtherPaySeq == pointSeq ? 0 : 1).ToList();
            int index = 1;
            foreach (OtherPayModel model in sorted)
            {
                if (model.OtherPaySort != index)
                {
                    model.OtherPaySort = index;
                    db.DaoOtherPay.UdateOtherPayInfo(model);
                }
                index++;
            }
            Assert.Equal(new[] { "적립금", "기타매출", "상품권" }, OtherPayList(db).Select(o => o.OtherPayName));
            Assert.Equal(new[] { "기타매출", "상품권" }, db.DaoOtherPay.GetNotDeleteAndUseOtherPayInfo().Select(o => o.OtherPayName));

            // UCOtherPayTypeSetting.btnOtherPayDel_Click
            OtherPayModel deleted = OtherPayList(db).Single(o => o.OtherPaySeq == voucherSeq);
            deleted.DeleteFlag = 1;
            deleted.OtherPaySort = 99;
            db.DaoOtherPay.UdateOtherPayInfo(deleted);
            OtherPay uploaded = db.DaoOtherPay.GetOtherPayInfo(voucherSeq).Single();
            Assert.Equal(1, uploaded.Deleteflag);
            Assert.Equal("상품권", uploaded.OtherPayName);
            Assert.Equal(new[] { "적립금", "기타매출" }, OtherPayList(db).Select(o => o.OtherPayName));
            Assert.Equal(new[] { "기타매출" }, db.DaoOtherPay.GetNotDeleteAndUseOtherPayInfo().Select(o => o.OtherPayName));
        }
    }

    public class PrintFormSettingTests
    {
        // C3 본문: 영수증·주문서 양식은 각자의 항목을 순번 순으로 보이고, 저장은 그 양식의 그 항목만 바꾼다(PosMain.PrintformListSetting이 읽는 전체 목록).
        [Fact]
        public void PrintBodyListsEachFormsItemsInOrderAndSavingChangesOnlyThatItem()
        {
            SQLite db = PosDatabase.Fresh();
            Assert.Equal(new[] { 0, 4, 5, 6, 7 }, db.DaoPrintForm.GetPrintFormsInfo(0).Select(p => p.Printformdetailtype));
            Assert.Equal(new[] { 1, 2, 0, 3 }, db.DaoPrintForm.GetPrintFormsInfo(1).Select(p => p.Printformdetailtype));

            // UCPrintBodySetting.Button_Click: 영수증 상품내역을 굵게·세로확대, 주문서 테이블번호를 끔
            PrintForm receiptProducts = db.DaoPrintForm.GetPrintFormsInfo(0).First();
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = receiptProducts.Printformseq, Printformtype = 0, Printformdetailtype = 0, Useflag = 1, Boldflag = 1, Fontsize = 2 });
            PrintForm orderTable = db.DaoPrintForm.GetPrintFormsInfo(1).Single(p => p.Printformdetailtype == 2);
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = orderTable.Printformseq, Printformtype = 1, Printformdetailtype = 2, Useflag = 0, Boldflag = 0, Fontsize = 0 });
            // 다른 양식의 같은 순번으로는 바뀌지 않는다
            db.DaoPrintForm.UpdatePrintFormData(new PrintForm { Printformseq = receiptProducts.Printformseq, Printformtype = 1, Printformdetailtype = 0, Useflag = 0, Boldflag = 0, Fontsize = 3 });

            List<PrintForm> all = db.DaoPrintForm.GetPrintFormsInfoAll();
            PrintForm products = all.Single(p => p.Printformseq == receiptProducts.Printformseq);
            Assert.Equal((1, 1, 2), (products.Useflag, products.Boldflag, products.Fontsize));
            Assert.Equal(0, all.Single(p => p.Printformseq == orderTable.Printformseq).Useflag);
            Assert.Equal(8, all.Count(p => p.Useflag == 1));
            Assert.Equal(1, all.Count(p => p.Boldflag == 1));
        }
    }

    public class DeviceSettingTests
    {
        // C4 프린터: 등록·수정·사용여부·삭제가 그 순번의 행(UploadPOSPrinterPart로 보내는 행)에 쓰인다.
        // (화면의 목록 GetPrinterListData(owner)는 PrinterItem이 WPF 화면을 부르므로 Mono에서 읽지 못한다.)
        [Fact]
        public void PrinterIsRegisteredEditedToggledAndDeleted()
        {
            SQLite db = PosDatabase.Fresh();
            // UCConfig_PrinterRegisterPopup.SavePrinter: SAM4S, 주문서만
            int seq = db.DaoPrinter.InsertPrinterData("주방", "COM3", 9600, 1, 1, 0);
            Printer registered = db.DaoPrinter.GetUploadPrinterListData(seq).Single();
            Assert.Equal(("주방", "COM3", "9600", 1, 1, 0, 1, 0), (registered.PrinterName, registered.PrinterPort, registered.BaudRate, registered.PrinterType, registered.PrintOrder, registered.PrintReceipt, registered.UseFlag, registered.DeleteFlag));

            // EditPrinter, 그리고 목록의 사용 체크(UCPrinterSetting.UpdateUseFlag)
            db.DaoPrinter.UpdatePrinterData(seq, "카운터", "LPT1", 0, 0, 0, 1);
            db.DaoPrinter.UpdateUseFlagPrinterData(seq, 0);
            Printer edited = db.DaoPrinter.GetUploadPrinterListData(seq).Single();
            Assert.Equal(("카운터", "LPT1", 0, 0, 1, 0), (edited.PrinterName, edited.PrinterPort, edited.PrinterType, edited.PrintOrder, edited.PrintReceipt, edited.UseFlag));

            // DeletePrinter: 행은 deleteflag 1로 남아 업로드된다
            int other = db.DaoPrinter.InsertPrinterData("홀", "COM4", 9600, 0, 0, 1);
            db.DaoPrinter.UpdateDeleteFlagPrinterData(seq);
            Assert.Equal(1, db.DaoPrinter.GetUploadPrinterListData(seq).Single().DeleteFlag);
            Assert.Equal(0, db.DaoPrinter.GetUploadPrinterListData(other).Single().DeleteFlag);
            Assert.Equal(2, db.DaoPrinter.GetPrinterListData().Count);
        }

        // C5 CAT: 등록(CAT·V-CAT)·수정·사용여부·삭제가 그 순번의 행(UploadPOSCATPart로 보내는 행)에 쓰인다.
        // (화면의 목록 GetCATListData(owner)는 CatItem이 WPF 화면을 부르므로 Mono에서 읽지 못한다.)
        [Fact]
        public void CatTerminalsAreRegisteredEditedToggledAndDeleted()
        {
            SQLite db = PosDatabase.Fresh();
            // UCConfig_CATRegisterPopup.SaveCAT: CAT는 포트·속도·TID와, V-CAT(Smartro)은 빈 값으로
            int cat = db.DaoCat.InsertCATData("카운터 CAT", 0, 0, "COM5", 9600, "1234567890");
            int vcat = db.DaoCat.InsertCATData("V-CAT", 1, 1, "", 0, "");
            Assert.Equal(new[] { "카운터 CAT/0/0/COM5/9600/1234567890/1", "V-CAT/1/1//0//1" },
                db.DaoCat.GetCATList().Select(c => string.Join("/", c.CATName, c.VANType, c.CATType, c.CATPort, c.BaudRate, c.TID, c.UseFlag)));

            // EditCAT, 사용 체크(UCCATSetting.UpdateUseFlag)
            db.DaoCat.UpdateCATData(cat, "카운터", 1, 0, "COM6", 38400, "9999");
            db.DaoCat.UpdateUseFlagCATData(cat, 0);
            CAT uploaded = db.DaoCat.GetUploadCATListData(cat).Single();
            Assert.Equal(("카운터", 1, "COM6", 38400, "9999", 0), (uploaded.CATName, uploaded.VANType, uploaded.CATPort, uploaded.BaudRate, uploaded.TID, uploaded.UseFlag));
            Assert.Equal(1, db.DaoCat.GetUploadCATListData(vcat).Single().UseFlag);

            // DeleteCAT
            db.DaoCat.UpdateDeleteFlagCATData(vcat);
            Assert.Equal(1, db.DaoCat.GetUploadCATListData(vcat).Single().DeleteFlag);
            Assert.Equal(0, db.DaoCat.GetUploadCATListData(cat).Single().DeleteFlag);
        }
    }

    public class UserSettingTests
    {
        /// <summary>UcUserSetting.GetUserList: the model each list row (edit, password, use toggle) works on.</summary>
        private static UserModel Row(SQLite db, int userId)
        {
            User user = db.DaoUser.GetUserInfo(userId).Single();
            return new UserModel { UserID = user.UserId, UserType = (UserType)user.UserType, UserNo = user.Userno, UserName = user.Name, UserPw = user.Password, AddDate = user.Add_date, ModDate = user.Mod_date, UseFlag = user.Useflag };
        }

        /// <summary>EncUtill.getSha512 (internal to the POS), which UCUserAddPopup stores and the login compares.</summary>
        private static string Sha512(string password)
        {
            return (string)typeof(SQLite).Assembly.GetType("EVTELIN.Common.Utility.EncUtill").GetMethod("getSha512").Invoke(null, new object[] { password });
        }

        /// <summary>MainPage's login: the enabled user by number, and the SHA-512 of the typed password.</summary>
        private static bool LogsIn(SQLite db, string userNo, string password)
        {
            List<User> users = db.DaoUser.GetEnableUserInfoByUserNO(userNo);
            return users.Count > 0 && users[0].Password == Sha512(password);
        }

        // C6 점원 등록(ADD)·수정(MOD)과 비밀번호 변경·사용 토글: 비밀번호는 SHA-512로 저장되고, 로그인은 그 해시와 사용 여부를 본다.
        [Fact]
        public void ClerkIsAddedWithAHashedPasswordChangesItAndIsDisabled()
        {
            SQLite db = PosDatabase.Fresh();
            // UCUserAddPopup.btnSave
            var added = new UserModel { UserName = "김점원", UserPw = Sha512("1234"), UseFlag = 1, UserType = UserType.Normal };
            added.UserID = db.DaoUser.InsertUserInfo(added);
            UserModel clerk = Row(db, added.UserID);
            Assert.Equal("00001", clerk.UserNo);
            Assert.Equal(UserType.Normal, clerk.UserType);
            Assert.Equal("d404559f602eab6fd602ac7680dacbfaadd13630335e951f097af3900e9de176b6db28512f2e000b9d04fba5133e8b1c6e8df59db3a8ab9d60be4b97cc9e81db", clerk.UserPw);
            Assert.True(LogsIn(db, "00001", "1234"));

            // btnEdit (MOD): 이름과 새 비밀번호. PWEDIT(기존 해시를 목록 행의 UserPw와 비교)와 PWRESET도 같은 UdateUserInfo로 새 해시를 쓴다.
            clerk.UserName = "김직원";
            clerk.UserPw = Sha512("5678");
            db.DaoUser.UdateUserInfo(clerk);
            clerk = Row(db, clerk.UserID);
            Assert.Equal("김직원", clerk.UserName);
            Assert.Equal(Sha512("5678"), clerk.UserPw);
            Assert.False(LogsIn(db, "00001", "1234"));
            Assert.True(LogsIn(db, "00001", "5678"));

            // 사용 토글(UcUserSetting.UserModel_PropertyChanged): 미사용 점원은 목록에 남고 로그인하지 못한다
            clerk.UseFlag = 0;
            db.DaoUser.UdateUserInfo(clerk);
            Assert.False(LogsIn(db, "00001", "5678"));
            Assert.Equal(new[] { "00000", "00001" }, db.DaoUser.GetAllUserInfo().Select(u => u.Userno));
        }
    }

    public class PosDownloadTests
    {
        // C7 상품 다운로드: 업로드가 보낸 상품 테이블들을 서버가 그대로 돌려줄 때, DownloadPOSProduct의 콜백이 다른 POS의 Dao에 넣은 결과가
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
            foreach (var (name, price) in new[] { ("샷 추가", 500), ("연하게", 0) })
            {
                db.DaoOptionDetail.InsertProductOptionDetailInfo(new ProductOptionDetailModel { OptionSeq = saved.Optionseq, OptionCode = saved.Optioncode, OptionDetailName = name, OptionDetailPrice = price });
            }
            db.DaoProductOptionLink.InsertProductOptionLinkInfo(product.ProductSeq, saved.Optionseq);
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

            db = PosDatabase.Fresh();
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

            string downloaded = JsonConvert.SerializeObject(db.DaoProduct.GetAllProductOptionInfo().Select(p => new { p.ProductCode, p.ProductName, p.ProductPrice, p.CategoryCode, Options = p.Options.Select(o => new { o.OptionCode, o.OptionName, Details = o.OptionDetails.Select(d => d.OptionDetailCode + d.OptionDetailName + d.OptionDetailPrice) }) }));
            Assert.Equal(expected, downloaded);
            Assert.Contains("D00002연하게0", downloaded);
            Assert.Single(db.DaoCategory.GetNotDeleteAndUseCategoryInfo());
            Assert.Equal(2, db.DaoOptionDetail.GetOptionDetailList().Count);
            Assert.Single(db.DaoProductOptionLink.GetAllProductOptionLinkInfo());
        }

        // 주문 다운로드(UCPOSUpDownSetting.MakeRequestUsingCondition → DownloadPOSOrder): 고른 기간의 주문과 그 상품만 받는다
        [Fact]
        public void OrderDownloadBringsTheOrdersOfTheChosenDaysOnly()
        {
            using (var pos = new PosConfig())
            {
                pos.Start(() => { OrdersOfChosenDays(); return null; });
            }
        }

        private static void OrdersOfChosenDays()
        {
            using (var server = new PosServer.PosServer(18080))
            {
                server.Start();
                ConfigUtil.LoadPersonalizationPosSettings();
                SQLite db = PosDatabase.Fresh();
                LoginTests.Register(db, "1234");
                foreach (var (code, orderdate) in new[] { ("R1", "2026-12-09 23:50:00"), ("R2", "2026-12-10 12:00:00"), ("R3", "2026-12-11 00:10:00") })
                {
                    int seq = db.DaoOrder.InsertOrderData(1, "S1", 1, code, orderdate, "", "", "", "", 5000, "1", "관리자", 1, 0, "", 0, 0, "");
                    db.DaoOrderProduct.InsertOrderProductData(seq, code, "C1", "P1", "아메리카노", 5000, 1, 5000, 0, 1, "", 0);
                }
                Assert.True(LoginTests.Send<SV_RES_17>(ServerAPIHandler.SERVERAPIName.API_UPLOAD_POSORDER,
                    new SV_REQ_17 { OrderList = db.DaoOrder.GetOrderListAll(), OrderproductList = db.DaoOrderProduct.GetReceiptProdcuctListAll() }).isSuccess());

                string[] date = "2026-12-10 ~ 2026-12-10".Replace(" ", "").Replace("-", "").Split('~');
                var res = LoginTests.Send<SV_RES_30>(ServerAPIHandler.SERVERAPIName.API_DOWNLOAD_POSORDER, new SV_REQ_30 { startdate = date[0], enddate = date[1] });
                db = PosDatabase.Fresh();
                db.DaoOrder.SetOrderListInfo(res.OrderList);
                db.DaoOrderProduct.SetOrderProductListInfo(res.OrderproductList);

                Assert.Equal(new[] { "R2" }, db.DaoOrder.GetOrderListAll().Select(o => o.Ordercode));
                Assert.Equal("R2", db.DaoOrderProduct.GetReceiptProdcuctListAll().Single().Ordercode);
            }
        }

        // DownloadPOSOrderWait / DownloadPOSCardCpname: 받은 사전예약과 카드사명이 버려지지 않고 테이블에 남는다.
        [Fact]
        public void OrderWaitAndCardCompanyDownloadsLandInTheirTables()
        {
            SQLite db = PosDatabase.Fresh();
            var waits = JsonConvert.DeserializeObject<SV_RES_31>(@"{""resultCode"":""0000000"",""resultMsg"":""ok"",""OrderwaitList"":[
                {""orderwaitseq"":3,""tableseq"":2,""status"":0,""saleslist"":""[{\""P00001\"":2}]"",""totalprice"":9000,""add_date"":""2024-01-05 12:00:00"",""mod_date"":""2024-01-05 12:10:00""},
                {""orderwaitseq"":4,""tableseq"":5,""status"":1,""saleslist"":"""",""totalprice"":0,""add_date"":""2024-01-05 12:20:00"",""mod_date"":""2024-01-05 12:30:00""}]}");
            db.DaoOrderWait.SetOrderWaitListInfo(waits.OrderwaitList);

            OrderWait open = db.DaoOrderWait.GetOrderWaitAll().Single(o => o.OrderWaitSeq == 3);
            Assert.Equal((2, 0, "[{\"P00001\":2}]", 9000, "2024-01-05 12:10:00"), (open.TableSeq, open.Status, open.SalesList, open.TotalPrice, open.Mod_date));
            Assert.Equal(new[] { 3 }, db.DaoOrderWait.GetWaitSalesListByOrderDefer().Select(o => o.OrderWaitSeq));

            var names = JsonConvert.DeserializeObject<SV_RES_26>(@"{""resultCode"":""0000000"",""CardcpnameList"":[
                {""cardcpnameseq"":1,""cardcpname"":""비씨카드"",""add_date"":""2024-01-05 09:00:00""},
                {""cardcpnameseq"":30,""cardcpname"":""토스카드"",""add_date"":""2024-01-05 09:00:00""}]}");
            int before = db.DaoCardCPName.GetCardCpNames().Count;
            db.DaoCardCPName.SetCardCpNameListInfo(names.CardcpnameList);

            List<CardCpname> cardNames = db.DaoCardCPName.GetCardCpNames();
            Assert.Equal(before + 1, cardNames.Count);
            Assert.Equal("비씨카드", cardNames.Single(c => c.Cardcpnameseq == 1).Cardcpname);
            Assert.Equal("토스카드", cardNames.Single(c => c.Cardcpnameseq == 30).Cardcpname);
        }
    }
}
