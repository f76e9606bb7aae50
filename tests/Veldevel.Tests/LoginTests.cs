extern alias uploader;
using EVTELIN.ApiModel.Register.Res;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Runtime.Serialization;
using Veldevel.Database;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.ViewModel.User;
using Xunit;
using static Veldevel.ServerAPI.ServerAPIClass;
using UploaderApi = uploader::MPOSUploader.Controler.APIHandler;

namespace Veldevel.Tests
{
    /// <summary>
    /// Registration, login and store opening where they run through WPF-free code: the owner's password as DoRegister
    /// stores it and the login page reads it (DaoUser + EncUtill),
    /// opening and its cancel (DaoPosSale), and the registration and re-registration against the stand-in server with
    /// the POS's own request and answer types (ServerSendCallAsync itself needs WPF: see Send).
    /// </summary>
    public class LoginTests
    {
        /// <summary>As DoRegister / PosMain.PasswordReset store a password for a user the Dao found.</summary>
        private static void SetPassword(SQLite db, User user, string password)
        {
            // The owner is always written as Supervisor, with the SHA-512 hash of the text, never
            // the text itself.
            db.DaoUser.UdateUserInfo(new UserModel
            {
                UserName = user.Name,
                UserPw = EncUtill.getSha512(password),
                UseFlag = user.Useflag,
                UserType = UserType.Supervisor,
                UserID = user.UserId,
                UserNo = user.Userno
            });
        }

        [Fact]
        public void OwnerPasswordMadeAtRegistrationIsTheOneLoginAccepts()
        {
            SQLite db = PosDatabase.Fresh();
            var admin = db.DaoUser.GetEnableUserInfoByUserNO("00000");
            // A fresh database already holds user 00000, and its stored value is not the hash of
            // an empty password.
            Assert.NotEqual(EncUtill.getSha512(""), admin.Single().Password);   // no password before registration

            SetPassword(db, admin.Single(), "1234");

            // the login page compares the hash of what was typed with the user GetEnableUserInfoByUserNO finds
            Assert.Equal(EncUtill.getSha512("1234"), db.DaoUser.GetEnableUserInfoByUserNO("00000").Single().Password);
        }

        [Fact]
        public void EmployeeLogsInWithTheNumberTheDaoGaveUntilDisabled()
        {
            SQLite db = PosDatabase.Fresh();
            // No UserNo is given. The Dao numbers the first employee 00001, which the lookup below
            // relies on.
            db.DaoUser.InsertUserInfo(new UserModel { UserName = "직원", UserPw = EncUtill.getSha512("5678"), UseFlag = 1, UserType = UserType.Normal });

            var employee = db.DaoUser.GetEnableUserInfoByUserNO("00001").Single();
            Assert.Equal(EncUtill.getSha512("5678"), employee.Password);

            // UseFlag 0 disables the user, and the enabled-user lookup then finds nothing for
            // 00001.
            db.DaoUser.UdateUserInfo(new UserModel { UserID = employee.UserId, UserNo = employee.Userno, UserName = employee.Name, UserPw = employee.Password, UseFlag = 0 });
            Assert.Empty(db.DaoUser.GetEnableUserInfoByUserNO("00001"));
        }

        [Fact]
        public void CancelledOpeningLeavesNoOpenSaleAndNothingToCloseCancel()
        {
            SQLite db = PosDatabase.Fresh();
            // UCBizOpen
            db.DaoPosSale.InsertPOSSaleInfo(new PosSaleModel { SaleDate = "20240105", InitialCash = 30000, StartUserid = "00000", StartUsername = "관리자", Postype = 0 });
            PosSale open = db.DaoPosSale.GetStartedPosSaleInfo().Single();

            // MainPageViewModel.OpenCancelFunction
            db.DaoPosSale.UpdateCancelOpenPOSSaleInfo(open.SaleSeq, open.SaleCode, "00000", "관리자");

            Assert.Empty(db.DaoPosSale.GetStartedPosSaleInfo());
            Assert.Empty(db.DaoPosSale.LastFinishedPosSaleInfo());                      // close-cancel finds nothing
            Assert.Equal(open.SaleSeq, db.DaoPosSale.LastPosSaleInfo().Single().SaleSeq); // what the cancel uploads

            // Opening again on the same date must give a new sale code, not reuse the cancelled
            // one.
            db.DaoPosSale.InsertPOSSaleInfo(new PosSaleModel { SaleDate = "20240105", InitialCash = 0, StartUserid = "00000", StartUsername = "관리자", Postype = 0 });
            Assert.NotEqual(open.SaleCode, db.DaoPosSale.GetStartedPosSaleInfo().Single().SaleCode);
        }

        // ---- against the stand-in server (http://localhost:18080, as Api_Resources names it) ----

