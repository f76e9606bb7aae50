/*
 * Defines the request and response shapes exchanged with a server API, all nested inside one
 * container class. Every numbered SV_REQ class inherits REQSA's app key, company number and device
 * ID. Every numbered SV_RES class inherits RESSA's result code, message, field value, cause and
 * its isSuccess check. Most numbered pairs either push local table lists to the server (sync
 * requests with empty responses) or pull the same lists back (empty requests with list-bearing
 * responses). A second family below the POST API marker builds on ComnVO or REQSA directly for app
 * start-up, QR registration, login, notices, orders, sales status, password reset, delivery and
 * golf store lookup.
 */
using Veldevel.Database.Model;
using Veldevel.Views.Pages.Regist;
using EVTELIN.Common;
using EVTELIN.Common.Utility;
using EVTELIN.Dto;
using EVTELIN.Items;
using System;
using System.Collections.Generic;

namespace Veldevel.ServerAPI
{
    /// <summary>
    /// Holds only nested types and has no members of its own, so callers always name a shape as
    /// ServerAPIClass.X.
    /// </summary>
    public class ServerAPIClass
    {
        /// <summary>
        /// Base request for every SV_REQ class, and through ComnVO for the QR, login and notice
        /// requests. Its three properties start null unless a caller sets them.
        /// </summary>
        public class REQSA
        {
            public string appKeyID { get; set; }
            public string companynum { get; set; }
            public string deviceID { get; set; }
        }

        /// <summary>
        /// Base response for every SV_RES class and every _Res class below. Callers test isSuccess
        /// before reading any added fields.
        /// </summary>
        public class RESSA
        {
            public string resultCode { get; set; }
            public string resultMsg { get; set; }
            public string fieldValue { get; set; }

            /// <summary>
            /// A code and message pair kept apart from resultCode and resultMsg. It stays null
            /// unless it is filled in.
            /// </summary>
            public Cause cause { get; set; }