        private const string MerchantNo = "1234567890";
        private const string BusinessNo = "1208800767";
        /// <summary>
        /// Set by Register from the API_REQ_APPINFO answer and sent with every later request, so
        /// Register runs before the other calls. It is static and shared between tests, which works
        /// only because tests run one at a time.
        /// </summary>
        private static string appKey = "";
        private static string device;   // the PC a test POS sends from: this one unless a test names another

        /// <summary>A request as the POS sends it (paySend false: device ID, app key and company filled in), posted by the uploader's
        /// callServerWebRequest, the WPF-free copy of the POS's (whose error path names PosMain).</summary>
        internal static T Send<T>(ServerAPIHandler.SERVERAPIName name, REQSA args)
        {
            // The device ID goes out RSA-encrypted. While device is null, it is this PC's own ID.
            args.deviceID = EncUtill.getRSAEncStringByChilkat(device ?? Util.PosInfo.DeviceID);
            args.appKeyID = appKey;
            args.companynum = MerchantNo;
            // The answer is deserialized straight into T, so T must match the answer's JSON shape
            // for that API.
            return JsonConvert.DeserializeObject<T>(Post(JsonConvert.SerializeObject(args), ServerAPIHandler.GetApiTargetUri(name)));
        }

        internal static string Post(string json, string url) => UploaderApi.callServerWebRequest(json, url, false);

        /// <summary>The login page's start (API_REQ_APPINFO) and the registration's merchant check, password and API_QR_OPEN.</summary>
        internal static QrCheck_Res Register(SQLite db, string ownerPassword)
        {
            // Init_Req without its constructor, whose Util.getVersion needs System.Deployment (Mono has none)
            var request = (Init_Req)FormatterServices.GetUninitializedObject(typeof(Init_Req));
            // Only appID and appVersion are set, since the constructor never ran.
            request.appID = Util.getAppID();
            request.appVersion = "1.0.0.0";
            // This must be the first call, because it supplies the app key the rest send.
            var info = Send<ServerAPIClass.ReqAppInfo_Res>(ServerAPIHandler.SERVERAPIName.API_REQ_APPINFO, request);
            Assert.True(info.isSuccess(), info.resultMsg);
            appKey = info.appKeyID;

            var check = Send<QrCheck_Res>(ServerAPIHandler.SERVERAPIName.API_MERCHANTNOBUSINESSNO_CHECK,
                new MerchantNoBusinessNoCheck_Req { merchantNo = MerchantNo, businessNumber = BusinessNo });
            Assert.True(check.isSuccess(), check.resultMsg);

            // TermsList_Res holds TermItems, view models Mono can't load: the agreed types are read from the answer as JSON
            var terms = Send<JObject>(ServerAPIHandler.SERVERAPIName.API_GET_TERMSLIST, new ComnVO());
            // The fixed code and merchant number come from the check just above, so the merchant
            // check must succeed first.
            var open = Send<Common_Res>(ServerAPIHandler.SERVERAPIName.API_QR_OPEN, new QrOpen_Req
            {
                fixedCode = check.fixedCode, merchantNo = check.merchant.no, posName = "포스01", posType = "08",
                terms = terms["termsList"].Select(t => (string)t["type"]).ToArray()
            });
            Assert.True(open.isSuccess(), open.resultMsg);

            // The local password and merchant info are written only after the server accepted
            // API_QR_OPEN.
            SetPassword(db, db.DaoUser.GetEnableUserInfoByUserNO("00000").Single(), ownerPassword);
            db.DaoSystem.SetMerchantInfo(BusinessNo, MerchantNo, check.fixedCode, check.merchant.name, BusinessNo, check.merchant.ownerName);
            return check;
        }

        [Fact]
        public void ReRegisteredPosGetsBackTheUsersAndPasswordsTheFirstUploaded()
        {
            using (var pos = new PosConfig())
            {
                // The test body runs inside PosConfig.Start, and PosConfig is disposed when it
                // ends.
                pos.Start(() => { ReRegistration(); return null; });
            }
        }

        private static void ReRegistration()
        {
            // Port 18080 is the one the API URLs point at. Disposing stops the server when the
            // test ends.
            using (var server = new PosServer.PosServer(18080))
            {
                server.Start();
                ConfigUtil.LoadPersonalizationPosSettings();

                // first registration, then login (type L) as the login page sends it
                SQLite first = PosDatabase.Fresh();
                // Built before registration but sent only after it, as the login page does.
                var login = new Login_Req { fixedCode = "FC" + MerchantNo, loginType = "L", deviceOS = "3" };
                QrCheck_Res check = Register(first, "1234");
                var res = Send<Login_Res>(ServerAPIHandler.SERVERAPIName.API_LOGIN, login);
                Assert.True(res.isSuccess(), res.resultMsg);
                Assert.Equal(check.merchant.name, res.affName);

                first.DaoUser.InsertUserInfo(new UserModel { UserName = "직원", UserPw = EncUtill.getSha512("5678"), UseFlag = 1, UserType = UserType.Normal });
                // Uploads both users with their password hashes, which is what the new database
                // gets back below.
                Assert.True(Send<SV_RES_09>(ServerAPIHandler.SERVERAPIName.API_UPLOAD_POSUSER, new SV_REQ_09 { UserList = first.DaoUser.GetAllUserInfo() }).isSuccess());

                // re-registration on a new database: the merchant is opened, the owner's password checked against the server's copy
                SQLite again = PosDatabase.Fresh();
                // The server's copy is checked before Register(again), as the registration page
                // checks before opening.
                var stored = Send<SV_RES_44>(ServerAPIHandler.SERVERAPIName.API_CHECK_USERPASSWORD, new SV_REQ_44 { userno = "00000" });
                Assert.Equal(EncUtill.getSha512("1234"), stored.userpassword);   // RegPage_MakePW's check
                Register(again, "1234");

                // DBDataDownloadAll: DownloadPOSUser stores the downloaded users
                var users = Send<SV_RES_23>(ServerAPIHandler.SERVERAPIName.API_DOWNLOAD_POSUSER, new SV_REQ_23());
                Assert.True(users.isSuccess(), users.resultMsg);
                // The downloaded list is written into the new, empty database.
                again.DaoUser.SetUserListInfo(users.UserList);

                Assert.Equal(EncUtill.getSha512("5678"), again.DaoUser.GetEnableUserInfoByUserNO("00001").Single().Password);
                Assert.Equal(EncUtill.getSha512("1234"), again.DaoUser.GetEnableUserInfoByUserNO("00000").Single().Password);
            }
        }

        [Fact]
        public void PosMovedToANewPcGetsBackEveryCategoryAndProduct()
        {
            using (var pos = new PosConfig())
            {
                pos.Start(() => { MoveToANewPc(); return null; });
            }
        }

        private static void MoveToANewPc()
        {
            using (var server = new PosServer.PosServer(18080))
            {
                server.Start();
                ConfigUtil.LoadPersonalizationPosSettings();

                // the old PC: three categories with a product each, uploaded as UploadPOSProduct sends them
                device = "00155D0A0B0C";
                SQLite old = PosDatabase.Fresh();
                Register(old, "1234");
                foreach (string name in new[] { "커피", "차", "디저트" })
                {
                    Category category = old.DaoCategory.GetCategoryInfo(old.DaoCategory.InsertCategoryInfo(new CategoryModel { CategoryName = name, UseFlag = 1 })).Single();
                    old.DaoProduct.InsertProductInfo(new ProductModel { ProductName = name + " 1", ProductPrice = 4500, UseFlag = 1, TaxStatus = 1 },
                        new CategoryModel { CategorySeq = category.CategorySeq, CategoryCode = category.CategoryCode });
                }
                var upload = Send<SV_RES_15>(ServerAPIHandler.SERVERAPIName.API_UPLOAD_POSPRODUCT,
                    new SV_REQ_15 { CategoryList = old.DaoCategory.GetAllCategoryInfo(), ProductList = old.DaoProduct.GetAllProductInfo() });
                Assert.Contains("success", upload.resultMsg);   // how UCCashDrawerSetting judges an upload

                // this PC: merchant check, PosMain.PasswordReset (RegPage_MakePW, before API_QR_OPEN), API_QR_OPEN, DownloadPOSProduct
                device = null;
                SQLite again = PosDatabase.Fresh();
                var check = Send<QrCheck_Res>(ServerAPIHandler.SERVERAPIName.API_MERCHANTNOBUSINESSNO_CHECK,
                    new MerchantNoBusinessNoCheck_Req { merchantNo = MerchantNo, businessNumber = BusinessNo });
                // The reset comes before Register, which sends API_QR_OPEN, as on a real move.
                var reset = Send<resetPassword_Res>(ServerAPIHandler.SERVERAPIName.API_RESET_PASSWORD, new resetPassword_Req { fixedCode = check.fixedCode, resetType = "N" });
                Assert.True(reset.isSuccess(), reset.resultMsg);
                Register(again, "1234");
                var products = Send<SV_RES_27>(ServerAPIHandler.SERVERAPIName.API_DOWNLOAD_POSPRODUCT, new SV_REQ_27());
                // Categories are stored before the products that refer to them.
                again.DaoCategory.SetCategoryListInfo(products.CategoryList);
                again.DaoProduct.SetProductListInfo(products.ProductList);

                // All three categories come back in use and not deleted, one product each.
                Assert.Equal(3, again.DaoCategory.GetNotDeleteAndUseCategoryInfo().Count);
                Assert.Equal(3, again.DaoProduct.GetAllProductInfo().Count);
            }
        }
    }
}