            /// <summary>
            /// Calls Equals on the success code rather than on resultCode, so a null resultCode
            /// returns false instead of throwing, provided GetCode yields a value. Any code other
            /// than the success code, including an empty string, also returns false.
            /// </summary>
            public bool isSuccess()
            {
                if (RCNAME.SUCCESS.GetCode().Equals(this.resultCode))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public class Cause
       { 
            public string code { get; set; }
            public string message { get; set; }
        }

        // 접수확인 요청및 응답
        public class SV_REQ_01 : REQSA
        {
        }
        /// <summary>
        /// Adds only a file path to the base result; the request side carries nothing beyond the
        /// REQSA fields.
        /// </summary>
        public class SV_RES_01 : RESSA
        {
            public string FilePath { get; set; }
        }

        // 서버체크 요청및 응답
        public class SV_REQ_02 : REQSA
        {
        }
        public class SV_RES_02 : RESSA
        {
            /// <summary>
            /// Same shape as SV_RES_01: a file path on top of the base result.
            /// </summary>
            public string FilePath { get; set; }
        }

        // QRCODE 확인 요청및 응답
        public class SV_REQ_03 : REQSA
        {
            /// <summary>
            /// The QR check is the first request here to add a business number on top of the base
            /// fields.
            /// </summary>
            public string businessnum { get; set; }

        }
        /// <summary>
        /// Has no fields of its own, so the caller learns the outcome only from the base result
        /// code and message.
        /// </summary>
        public class SV_RES_03 : RESSA
        {
        }

        // 약관 내용 요청및 응답
        public class SV_REQ_04 : REQSA
        {

        }
        public class SV_RES_04 : RESSA
        {
            /// <summary>
            /// Terms come back as a list of Terms objects. TermsList_Res further down returns
            /// TermItem objects instead.
            /// </summary>
            public List<Terms> Terms { get; set; }
        }

        // QRCODE 스캔 요청및 응답
        public class SV_REQ_05 : REQSA
        {
            public string businessnum { get; set; }
        }
        public class SV_RES_05 : RESSA
        {
            /// <summary>
            /// Returns companynum and deviceID even though both also sit on the request base. It
            /// adds fixedcode and the POS system list that SV_REQ_08 later pushes back.
            /// </summary>
            public string companynum { get; set; }
            public string deviceID { get; set; }
            public string businessnum { get; set; }
            public string fixedcode { get; set; }
            public List<POSSystem> SystemList { get; set; }
        }

        // 신청정보 요청및 응답
        public class SV_REQ_06 : REQSA
        {

        }
        public class SV_RES_06 : RESSA
        {
        }

        // 가입등록 요청및 응답
        public class SV_REQ_07 : REQSA
        {

        }
        public class SV_RES_07 : RESSA
        {
        }

        // POSSYSTEM테이블 동기화 요청및 응답
        public class SV_REQ_08 : REQSA
        {
            /// <summary>
            /// Pushes the full POSSystem list. SV_RES_22 returns the same type under the same
            /// property name, so a load and a later sync can hand the list straight across.
            /// </summary>
            public List<POSSystem> SystemList { get; set; }
        }
        public class SV_RES_08 : RESSA
        {
        }

        // USER테이블 동기화 요청및 응답
        public class SV_REQ_09 : REQSA
        {
            public List<User> UserList { get; set; }
        }
        public class SV_RES_09 : RESSA
        {
        }

        // SectionArea, Table 동기화 요청및 응답
        public class SV_REQ_10 : REQSA
        {
            /// <summary>
            /// Sections and golf sections share the SectionArea type, while tables and golf tables
            /// use separate types. SV_RES_24 returns the same four lists under the same names.
            /// </summary>
            public List<SectionArea> SectionList { get; set; }
            public List<SectionArea> GolfSectionList { get; set; }
            public List<Table> TableList { get; set; }
            public List<GolfTable> GolfTableList { get; set; }
        }
        public class SV_RES_10 : RESSA
        {
        }

        // Printer 동기화 요청및 응답
        public class SV_REQ_11 : REQSA
        {
            /// <summary>
            /// Printer list upload; SV_RES_33 is the matching download with the same property name.
            /// </summary>
            public List<Printer> PrinterList { get; set; }
        }
        public class SV_RES_11 : RESSA
        {
        }

        // Cat 동기화 요청및 응답
        public class SV_REQ_12 : REQSA
        {
            /// <summary>
            /// Upload for CAT rows; SV_RES_34 loads them back as CatList.
            /// </summary>
            public List<CAT> CatList { get; set; }
        }
        public class SV_RES_12 : RESSA
        {
        }

        // Printform 동기화 요청및 응답
        public class SV_REQ_13 : REQSA
        {
            /// <summary>
            /// PrintForm upload; SV_RES_25 loads the same type under the same name.
            /// </summary>
            public List<PrintForm> PrintformList { get; set; }
        }
        public class SV_RES_13 : RESSA
        {
        }

        // CardCpname 동기화 요청및 응답
        public class SV_REQ_14 : REQSA
        {
            /// <summary>
            /// The upload uses the name CardnameList, while the load response SV_RES_26 uses
            /// CardcpnameList for the same element type.
            /// </summary>
            public List<CardCpname> CardnameList { get; set; }
        }
        public class SV_RES_14 : RESSA
        {
        }

        // Product 동기화 요청및 응답
        public class SV_REQ_15 : REQSA
        {
            /// <summary>
            /// Bundles the whole product tree in one call: categories, products, options, option
            /// details and option links. Each of the last three has its own list of int seq values
            /// to delete. SV_REQ_38 to SV_REQ_42 carry the same lists split one table per request.
            /// </summary>
            public List<Category> CategoryList { get; set; }
            public List<Product> ProductList { get; set; }
            /// <summary>
            /// The delete lists hold only int seq values and are separate from the rows being sent.
            /// A row can therefore be sent for update in one list and marked for removal in
            /// another.
            /// </summary>
            public List<int> DeleteoptionseqList { get; set; }
            public List<ProductOption> OptionList { get; set; }
            public List<int> DeleteoptiondetailseqList { get; set; }
            public List<ProductOptionDetail> OptiondetailList { get; set; }
            public List<int> DeleteproductoptionlinkseqList { get; set; }
            public List<ProductOptionLink> ProductoptionlinkList { get; set; }

        }
        public class SV_RES_15 : RESSA
        {
        }

        // PosSale 동기화 요청및 응답
        public class SV_REQ_16 : REQSA
        {
            /// <summary>
            /// PosSale upload; SV_RES_28 returns the same type as PossaleList.
            /// </summary>
            public List<PosSale> PossaleList { get; set; }
        }
        public class SV_RES_16 : RESSA
        {
        }

        // Order 동기화 요청및 응답
        public class SV_REQ_17 : REQSA
        {
            /// <summary>
            /// An order travels as six parallel lists: order headers, products, options, option
            /// details, payments and print rows. Nothing in these classes links rows between the
            /// lists.
            /// </summary>
            public List<Order> OrderList { get; set; }
            public List<OrderProduct> OrderproductList { get; set; }
            public List<OrderOption> OrderoptionList { get; set; }
            public List<OrderOptionDetail> OrderoptiondetailList { get; set; }
            public List<OrderPayment> OrderpaymentList { get; set; }
            public List<OrderPrintRow> OrderprintrowList { get; set; }
        }
        public class SV_RES_17 : RESSA
        {
        }

        // Deposit 동기화 요청및 응답
        public class SV_REQ_18 : REQSA
        {
            /// <summary>
            /// Deposit upload; SV_RES_29 is the matching load.
            /// </summary>
            public List<Deposit> DepositList { get; set; }
        }
        public class SV_RES_18 : RESSA
        {
        }

        // OrderWait 동기화 요청및 응답
        public class SV_REQ_19 : REQSA
        {
            /// <summary>
            /// OrderWait upload; SV_RES_31 returns OrderwaitList.
            /// </summary>
            public List<OrderWait> OrderwaitList { get; set; }
        }
        public class SV_RES_19 : RESSA
        {
        }

        // InoutCash 동기화 요청및 응답
        public class SV_REQ_20 : REQSA
        {
            /// <summary>
            /// InoutCash upload; SV_RES_32 returns the same list name.
            /// </summary>
            public List<InoutCash> InoutcashList { get; set; }
        }
        public class SV_RES_20 : RESSA
        {
        }

        // GolfStoreInfo 동기화 요청및 응답
        public class SV_REQ_21 : REQSA
        {
            /// <summary>
            /// GolfStoreInfo upload. golfStoreInfo_Res near the end returns the same type under the
            /// lower-case name golfStoreList.
            /// </summary>
            public List<GolfStoreInfo> GolfStoreList { get; set; }
        }
        public class SV_RES_21 : RESSA
        {
        }


        // POSSYSTEM테이블 불러오기 요청및 응답
        public class SV_REQ_22 : REQSA
        {
        }
        public class SV_RES_22 : RESSA
        {
            public List<POSSystem> SystemList { get; set; }
        }

        // USER테이블 불러오기 요청및 응답
        public class SV_REQ_23 : REQSA
        {
        }
        public class SV_RES_23 : RESSA
        {
            public List<User> UserList { get; set; }
        }

        // SectionArea, Table 불러오기 요청및 응답
        public class SV_REQ_24 : REQSA
        {
        }
        public class SV_RES_24 : RESSA
        {
            public List<SectionArea> SectionList { get; set; }
            public List<SectionArea> GolfSectionList { get; set; }
            public List<Table> TableList { get; set; }
            public List<GolfTable> GolfTableList { get; set; }
        }

        // Printform 불러오기 요청및 응답
        public class SV_REQ_25 : REQSA
        {
        }
        public class SV_RES_25 : RESSA
        {
            public List<PrintForm> PrintformList { get; set; }
        }

        // CardCpname 불러오기 요청및 응답
        public class SV_REQ_26 : REQSA
        {
        }
        public class SV_RES_26 : RESSA
        {
            public List<CardCpname> CardcpnameList { get; set; }
        }

        // Product 불러오기 요청및 응답
        public class SV_REQ_27 : REQSA
        {
        }
        public class SV_RES_27 : RESSA
        {
            /// <summary>
            /// The product load returns the same five lists as SV_REQ_15 but no delete lists.
            /// </summary>
            public List<Category> CategoryList { get; set; }
            public List<Product> ProductList { get; set; }
            public List<ProductOption> OptionList { get; set; }
            public List<ProductOptionDetail> OptiondetailList { get; set; }
            public List<ProductOptionLink> ProductoptionlinkList { get; set; }
        }

        // PosSale 불러오기 요청및 응답
        public class SV_REQ_28 : REQSA
        {
        }
        public class SV_RES_28 : RESSA
        {
            public List<PosSale> PossaleList { get; set; }
        }

        // 선납불러오기 요청및 응답
        public class SV_REQ_29 : REQSA
        {
        }
        public class SV_RES_29 : RESSA
        {
            public List<Deposit> DepositList { get; set; }
        }

        // Order 불러오기 요청및 응답 (날짜 범위 지정)
        public class SV_REQ_30 : REQSA
        {
            /// <summary>
            /// Only the order load takes a range. Both ends are plain strings, so no date format or
            /// order between start and end is enforced here.
            /// </summary>
            public string startdate { get; set; }
            public string enddate { get; set; }
        }
        public class SV_RES_30 : RESSA
        {
            /// <summary>
            /// Same six order lists and names as SV_REQ_17, so loaded data can be resent unchanged.
            /// </summary>
            public List<Order> OrderList { get; set; }
            public List<OrderProduct> OrderproductList { get; set; }
            public List<OrderOption> OrderoptionList { get; set; }
            public List<OrderOptionDetail> OrderoptiondetailList { get; set; }
            public List<OrderPayment> OrderpaymentList { get; set; }
            public List<OrderPrintRow> OrderprintrowList { get; set; }
        }

        // OrderWait 불러오기 요청및 응답
        public class SV_REQ_31 : REQSA
        {
        }
        public class SV_RES_31 : RESSA
        {
            public List<OrderWait> OrderwaitList { get; set; }
        }


        // InoutCash 불러오기 요청및 응답
        public class SV_REQ_32 : REQSA
        {
        }
        public class SV_RES_32 : RESSA
        {
            public List<InoutCash> InoutcashList { get; set; }
        }

        // Printer 불러오기 요청및 응답
        public class SV_REQ_33 : REQSA
        {
        }
        public class SV_RES_33 : RESSA
        {
            public List<Printer> PrinterList { get; set; }
        }

        // Cat 불러오기 요청및 응답
        public class SV_REQ_34 : REQSA
        {
        }
        public class SV_RES_34 : RESSA
        {
            public List<CAT> CatList { get; set; }
        }

        // Category 동기화 요청및 응답
        public class SV_REQ_38 : REQSA
        {
            /// <summary>
            /// Category-only upload, one of the per-table splits of SV_REQ_15.
            /// </summary>
            public List<Category> CategoryList { get; set; }
        }
        public class SV_RES_38 : RESSA
        {
        }
        // Product 동기화 요청및 응답
        public class SV_REQ_39 : REQSA
        {
            public List<Product> ProductList { get; set; }
        }
        public class SV_RES_39 : RESSA
        {
        }
        // productOption 동기화 요청및 응답
        public class SV_REQ_40 : REQSA
        {
            /// <summary>
            /// Unlike the link request below, this delete list has no initializer and stays null
            /// unless set.
            /// </summary>
            public List<int> DeleteoptionseqList { get; set; }
            public List<ProductOption> OptionList { get; set; }
        }
        public class SV_RES_40 : RESSA
        {
        }
        // productOptionDetail 동기화 요청및 응답
        public class SV_REQ_41 : REQSA
        {
            /// <summary>
            /// Option detail deletes by seq value, sent alongside the detail rows to keep.
            /// </summary>
            public List<int> DeleteoptiondetailseqList { get; set; }
            public List<ProductOptionDetail> OptiondetailList { get; set; }
        }
        public class SV_RES_41 : RESSA
        {
        }
        // productOptionLink 동기화 요청및 응답
        public class SV_REQ_42 : REQSA
        {
            public List<ProductOptionLink> ProductoptionlinkList { get; set; }
            /// <summary>
            /// The only delete list given an initializer. A new SV_REQ_42 therefore always sends an
            /// empty list rather than null when no deletes are set.
            /// </summary>
            public List<int> DeleteproductoptionlinkseqList { get; set; } = new List<int>();
        }
        public class SV_RES_42 : RESSA
        {
        }

        // 업소정보 수정 요청및 응답
        public class SV_REQ_43 : REQSA
        {
            /// <summary>
            /// Store details sent for update: business number and name, store code and fixed code.
            /// </summary>
            public string businessnum { get; set; }
            public string businessname { get; set; }
            public string storecode { get; set; }
            public string fixedcode { get; set; }
        }
        public class SV_RES_43 : RESSA
        {
        }

        // 사용자 비밀번호 질의 요청및 응답
        public class SV_REQ_44 : REQSA
        {
            /// <summary>
            /// Asks for one user by number; the reply returns userpassword as a string.
            /// </summary>
            public string userno { get; set; }
        }
        public class SV_RES_44 : RESSA
        {
            public string userpassword { get; set; }
        }

        // OtherPay 동기화 요청및 응답
        public class SV_REQ_45 : REQSA
        {
            /// <summary>
            /// OtherPay upload; SV_RES_46 is the matching load.
            /// </summary>
            public List<OtherPay> OtherpayList { get; set; }
        }
        public class SV_RES_45 : RESSA
        {
        }
        // OtherPay 불러오기 요청및 응답
        public class SV_REQ_46 : REQSA
        {
        }
        public class SV_RES_46 : RESSA
        {
            public List<OtherPay> OtherpayList { get; set; }
        }

        // ===== 패치보드 추가 20250611 =====
        //  ParsePattern 불러오기 요청 및 응답
        public class SV_REQ_47 : REQSA
        {
           /// <summary>
           /// Loads parse patterns with a single checkdate string; its format is not set here.
           /// </summary>
           public string checkdate { get; set; }
        }
        public class SV_RES_47 : RESSA
        {
            public List<ParsePattern> ParsePatternList { get; set; }
        }
        // ExternOrder 동기화 요청및 응답
        public class SV_REQ_48 : REQSA
        {
            /// <summary>
            /// ExternOrder upload; SV_RES_49 returns ExternOrderList.
            /// </summary>
            public List<ExternOrder> ExternOrderList { get; set; }
        }
        public class SV_RES_48 : RESSA
        {
        }

        // ExternOrder 불러오기 요청및 응답
        public class SV_REQ_49 : REQSA
        {
        }
        public class SV_RES_49 : RESSA
        {
            public List<ExternOrder> ExternOrderList { get; set; }
        }

        // OCR 이미지 전송 요청및 응답
        public class SV_REQ_50 : REQSA
        {
            /// <summary>
            /// The OCR request adds only a prompt string to the base fields. The reply returns a
            /// ReceiptDetail under receiptData.
            /// </summary>
            public string prompt { get; set; }
        }
        public class SV_RES_50 : RESSA
        {
            public ReceiptDetail receiptData { get; set; }
        }
        // ===== END 패치보드 추가 20250611 =====

        // =================== POST API REQUEST / RESPONSE ===================
        // REQUEST 기본 값
        public class Init_Req : ComnVO
        {
            /// <summary>
            /// Inherits REQSA through ComnVO even though ComnVO is declared below; declaration
            /// order does not matter in C#.
            /// </summary>
            public string appID { get; set; }
            /// <summary>
            /// The private setter means only the constructor assigns deviceOS. Login_Req, which
            /// also derives from ComnVO, has its own freely settable deviceOS.
            /// </summary>
            public string deviceOS { get; private set; }
            public string appVersion { get; set; }

            /// <summary>
            /// Takes the app key as an argument and fills app ID and version from Util. It leaves
            /// deviceID, companynum and tempDeviceID for the caller to set.
            /// </summary>
            public Init_Req(string appKeyID)
            {
                appID = Util.getAppID();
                this.appKeyID = appKeyID;
                deviceOS = "3"; // 1 : IOS, 2 : AOS, 3:WINDOWS
                appVersion = Util.getVersion();
            }
        }

        public class ComnVO : REQSA
        {
            /// <summary>
            /// Adds a temporary device ID next to the inherited deviceID. ToString prints only
            /// appKeyID and deviceID, so tempDeviceID never shows up in that text.
            /// </summary>
            public string tempDeviceID { get; set; }
            public override string ToString()
            {
                return $"[ComnVO] appKeyID: {appKeyID}, deviceID: {deviceID}";
            }
        }

        public class QrCheck_Req : ComnVO
        {
            /// <summary>
            /// The Required attribute is metadata only. Building or assigning the object does not
            /// reject a null fixedCode by itself.
            /// </summary>
            [Required]
            public string fixedCode { get; set; }
        }

        public class MerchantNoBusinessNoCheck_Req : ComnVO
        {
            /// <summary>
            /// Only merchantNo carries Required; businessNumber may be left null.
            /// </summary>
            [Required]
            public string merchantNo { get; set; }
            public string businessNumber { get; set; }
        }

        public class QrReopen_Req : ComnVO
        {
            /// <summary>
            /// Reopening sends an auth transaction ID and value along with a legacy password and a
            /// new password and confirmation pair. No check in this class compares the pair.
            /// </summary>
            public string fixedCode { get; set; }
            public string merchantNo { get; set; }
            public string authTxId { get; set; }
            public string authValue { get; set; }
            public string pcposLegacyPassword { get; set; }
            public string password { get; set; }
            public string passwordConfirm { get; set; }
        }

        public class QrOpen_Req : ComnVO
        {
            public string fixedCode { get; set; }
            public string merchantNo { get; set; }
            public string password { get; set; }
            public string passwordConfirm { get; set; }
            /// <summary>
            /// Terms go as a string array here, while the load responses use typed lists.
            /// </summary>
            public string[] terms { get; set; }
            public string posType { get; set; }
            public string posName { get; set; }
        }

        public class Login_Req : ComnVO
        {
            /// <summary>
            /// Three properties use explicit backing fields but behave like plain get/set
            /// properties. loginType uses an automatic property.
            /// </summary>
            private string _password;
            private string _fixedCode;
            private string _deviceOS;

            [Required]
            public string password { get { return _password; } set { _password = value; } }
            public string fixedCode { get { return _fixedCode; } set { _fixedCode = value; } }
            public string loginType { get; set; }
            public string deviceOS { get { return _deviceOS; } set { _deviceOS = value; } }
        }

        public class Notice_Req : ComnVO
        {
            public string pageNo { get; set; }
        }

        public class NoticeDetail_Req : ComnVO
        {
            public string noticeSeq { get; set; }
        }

        // RESPONSE 기본 값
        public class ReqAppInfo_Res : RESSA
        {
            /// <summary>
            /// The app info response brings back its own appKeyID on top of the base fields. The
            /// isUpdate, isMandatory, isNotice and isSystem flags are strings, while needReopen is
            /// a bool.
            /// </summary>
            public string appKeyID { get; set; }
            public string isUpdate { get; set; }
            public string isMandatory { get; set; }
            public string isNotice { get; set; }
            public string isSystem { get; set; }
            public bool needReopen { get; set; }
            public string sessionID { get; set; }
            /// <summary>
            /// Notice and system seq values are long, unlike the int and string seq values used
            /// elsewhere.
            /// </summary>
            public long noticeSeq { get; set; }
            public long systemSeq { get; set; }
            public string popContent { get; set; }
            public string workStDate { get; set; }
            public string workEdDate { get; set; }
        }

        public class TermsList_Res : RESSA
        {
            public List<TermItem> termsList { get; set; }
        }

        /// <summary>
        /// Derives from REQSA directly rather than ComnVO, so it has no tempDeviceID.
        /// </summary>
        public class OrderInfo_Req : REQSA
        {
            public string fixedCode { get; set; }
            public string orderSeq { get; set; }
        }

        public class OrderInfo_Res : RESSA
        {
            /// <summary>
            /// Returns the order as a MenuOrder plus two string flags. The success string is
            /// separate from the base isSuccess check.
            /// </summary>
            public MenuOrder menuOrder { get; set; }
            public string orderAcceptFlag { get; set; }
            public string success { get; set; }
        }

        public class ChangeSaleStatus_Req : REQSA
        {
            public string fixedCode { get; set; }
            /// <summary>
            /// salesFlag is an int here, and the response echoes it back as an int.
            /// </summary>
            public int salesFlag { get; set; }
        }

        public class ChangeSaleStatus_Res : RESSA
        {
            /// <summary>
            /// The counts and the seq lists are separate fields; nothing here keeps a count equal
            /// to its list's length.
            /// </summary>
            public int waitingOrderCount { get; set; }
            public int deliveryCancelCount { get; set; }
            public List<string> waitingOrderSeq { get; set; }
            public List<string> deliveryCancelSeq { get; set; }
            public int salesFlag { get; set; }
        }

        public class resetPassword_Req : REQSA
        {
            public string fixedCode { get; set; }
            /// <summary>
            /// Reset request: a fixed code and a reset type string. The response reports the result
            /// in resetFlag.
            /// </summary>
            public string resetType { get; set; }
        }

        public class resetPassword_Res : RESSA
        {
            public string resetFlag { get; set; }
        }


        public class requestOrderDelivery_Req : REQSA
        {
            public string orderNo { get; set; }
            public string storeCode { get; set; }
            public int companyType { get; set; }
            public string fixedCode { get; set; }
            /// <summary>
            /// Total, delivery fee and actual paid amounts are separate ints, and nothing here ties
            /// them to each other. orderTime is the only DateTime in these classes.
            /// </summary>
            public int totalPayAmt { get; set; }
            public int deliveryFee { get; set; }
            public string orderPhoneNo { get; set; }
            public string destPhoneNo { get; set; }
            public string destJibunAddr { get; set; }
            public string destJibunDetailAddr { get; set; }
            public string destRoadAddr { get; set; }
            public string destRoadDetailAddr { get; set; }
            public int actualPayAmt { get; set; }
            public int pickup_in { get; set; }
            /// <summary>
            /// Menu items go as plain strings rather than the product types used by the sync
            /// requests.
            /// </summary>
            public List<string> menuList { get; set; }
            public DateTime orderTime { get; set; }
            public string toOwner { get; set; }
            public string toRider { get; set; }
            public int deliveryTime { get; set; }
            public int isEvdanorOrder { get; set; }
        }

        public class requestOrderDelivery_Res : RESSA
        {
            /// <summary>
            /// Carries only a userpassword string on top of the base result, the same field as
            /// SV_RES_44.
            /// </summary>
            public string userpassword { get; set; }
        }

        public class golfStoreInfo_Req : REQSA
        {
        }
        public class golfStoreInfo_Res : RESSA
        {
            /// <summary>
            /// Returns GolfStoreInfo rows, the type SV_REQ_21 uploads, with no request fields
            /// beyond REQSA.
            /// </summary>
            public List<GolfStoreInfo> golfStoreList { get; set; }
        }
    }
}
