using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using static Veldevel.Common.SmartroVCommon;

namespace Veldevel.Common
{

    /// <summary>
    /// One instance holds the parameters of a single transaction at a time. The Call* methods,
    /// MakeData, TransMain and TradeParser all read and write the same private fields, and
    /// TransMain is the only place a request is sent.
    /// </summary>
    public class SmartRoVCatHandler
    {
        /// <summary>
        /// Receives results. TransMain, TradeParser and GetDeviceInfo test it with 'is' against
        /// CommonRegistPopup and UCConfig_CATRegisterPopup. An owner of any other type, or a null
        /// owner, gets no messages, and TradeParser returns before logging when it is null.
        /// </summary>
        public object Owner { get; set; }
        /// <summary>
        /// Passed through untouched: the cash methods store the caller's tag here, and it is handed
        /// back unchanged in UpdateCashData and in the NextCatCash calls.
        /// </summary>
        public object Tag { get; set; }
        /// <summary>
        /// Candidate locations checked in order by CheckVCATInstalled. The list is rebuilt on each
        /// call because one entry depends on the current user's desktop folder.
        /// </summary>
        List<string> VCATPathList;
        /// <summary>
        /// Gate for every trade entry point except GetDeviceInfo. It starts false and only
        /// CheckVCATInstalled sets it, so without that call the Call* methods and UserCancel return
        /// without doing anything.
        /// </summary>
        public bool isinstalled { get; set; }

        /// <summary>
        /// Selects how the cash identifier is encoded: 0 routes it through MakeCashNumSetting, 1
        /// through MakeBizNumSetting, and any other value through neither, which leaves cashnum as
        /// it was. The value is also passed back to the owner in the NextCatCash calls.
        /// </summary>
        private int cashnumtype;
        /// <summary>
        /// Read by TradeParser for cash replies. True creates a record through MakeNewCashData;
        /// false updates the record identified by Tag through UpdateCashData.
        /// </summary>
        private bool makecashdataflag;


        /// <summary>
        /// Win32 SendMessage overloads that differ in how wParam and lParam are marshalled: as raw
        /// pointers, as a writable UTF-16 buffer, or as an input string.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SendMessage(IntPtr hwnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Chooses which column of stKeyType names each field for the native calls: 3 sends the
        /// code string and 4 sends the display name. The same value is passed to SMTTrade and
        /// SMTTradeAsyn. Any other value makes DATASet send an empty key and makes DATAGet skip the
        /// read unless nKey is -1.
        /// </summary>
        public int m_rdKeyType { get; set; } = 3;
        /// <summary>
        /// Window handle given to SMTConnect. It stays zero within this class.
        /// </summary>
        private IntPtr m_nHwnd = (IntPtr)0;

        /// <summary>
        /// Cash-receipt classification sent in the installment field. It is the number type
        /// followed by a literal 3, so its initial value is "03", and the cash methods rebuild it:
        /// "03" for type 0 and "13" for type 1.
        /// </summary>
        string m_rdCashGb = string.Format("{0}{1}", 0, 3);
        /// <summary>
        /// Sent under TELE_CASH_CANCEL_REASON on cash cancellations, trade types 4 and 12.
        /// </summary>
        string m_rdCashCancelGb = string.Format("{0}", 1);
        /// <summary>
        /// Sent under TELE_SIGN_SET for card approval and card cancellation, trade types 1 and 2.
        /// </summary>
        string m_rdSignGb = string.Format("{0}", 2);
        /// <summary>
        /// Sent under TELE_SIGN_SET for trade types 3 and 4. Trade types 11 and 12 send a literal
        /// "3" there instead.
        /// </summary>
        string m_rdCashInput = string.Format("{0}", 0);
        /// <summary>
        /// These terminal and sign pad settings, and the mode fields after them, are sent only by
        /// trade type 6, each under its own configuration key.
        /// </summary>
        string m_cbTermPort = "3";
        string m_cbTermBaud = "38400";
        string m_cbSignPort = "3";
        string m_cbSignBaud = "38400";
        string m_rdEnvSign = "0";
        string sDisExeMode = "0";
        string sCashData = "";
        /// <summary>
        /// Selects the synchronous path in TransMain, which trades, parses the reply and
        /// disconnects in one call. It is initialised to true and no code here changes it. The
        /// SMTTradeAsyn path does no parsing and leaves ConnectFlag set.
        /// </summary>
        bool m_ckIsSync = true;
        string m_rdExec = "0";

        /// <summary>
        /// Approval number and date sent with a cancellation. The cancel Call* methods set them,
        /// and TradeParser then overwrites them with the values from each reply it accepts.
        /// </summary>
        string approvenum = "";
        string approvedate = "";
        /// <summary>
        /// Amount as decimal text, sent as the approval amount. Every Call* method overwrites this
        /// default with amt before trading.
        /// </summary>
        string approveprice = "1004";
        string taxvalue = "";
        /// <summary>
        /// Installment value for card trades. MakeCashNumSetting sets "00" and MakeBizNumSetting
        /// sets "10". TradeParser replaces it with the reply's value before converting it with
        /// Convert.ToInt32.
        /// </summary>
        string installvalue = "00";
        /// <summary>
        /// Identifier records built by MakeCashNumSetting and MakeBizNumSetting. Nothing in this
        /// class resets it, so each call appends to what earlier calls left.
        /// </summary>
        string filter = "";
        /// <summary>
        /// Cash identifier exactly as the caller passed it. It is kept to hand back in the
        /// NextCatCash calls after a connect or trade failure.
        /// </summary>
        string origincashnum = "";

        /// <summary>
        /// A non-empty cashnum marks the current transaction as a cash receipt with an identifier.
        /// That makes failures in TransMain and TradeParser call NextCatCashApproveCall or
        /// NextCatCashApproveCancelCall instead of showing an error. The card methods clear it, so
        /// their failures take the error path.
        /// </summary>
        string cashnum = "";
        /// <summary>
        /// Original approval number and date of the trade being cancelled. Unlike approvenum and
        /// approvedate, TradeParser never overwrites them, so they still hold the original values
        /// when the minus-record methods run. When both are non-empty, a cash failure goes to
        /// NextCatCashApproveCancelCall rather than NextCatCashApproveCall.
        /// </summary>
        string originapprovenum = "";
        string originapprovedate = "";

        private string strSonarTemp { get; set; } = String.Empty;

        /// <summary>
        /// Field table for the native calls; each entry pairs an enum member with a code string and
        /// a display name. DATASet and DATAGet index it by the enum's integer value, so an entry's
        /// position, not its code, decides which key a member produces. Inserting or reordering
        /// entries shifts every later lookup. The final entry, cast from -1, ends the table.
        /// </summary>
        private _ST_DATA_[] stKeyType =
        {
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BCC,                               "0001", "BCC"            ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DDC_CODE,                          "0002", "DDC 코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TELEGRAM_ETX,                      "0003", "ETX"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FILLER1,                           "0004", "FILLER1"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FILLER2,                           "0005", "FILLER2"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TELEGRAM_FS,                       "0006", "FS"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MASTERKEY_IDX,                     "0007", "MASTERKEY INDEX"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TELEGRAM_STX,                      "0008", "STX"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SAM_ID,                            "0009", "SAM ID"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SW_VERSION,                        "0010", "S/W 버전"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_VERSION_INFO,                      "0011", "Version 정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_WORKING_KEY,                       "0012", "WORKING KEY"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FRANCHISE_INFO,                    "0013", "가맹점 정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FRANCHISE_NAME,                    "0014", "가맹점명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FRANCHISE_ID,                      "0015", "가맹점번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FRANCHISE_TELEPHONE,               "0016", "가맹점전화"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FRANCHISE_ADDRESS,                 "0017", "가맹점주소"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_AVAILABLE_SCORES,                  "0018", "가용점수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TRADE_UNIQUE_ID,                   "0019", "거래고유번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TRADE_UNIQUE_ID_13,                "0020", "거래고유번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE,               "0021", "거래구분코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DEAL_DATE_TIME,                    "0022", "거래일시"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_AFTER_TRADE_BALANCE,               "0023", "거래후잔액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PAYMENT_DIVISION,                  "0024", "결제구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ADD_TAX_AMOUNT,                    "0025", "과세금액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MEACHINE_SERIAL_NUMBER,            "0026", "기기 일련번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RANDOM_NUMBER,                     "0027", "난수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ACCRUE_SCORES,                     "0028", "누적점수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TERMINAL_NUMBER,                   "0029", "단말기 번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TERMINAL_VERSION,                  "0030", "단말기버젼"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PERSON_NAME,                       "0031", "담당자"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_REPRESENTATIVE_PERSON,             "0032", "대표자명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PURCHASE,                          "0033", "매입사"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PURCHASE_NAME,                     "0034", "매입사명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SALES_TIME,                        "0035", "매출시간"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SALES_DATE,                        "0036", "매출일자"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_HEADER,                            "0037", "머리말"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MISS_PAGE_COUNT,                   "0038", "미출력 페이지수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ISSUE,                             "0039", "발급사"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ISSUE_NAME,                        "0040", "발급사명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_OCCUR_SCORES,                      "0041", "발생점수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_PURCHASE,                    "0042", "보너스 매입사"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_ISSUE,                       "0043", "보너스 발급사"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_USED_SEPARATE,               "0044", "보너스 사용구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_APPROVAL_ID,                 "0045", "보너스 승인번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_RESPONSE_CODE,               "0046", "보너스 응답코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_INFO,                        "0047", "보너스 정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_OUTPUT_MSG,                  "0048", "보너스 출력메세지"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_SEPARATE,                    "0049", "보너스구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BONUS_CARD_NUMBER,                 "0050", "보너스카드번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SERVICE_CHARGE,                    "0051", "봉사료"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ADD_INFO_SEPARATE,                 "0052", "부가정보 구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PASSWORD,                          "0053", "비밀번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_NUMBER,                   "0054", "사업자번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA,                   "0055", "사인이미지데이터"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGNPAD_ID,                        "0056", "사인패드기기정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_GOOD_INFO,                         "0057", "상품정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGN_SET,                          "0058", "서명여부"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGN_IMAGE_INFO,                   "0059", "서명이미지정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SERVER_TRADE_DATE,                 "0060", "서버거래일시"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SERVICE_SEPARATE,                  "0061", "서비스 구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SERVICE_TYPE,                      "0062", "서비스 유형"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TAX,                               "0063", "세금"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT,                   "0064", "승인금액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_APPROVAL_ID,                       "0065", "승인번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_DIVISION,                 "0066", "업무구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RECEIPT_PRINT_TYPE,                "0067", "영수증인쇄유형"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SALE_DATA_POS_NO,                  "0068", "영업일자 및 POS No"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_REQUEST_NUMBER,                    "0069", "요청번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_REQUEST_CODE,                      "0070", "요청코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BASE_TRADE_DATE,                   "0071", "원거래일자"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_EXPIRY_DATE,                       "0072", "유효기간"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RESPONSE_CODE,                     "0073", "응답코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_IMAGE_DATA,                        "0074", "이미지 데이터"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PRINT_MSG,                         "0075", "인쇄메세지"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SAVE_INDEX,                        "0076", "저장 된 Index"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_IMAGE_NAME,                        "0077", "이미지 이름"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BALANCE,                           "0078", "잔액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TELEGRAM_SIZE,                     "0079", "전문 Size"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RECEIPT_TITLE,                     "0080", "전표타이틀"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_INFO_CHANGE_WORK,                  "0081", "정보변경업무"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PAYMENT_LIST,                      "0082", "정산내역"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PAYMENT_TIME,                      "0083", "정산시간"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PAYMENT_DATE,                      "0084", "정산일자 "      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_NORMAL_CHECK_RESPONSE_TIME,        "0085", "정상수표 응답시간"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TOTAL_BUY_AMOUNT_AND,              "0086", "총 매출 금액외"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_WITHDRAWAL_AMOUNT,                 "0087", "출금가능액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_OUTPUT_DATA,                       "0088", "출력데이터"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_OUTPUT_MSG,                        "0089", "출력메세지"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CASH_CANCEL_REASON,                "0090", "취소 사유"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CARD_NUMBER,                       "0091", "카드번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_COUPON_NUMBER,                     "0092", "쿠폰번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ITEM_NAME,                         "0093", "품목명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK,     "0094", "할부개월 및 사용구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD,                "0095", "할부개월"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_HASH_CODE,                         "0096", "해쉬코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CASH_APPROVAL_TYPE,                "0097", "현금승인유형"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DISPLAY_MSG_1,                     "0098", "화면메세지1"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DISPLAY_MSG_2,                     "0099", "화면메세지2"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DISPLAY_MSG_3,                     "0100", "화면메세지3"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_DISPLAY_MSG,                       "0101", "화면메세지"),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_STATE_CODE,                        "0102", "상태 코드"),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_WAIT_TIME,                         "0103", "대기시간"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TOTAL_ACCOUNT_NUM,                 "0104", "총계좌수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ACCOUNT_INFO,                       "0105", "계좌정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PROCESSING_RESULT,                 "0106", "처리결과"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SELECT_ACCOUNT_INDEX,              "0107", "선택계좌인덱스"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TRADE_KIND,                        "0108", "거래종류"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TRADE_AMOUNT,                      "0109", "거래금액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ACCEPT_ACCOUNT_INFO,               "0110", "수취계좌정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CARD_SERIAL_NUMBER,                "0111", "카드일련번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ISSUING_ENTITY_IDENTIFICATION_NUM, "0112", "발행기관식별번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ENCRYPTION_INFO,                   "0113", "암호화정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_GOODS_NUMBER,              "0114", "바코드 번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_GOODS_NAME,                "0115", "바코드 상품 이름"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_GOODS_VOLUME,              "0116", "바코드 상품 수량"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_GOODS_PRICE,               "0117", "바코드 상품 가격"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_DATA_COUNT,                "0118", "바코드DATA개수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BARCODE_DATA,                      "0119", "바코드DATA"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TOTAL_AMOUNT,                      "0120", "총결제금액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RESPONSE_MSG1,                     "0121", "응답메세지1"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RESPONSE_MSG2,                     "0122", "응답메세지2"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RESPONSE_MSG3,                     "0123", "응답메세지3"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_RESPONSE_MSG4,                     "0124", "응답메세지4"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_REFUND_AMOUNT_INFO,                "0125", "구매환불금액정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BILLKEY,                           "0126", "BILLKEY"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_USER_INFO,                         "0127", "사용자정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PG_CERIFICATION_DATA,              "0128", "PG 인증데이터"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_ISUUE_CERIFICATION_SEP,            "0129", "발급인증처리구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_PG_CERIFICATION_SERVER_ID,         "0130", "PG 인증서버 거래 ID"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MOBILE_NEWS_AGENCY,                "0131", "휴대폰통신사"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MOBILE_NUMBER,                     "0132", "휴대폰번호"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_STORE_USER_ID,                     "0133", "가맹점 USER ID" ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_STORE_EXTRA_USER_ID,               "0134", "가맹점 EXTRA USER ID"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SUB_ID,                            "0135", "서브몰 ID"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TOKEN,                             "0136",  "TOKEN"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FINANCIAL_INSTITUTION_NAME,        "0137", "금융기관명"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_MASKED_FINANCIAL_INFO,             "0138", "마스킹 된 금융정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_TOKEN_SUBSCRIPTION_POLICY,          "0139", "토큰구독정책"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_AGENCY_DESIGNATION_ERROR_MSG,      "0140", "기관지정에러메시지"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_FINANCE_INFO_EXPIRY_DATE,          "0141", "금융정보유효기간"      ),

                new _ST_DATA_(MSG_ITME_ENUM.TELE_OCCUR_SCORES_BEFORE ,               "0500", "발생전점수"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CHECK_SEPARATE        ,            "0501", "수표구분"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CHECK_INFO             ,           "0502", "수표정보"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CHECK_DATE           ,             "0503", "수표발생일자"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CHECK_CODE            ,            "0504", "권종코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CHECK_AMOUNT          ,            "0505", "수표금액"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CAT_PORT               ,            "0506", "단말기포트"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CAT_BPS                ,            "0507", "단말기속도"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGNPAD_TYPE          ,             "0508", "사인패드 유형"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGNPAD_PORT          ,             "0509", "사인패드포트"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_SIGNPAD_BPS          ,              "0510", "사인패드속도"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_OPERATION_METHOD     ,              "0511", "운영방식"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_LINKED_TRADE_DISPLAY   ,            "0512", "연동승인거래화면"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_CURRENCY_CODE          ,            "0513", "통화코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_STORE_CODE             ,            "0514", "점포코드"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_01        ,           "0515", "사업자#1"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_02       ,            "0516", "사업자#2"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_03       ,            "0517", "사업자#3"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_04       ,            "0518", "사업자#4"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_05        ,           "0519", "사업자#5"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_06      ,             "0520", "사업자#6"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_07       ,            "0521", "사업자#7"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_08       ,            "0522", "사업자#8"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_09       ,            "0523", "사업자#9"      ),
                new _ST_DATA_(MSG_ITME_ENUM.TELE_BUSINESS_INFO_10       ,            "0524", "사업자#10"      ),
                new _ST_DATA_((MSG_ITME_ENUM)(-1), "END", "END")
        };


        /// <summary>
        /// Does no setup. Trades stay disabled until CheckVCATInstalled has set isinstalled.
        /// </summary>
        public SmartRoVCatHandler()
        {

        }

        /// <summary>
        /// Looks for the terminal program in two fixed install folders, then for a shortcut on the
        /// desktop, and stops at the first path that File.Exists accepts. It returns the result and
        /// also stores it in isinstalled. The flag is reset first, so a failed check also disables
        /// trading after an earlier success.
        /// </summary>
        public bool CheckVCATInstalled()
        {
            isinstalled = false;

            // DesktopDirectory resolves to the current user's desktop, so the third candidate
            // depends on which account runs the program.
            string documentpath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string vcatpath = documentpath + "\\Smartro VCat.lnk";

            VCATPathList = new List<string>()
            {
                "D:\\\\Smartro VCat\\\\Bin\\\\VCatAutoRun.exe",
                "C:\\\\Smartro VCat\\\\Bin\\\\VCatAutoRun.exe",
                vcatpath
            };

            foreach (var path in VCATPathList)
            {
                if (File.Exists(path))
                {
                    isinstalled = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Launches the setup program from the exe folder under the application directory and
        /// returns at once, without waiting for setup to finish. isinstalled is not updated, so
        /// CheckVCATInstalled has to run again after installation before trading works.
        /// </summary>
        public void StartCATInstall()
        {
            strSonarTemp = string.Empty;  // Sonar

            string fileName = "SmartroVCatSetup.exe";

            Process proc = new Process();
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            proc.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\exe\\" + fileName;
            // The runas verb asks Windows for elevation, which takes effect only with
            // UseShellExecute set to true. If the user declines the prompt, Start throws a
            // Win32Exception to the caller.
            proc.StartInfo.Verb = "runas";
            proc.StartInfo.RedirectStandardOutput = false;
            proc.StartInfo.RedirectStandardError = false;
            proc.Start();
        }

        private void MyBackgroundWorkerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Card approval. It copies the amount, tax and installment into the shared fields, clears
        /// every cash and original-approval value, then runs trade type 1 on a worker thread. The
        /// call returns before the trade finishes, and results reach the owner only through
        /// TradeParser or the error paths in TransMain. An exception escaping DoWork is stored for
        /// RunWorkerCompleted, which has no handler here, so it does not reach the caller.
        /// </summary>
        public void CallMakeCardApprove(CatItem item, int amt, int tax, string install)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                // The fields are assigned inside DoWork, so they change only when the worker
                // starts. For example, amt 15000 and tax 1364 become "15000" and "1364".
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                installvalue = install;
                // Clearing cashnum makes a failed card trade show an error instead of calling the
                // NextCatCash methods on the owner.
                origincashnum = "";
                sCashData = "";
                cashnum = "";
                originapprovenum = "";
                originapprovedate = "";

                // TransMain's result is only formatted for LOG. The caller learns the outcome
                // through the owner callbacks.
                int iRv = TransMain(1, item);
                string str = string.Format("iRv = {0}", iRv);
                LOG(str);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Card cancellation. The original approval number and sale date go into approvenum and
        /// approvedate, which MakeData sends, and into originapprovenum and originapprovedate,
        /// which TradeParser later passes on. Runs trade type 2 on a worker thread.
        /// </summary>
        public void CallMakeCardApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string install, string saledate, string approvenumvalue, Object tag)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                approvenum = approvenumvalue;
                approvedate = saledate;
                installvalue = install;
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;
                origincashnum = "";
                sCashData = "";
                cashnum = "";

                int iRv = TransMain(2, item);
                string str = string.Format("iRv = {0}", iRv);
                LOG(str);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Cash-receipt approval with an identifier supplied by the caller. It stores the number
        /// type, rebuilds m_rdCashGb from it and keeps the raw number; then MakeCashApprove, on the
        /// worker thread, encodes the number and sends trade type 11. For example, numtype 1 gives
        /// m_rdCashGb "13" and routes the number through MakeBizNumSetting.
        /// </summary>
        public void CallMakeCashApprove(CatItem item, int amt, int tax, string cashnumber, int numtype, Object tag, bool makeflag)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                approveprice = amt.ToString();
                cashnumtype = numtype;
                taxvalue = tax.ToString();
                m_rdCashGb = string.Format("{0}{1}", numtype, 3);
                origincashnum = cashnumber;
                sCashData = cashnumber;
                Tag = tag;
                makecashdataflag = makeflag;

                MakeCashApprove(item, cashnumber);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Cash-receipt cancellation with a caller-supplied identifier. It records the original
        /// approval in both field pairs, then MakeCashApproveCancel sends trade type 12. When the
        /// number is non-empty and the type is 0 or 1, cashnum becomes non-empty, so a failure
        /// calls NextCatCashApproveCancelCall with these same values.
        /// </summary>
        public void CallMakeCashApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string cashnumber, int numtype, string saledate, string approvenumvalue, Object tag, bool makeflag)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                cashnumtype = numtype;
                m_rdCashGb = string.Format("{0}{1}", numtype, 3);
                approvenum = approvenumvalue;
                origincashnum = cashnumber;
                sCashData = cashnumber;
                approvedate = saledate;
                Tag = tag;
                makecashdataflag = makeflag;
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;

                MakeCashApproveCancel(item, cashnumber);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Cash-receipt approval without a passed identifier. The identifier fields are cleared and
        /// trade type 3 is sent, which writes m_rdCashInput as the input mode.
        /// </summary>
        public void CallGetNumFromCustomerApprove(CatItem item, int amt, int tax, int numtype, Object tag, bool makeflag)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                cashnumtype = numtype;
                m_rdCashGb = string.Format("{0}{1}", numtype, 3);
                origincashnum = "";
                sCashData = "";
                Tag = tag;
                makecashdataflag = makeflag;

                TransMain(3, item);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Cancels a cash receipt made without a passed identifier. It clears the identifier
        /// fields, records the original approval in both field pairs and sends trade type 4.
        /// MakeData fails that trade with -1 when approvenumvalue is empty and with -2 when
        /// saledate is empty.
        /// </summary>
        public void CallGetNumFromCustomerCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, int numtype, string saledate, string approvenumvalue, Object tag, bool makeflag)
        {
            if (!isinstalled)
                return;

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                cashnumtype = numtype;
                m_rdCashGb = string.Format("{0}{1}", numtype, 3);
                approvenum = approvenumvalue;
                approvedate = saledate;
                Tag = tag;
                makecashdataflag = makeflag;
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;
                sCashData = "";
                origincashnum = "";

                int iRv = TransMain(4, item);
                string str = string.Format("iRv = {0}", iRv);
                LOG(str);
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Encodes the identifier according to cashnumtype, then sends trade type 11. The encoding
        /// step sets cashnum, installvalue and filter, while MakeData sends the raw number from
        /// sCashData.
        /// </summary>
        public void MakeCashApprove(CatItem item, string phonenumvalue)
        {
            if (cashnumtype == 0)
                MakeCashNumSetting(phonenumvalue);
            else if (cashnumtype == 1)
                MakeBizNumSetting(phonenumvalue);

            TransMain(11, item);
        }

        /// <summary>
        /// Uses the same encoding as MakeCashApprove, then trade type 12. MakeData returns -1 or -2
        /// when the original approval number or date is empty, and TransMain passes that value back
        /// as iRv.
        /// </summary>
        public void MakeCashApproveCancel(CatItem item, string phonenumvalue)
        {
            if (cashnumtype == 0)
                MakeCashNumSetting(phonenumvalue);
            else if (cashnumtype == 1)
                MakeBizNumSetting(phonenumvalue);

            int iRv = TransMain(12, item);
            string str = string.Format("iRv = {0}", iRv);
            LOG(str);
        }

        /// <summary>
        /// Sets cashnum and sets installvalue to "00", then appends one record to filter: "01", the
        /// length as three digits, then the number. For "12345" that is "01" + "005" + "12345" =
        /// "0100512345". A second call with the same number makes filter "01005123450100512345". An
        /// empty number returns after setting cashnum and leaves filter unchanged. Lengths above
        /// 999 print more than three digits.
        /// </summary>
        public void MakeCashNumSetting(string cashnumstring)
        {
            cashnum = cashnumstring;
            installvalue = "00";

            string strTemp = filter;
            String strBuf = cashnum;

            if (strBuf.Length == 0)
            {
                return;
            }

            string newStr = string.Format("{0}{1:000}{2}", "01", strBuf.Length, strBuf);
            if (strTemp.Length > 0)
            {
                strTemp += newStr;
            }
            else
            {
                strTemp = newStr;
            }

            filter = strTemp;
        }

        /// <summary>
        /// Business-number variant of MakeCashNumSetting. installvalue becomes "10" and the record
        /// prefix is "50", so "1234567890" appends "50" + "010" + "1234567890". The same
        /// empty-input and accumulation rules apply.
        /// </summary>
        public void MakeBizNumSetting(string cashnumstring)
        {
            cashnum = cashnumstring;
            installvalue = "10";

            string strTemp = filter;
            String strBuf = cashnum;

            if (strBuf.Length == 0)
            {
                return;
            }

            string newStr = string.Format("{0}{1:000}{2}", "50", strBuf.Length, strBuf);
            if (strTemp.Length > 0)
            {
                strTemp += newStr;
            }
            else
            {
                strTemp = newStr;
            }

            filter = strTemp;
        }


        /// <summary>
        /// Device-information request. Unlike the Call* methods, it runs the install check itself
        /// and asks a UCConfig_CATRegisterPopup owner to show its not-installed popup on failure.
        /// On success it sends trade type 7 on a worker thread.
        /// </summary>
        public void GetDeviceInfo(CatItem item)
        {
            if (!CheckVCATInstalled())
            {
                if (Owner != null)
                {
                    if (Owner is UCConfig_CATRegisterPopup)
                    {
                        (Owner as UCConfig_CATRegisterPopup).ShowNoInstallPopup();
                    }
                }
                return;
            }

            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                string peername = item.CATName;

                // Only an exact result of 1 counts. TransMain returns the SMTTrade result, so any
                // other value, such as 100, skips the field reads and the check popup. The reads
                // happen after TransMain has already disconnected the synchronous session.
                if (TransMain(7, item) == 1)
                {
                    DATAGet((int)MSG_ITME_ENUM.TELE_BUSINESS_NUMBER, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_NAME, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_REPRESENTATIVE_PERSON, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_TELEPHONE, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_ADDRESS, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_TERMINAL_VERSION, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_FILLER1, peername);
                    DATAGet((int)MSG_ITME_ENUM.TELE_FILLER2, peername);

                    if (Owner != null)
                    {
                        if (Owner is UCConfig_CATRegisterPopup)
                        {
                            (Owner as UCConfig_CATRegisterPopup).ShowCheckPopup();
                        }
                    }
                }

            };
            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Sends trade type 5 synchronously on the caller's thread. When the CatItem is already
        /// marked connected, TransMain skips connecting for this type. The catch handles exceptions
        /// that TransMain lets through, such as a null item, whose CATName is read before
        /// TransMain's own try.
        /// </summary>
        public void UserCancel(CatItem item)
        {
            if (!isinstalled)
                return;

            try
            {
                TransMain(5, item);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
        }

        #region Smartro SMTAPI Sample Code

        /// <summary>
        /// Writes one request field for the native session named peername. The key is the code or
        /// the display name of the stKeyType entry, chosen by m_rdKeyType. The result of SMTSetData
        /// is not checked.
        /// </summary>
        private void DATASet(int nKey, string strValue, string peername)
        {
            string strKey = "";

            if (m_rdKeyType == 3)
            {
                strKey = stKeyType[nKey].strKEY;
            }
            else if (m_rdKeyType == 4)
            {
                strKey = stKeyType[nKey].strName;
            }

            int iRv = SmartroVCommon.SMTSetData(peername, strKey, strValue);
        }

        /// <summary>
        /// Reads one reply field into a 4096-character buffer prefilled with NULs. It returns the
        /// buffer's text whether or not SMTGetData reports a positive count, so a failed read still
        /// yields a string.
        /// </summary>
        private string DATAGet(int nKey, string peername)
        {
            int iRv = 0;
            string strKey = "";
            StringBuilder strBuf = new StringBuilder(new string('\0', 4096));

            // nKey -1 is a special form: it reads by the display name of the entry at position 101
            // and passes -1 as the last argument instead of 0, whatever m_rdKeyType holds.
            if (nKey == -1)
            {
                strKey = stKeyType[101].strName;
                if ((iRv = SmartroVCommon.SMTGetData(peername, strKey, strBuf, -1)) > 0)
                {
                    string str = string.Format("[{0}] <{1}>", strKey, strBuf);
                }
            }
            else if (m_rdKeyType == 3)
            {
                strKey = stKeyType[nKey].strKEY;
                if ((iRv = SmartroVCommon.SMTGetData(peername, strKey, strBuf, 0)) > 0)
                {
                    string str = string.Format("[{0}][{1}] <{2}>", strKey, stKeyType[nKey].strName, strBuf);
                }
            }
            else if (m_rdKeyType == 4)
            {
                strKey = stKeyType[nKey].strName;
                if ((iRv = SmartroVCommon.SMTGetData(peername, strKey, strBuf, 0)) > 0)
                {
                    string str = string.Format("[{0}] <{1}>", strKey, strBuf);
                }
            }

            return strBuf.ToString();
        }

        /// <summary>
        /// Fills the request for one trade type through DATASet. It returns 1, or a negative value
        /// when a cancellation lacks its original approval data. Types 1 to 7 are handled in the
        /// first chain and types 11 and 12 in a separate one. Any other type sets no fields and
        /// still returns 1, so TransMain still sends the trade.
        /// </summary>
        private int MakeData(int nTradeType, CatItem item)
        {
            string peername = item.CATName;
            // temp starts as the amount text and is reused for the installment, approval number
            // and date. Each branch therefore writes the amount before reassigning temp.
            string temp = approveprice;

            if (nTradeType == 1 || nTradeType == 3)  // 신용승인, 현금승인
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "0101", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, temp, peername);            // 승인금액

                if (nTradeType == 1)  // 신용승인
                {
                    DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "01", peername);        // 거래구분코드
                    temp = installvalue;
                    DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, temp, peername);        // 할부개월

                    DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, m_rdSignGb, peername);  // 서명
                }
                else  // 현금승인
                {
                    DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "02", peername);        // 거래구분코드
                    DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, m_rdCashGb, peername);  // 현금영수증 취소사유
                    DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, m_rdCashInput, peername);      // 카드번호 입력방식 : 수동입력
                }
            }
            else if (nTradeType == 2)  // 신용승인취소
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "2101", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "01", peername);            // 거래구분코드
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, temp, peername);            // 승인금액
                temp = installvalue;
                DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, temp, peername);            // 할부개월
                temp = approvenum;
                // An empty approval number or an empty original date ends this card cancellation
                // with -1. Trade types 4 and 12 return -2 for a missing date instead. TransMain
                // logs the value, disconnects and returns it.
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("승인번호가 없습니다");
                    return -1;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_ID, temp, peername);            // 원거래승인번호
                temp = approvedate;
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("원거래 일자가 없습니다");
                    return -1;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_BASE_TRADE_DATE, temp, peername);            // 원거래일자
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, m_rdSignGb, peername);      // 서명
            }
            else if (nTradeType == 4)  // 현금승인취소
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "2101", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "02", peername);            // 거래구분코드
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, temp, peername);            // 승인금액
                DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, m_rdCashGb, peername);      // 현금영수증 취소사유
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, m_rdCashInput, peername);   // 카드번호 입력방식 : 수동입력
                temp = approvenum;
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("승인번호가 없습니다");
                    return -1;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_ID, temp, peername);            // 원거래승인번호
                temp = approvedate;
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("원거래 일자가 없습니다");
                    return -2;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_BASE_TRADE_DATE, temp, peername);            // 원거래일자
                DATASet((int)MSG_ITME_ENUM.TELE_CASH_CANCEL_REASON, m_rdCashCancelGb, peername);  // 승인취소시 현금영수증 발행여부
            }
            else if (nTradeType == 5)  // 최종거래취소
            {
                // Trade type 5 sends only the service type. Together with TransMain's skipped
                // connect step for an item already marked connected, this lets UserCancel go out
                // over an existing session.
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "9901", peername);
            }
            else if (nTradeType == 6)
            {
                // Trade type 6 sends the fixed terminal, sign pad and mode settings from the m_cb
                // and m_rd fields rather than any transaction values.
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "0910", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_CAT_PORT, m_cbTermPort, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_CAT_BPS, m_cbTermBaud, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_SIGNPAD_TYPE, m_rdEnvSign, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_SIGNPAD_PORT, m_cbSignPort, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_SIGNPAD_BPS, m_cbSignBaud, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_OPERATION_METHOD, m_rdExec, peername);
                DATASet((int)MSG_ITME_ENUM.TELE_LINKED_TRADE_DISPLAY, sDisExeMode, peername);
            }
            else if (nTradeType == 7)
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "5201", peername);          // 전문종류
            }

            // This is a new if chain rather than an else-if. For types 11 and 12 the first chain
            // matches nothing, so these blocks alone build the request and temp still holds the
            // amount.
            if (nTradeType == 11)   // 현금영수증발행(자진발급)
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "0111", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, temp, peername);            // 승인금액
                DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "02", peername);            // 거래구분코드
                DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, m_rdCashGb, peername);      // 현금영수증 취소사유
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, "3", peername);             // 카드번호입력방식
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, sCashData, peername);       //식별번호
            }
            else if (nTradeType == 12)  // 현금영수증취소(자진발급)
            {
                DATASet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, "2111", peername);          // 전문종류
                DATASet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, "02", peername);            // 거래구분코드
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, temp, peername);            // 승인금액
                DATASet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, m_rdCashGb, peername);      // 현금영수증 취소사유
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_SET, "3", peername);   // 카드번호 입력방식 : 수동입력
                DATASet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, sCashData, peername);        //식별번호
                temp = approvenum;
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("승인번호가 없습니다");
                    return -1;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_APPROVAL_ID, temp, peername);            // 원거래승인번호
                temp = approvedate;
                if (temp.Length == 0)
                {
                    MakeLog.consoleLog("원거래 일자가 없습니다");
                    return -2;
                }
                DATASet((int)MSG_ITME_ENUM.TELE_BASE_TRADE_DATE, temp, peername);            // 원거래일자
                DATASet((int)MSG_ITME_ENUM.TELE_CASH_CANCEL_REASON, m_rdCashCancelGb, peername);  // 승인취소시 현금영수증 발행여부
            }

            return 1;
        }

        /// <summary>
        /// Runs one trade type end to end: connect, build the request, trade, report and
        /// disconnect. It returns the connect result when connecting fails, MakeData's negative
        /// code when the request cannot be built, -1 for a failed trade type 5, and otherwise the
        /// SMTTrade result. If an exception is caught, it returns whatever value had been reached.
        /// </summary>
        private int TransMain(int nTradeType, CatItem item)
        {
            string peername = item.CATName;
            int iRv = 0;

            try
            {
                StringBuilder retcode = new StringBuilder(new string('\0', 4096));
                // Every connection goes to the loopback address at port 13855, that is, to a
                // process on this machine.
                String straddress = string.Format("{0}:{1}", "127.0.0.1", "13855");

                // Connects only when the item is not marked connected. If it is marked connected,
                // only type 5 proceeds, with iRv forced to 1. For any other type iRv stays 0 and
                // the call takes the CONNECT ERROR path; for example, ConnectFlag true with type 1
                // reports "CONNECT ERROR (0)".
                if (item.ConnectFlag == false)
                {
                    iRv = SmartroVCommon.SMTConnect(peername, 0, straddress, m_nHwnd);
                }
                else if (item.ConnectFlag == true && nTradeType == 5)
                {
                    iRv = 1;
                }

                if (iRv > 0)
                {
                    // The item is marked connected before the request is built, so every exit
                    // below that disconnects also clears the flag. If the flag stayed set, later
                    // trades other than type 5 would take the CONNECT ERROR path.
                    item.ConnectFlag = true;

                    iRv = MakeData(nTradeType, item);
                    if (iRv < 0)
                    {
                        var STR = string.Format("MAKE FAIL !!! ({0})", iRv);
                        LOG(STR);
                        item.ConnectFlag = false;
                        SmartroVCommon.SMTDisconnect(peername);
                        return iRv;
                    }

                    if (m_ckIsSync == true)
                    {
                        // retcode receives a text that is used only in the log line. The decision
                        // below rests on the integer result.
                        iRv = SmartroVCommon.SMTTrade(peername, m_rdKeyType, retcode);
                        string str = string.Format("[{0}] Retcode ({1}) ({2})", "SYNC", retcode, iRv);
                        LOG(str);

                        // Negative results are failures. A failed type 5 disconnects and returns
                        // -1 at once, without notifying the owner.
                        if (iRv < 0)
                        {
                            str = string.Format("[{0}] Retcode ({1})", "SEND TO TR ERROR", iRv);

                            if (nTradeType == 5)
                            {
                                item.ConnectFlag = false;
                                SmartroVCommon.SMTDisconnect(peername);
                                return -1;
                            }

                            // A CommonRegistPopup owner is told of the failure in one of three
                            // ways, checked in order. A result of -4005 calls ChangeActCatList
                            // with 2. Otherwise a non-empty cashnum hands the saved cash values to
                            // NextCatCashApproveCancelCall when both origin approval fields are
                            // set, or else to NextCatCashApproveCall. Otherwise the error text is
                            // shown. A UCConfig_CATRegisterPopup owner always gets the error text.
                            if (Owner != null)
                            {
                                if (Owner is CommonRegistPopup)
                                {
                                    if (iRv == -4005)
                                    {
                                        (Owner as CommonRegistPopup).ChangeActCatList(item.CATName, 2);
                                    }
                                    else if (this.cashnum != "" && this.cashnum != null)
                                    {
                                        if (this.originapprovenum != "" && this.originapprovedate != "")
                                        {
                                            (Owner as CommonRegistPopup).NextCatCashApproveCancelCall(item, approveprice, this.origincashnum, taxvalue, this.cashnumtype, this.originapprovedate, this.originapprovenum, this.Tag, this.makecashdataflag);
                                        }
                                        else
                                        {
                                            (Owner as CommonRegistPopup).NextCatCashApproveCall(item, approveprice, taxvalue, this.origincashnum, this.cashnumtype, this.Tag, this.makecashdataflag);
                                        }
                                    }
                                    else
                                    {
                                        (Owner as CommonRegistPopup).ShowErrorMessage(str);
                                    }
                                }
                                else if (Owner is UCConfig_CATRegisterPopup)
                                {
                                    (Owner as UCConfig_CATRegisterPopup).ShowErrorMessage(str);
                                }
                            }
                        }
                        else
                        {
                            // A result of 100 is logged as a success without a reply and is not
                            // parsed. Any other non-negative result goes to TradeParser, which may
                            // call into the owner before the disconnect below.
                            if (iRv == 100)
                            {
                                str = "[응답 없음] SUCCESS";
                                LOG(str);
                            }
                            else
                            {
                                TradeParser(item);
                            }
                            // Clearing str after a success stops the log call below from firing.
                            str = "";
                        }

                        if (str.Length > 0)
                        {
                            LOG(str);
                        }

                        // Disconnects after both success and failure, so the next trade on this
                        // item connects afresh instead of taking the CONNECT ERROR path.
                        if(item.ConnectFlag == true)
                        {
                            item.ConnectFlag = false;
                            SmartroVCommon.SMTDisconnect(peername);
                        }
                    }
                    else
                    {
                        // Asynchronous path: no parsing and no disconnect happen here, and
                        // ConnectFlag stays true.
                        iRv = SmartroVCommon.SMTTradeAsyn(peername, m_rdKeyType);
                    }
                }
                else
                {
                    // Reached on a connect failure, or on a trade other than type 5 for an item
                    // already marked connected. Cash transactions with a cashnum go to the
                    // NextCatCash calls, as in the trade-failure case. Other CommonRegistPopup
                    // owners get ChangeActCatList with -1, and UCConfig_CATRegisterPopup owners
                    // get the CONNECT ERROR text.
                    var STR = string.Format("CONNECT ERROR ({0})", iRv);
                    LOG(STR);

                    if (Owner != null)
                    {
                        if (Owner is CommonRegistPopup)
                        {
                            if (this.cashnum != "" && this.cashnum != null)
                            {
                                if (this.originapprovenum != "" && this.originapprovedate != "")
                                {
                                    (Owner as CommonRegistPopup).NextCatCashApproveCancelCall(item, approveprice, this.origincashnum, taxvalue, this.cashnumtype, this.originapprovedate, this.originapprovenum, this.Tag, this.makecashdataflag);
                                }
                                else
                                {
                                    (Owner as CommonRegistPopup).NextCatCashApproveCall(item, approveprice, taxvalue, this.origincashnum, this.cashnumtype, this.Tag, this.makecashdataflag);
                                }
                            }
                            else
                            {
                                (Owner as CommonRegistPopup).ChangeActCatList(item.CATName, -1);
                            }
                        }
                        else if (Owner is UCConfig_CATRegisterPopup)
                        {
                            (Owner as UCConfig_CATRegisterPopup).ShowErrorMessage(STR);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the native calls or the owner callbacks are logged and sent
                // through App.CallSentryMessageSend. ConnectFlag keeps whatever value it had when
                // the exception was thrown.
                MakeLog.consoleLog("Trade Main Error!!" + ex.Message);
                App.CallSentryMessageSend(this, ex.ToString());
            }
            return iRv;
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte; for example, "0AFF" becomes {0x0A, 0xFF}.
        /// An odd length throws: "ABC" allocates one byte, then Substring(2, 2) runs past the end.
        /// Non-hex characters make Convert.ToByte throw a FormatException.
        /// </summary>
        private static byte[] ConvertHexStringToByteArray(string hex)
        {
            int length = hex.Length;
            byte[] ba = new byte[length / 2];

            for (int i = 0; i < length; i = i + 2)
            {
                ba[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return ba;
        }

        /// <summary>
        /// Reads the reply of a completed synchronous trade and acts on its service type. For four
        /// transaction codes it copies the approval number, date and installment from the reply
        /// into the shared fields, checks them and calls the matching owner method. The other codes
        /// only add fields to the log text. The log line is written only when no early return is
        /// taken.
        /// </summary>
        private void TradeParser(CatItem item)
        {
            string peername = item.CATName;

            string sPrint = "";
            string pKeyData = "";
            string pPurchase = "";

            string ServiceCode = DATAGet((int)MSG_ITME_ENUM.TELE_SERVICE_TYPE, peername);
            sPrint = " 전문 Size : " + DATAGet((int)MSG_ITME_ENUM.TELE_TELEGRAM_SIZE, peername);
            sPrint += "\r\n 서비스 유형 : " + ServiceCode;


            // Only these four codes lead to owner callbacks. 0102 and 0112 create or update
            // records, while 2102 and 2112 create minus records that also carry the origin
            // approval values.
            if (ServiceCode == "0102" || ServiceCode == "2102" || ServiceCode == "0112" || ServiceCode == "2112")
            {
                string trgb = DATAGet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, peername);    //거래구분코드

                sPrint += "\r\n 거래구분코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TRADE_SEPARATE_CODE, peername);
                sPrint += "\r\n 카드번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_CARD_NUMBER, peername);
                sPrint += "\r\n 승인금액 : " + DATAGet((int)MSG_ITME_ENUM.TELE_APPROVAL_AMOUNT, peername);
                sPrint += "\r\n 세금 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TAX, peername);
                sPrint += "\r\n 봉사료 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SERVICE_CHARGE, peername);
                sPrint += "\r\n 할부개월 및 사용구분 : " + DATAGet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, peername);
                sPrint += "\r\n 승인번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_APPROVAL_ID, peername);
                sPrint += "\r\n 매출일자 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SALES_DATE, peername);
                sPrint += "\r\n 매출시간 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SALES_TIME, peername);
                sPrint += "\r\n 거래고유번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TRADE_UNIQUE_ID, peername);
                sPrint += "\r\n 가맹점번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_ID, peername);
                sPrint += "\r\n 단말기 번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TERMINAL_NUMBER, peername);
                sPrint += "\r\n 발급사 : " + DATAGet((int)MSG_ITME_ENUM.TELE_ISSUE, peername);
                sPrint += "\r\n 매입사 : " + DATAGet((int)MSG_ITME_ENUM.TELE_PURCHASE, peername);
                sPrint += "\r\n DDC 코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DDC_CODE, peername);
                sPrint += "\r\n 응답코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RESPONSE_CODE, peername);
                sPrint += "\r\n 화면메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);
                sPrint += "\r\n 전표타이틀 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RECEIPT_TITLE, peername);
                sPrint += "\r\n 출력메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_OUTPUT_MSG, peername);
                sPrint += "\r\n MASTERKEY INDEX : " + DATAGet((int)MSG_ITME_ENUM.TELE_MASTERKEY_IDX, peername);
                sPrint += "\r\n WORKING KEY : " + DATAGet((int)MSG_ITME_ENUM.TELE_WORKING_KEY, peername);
                sPrint += "\r\n 서명이미지정보 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_INFO, peername);
                sPrint += "\r\n 사인이미지데이터 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, peername);

                // These assignments replace the request values with the reply's. From here on,
                // approvenum and approvedate describe the new trade, and only the origin fields
                // keep the values of the trade being cancelled.
                installvalue = DATAGet((int)MSG_ITME_ENUM.TELE_INSTALLMENT_PERIOD_USED_CHECK, peername);
                approvenum = DATAGet((int)MSG_ITME_ENUM.TELE_APPROVAL_ID, peername);
                approvedate = DATAGet((int)MSG_ITME_ENUM.TELE_SALES_DATE, peername);
                string tgCardNo = DATAGet((int)MSG_ITME_ENUM.TELE_CARD_NUMBER, peername);
                pKeyData = tgCardNo;
                pPurchase = DATAGet((int)MSG_ITME_ENUM.TELE_PURCHASE, peername);

                string tgDataCheck = DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);

                // Trimmed because the value is checked for emptiness next and handed to the owner.
                // approvedate and the card number are used as read.
                if (!string.IsNullOrEmpty(approvenum))
                    approvenum = approvenum.Trim();

                CommonRegistPopup callback = null;
                // With no owner there is nobody to notify, so the method returns before the log
                // line.
                if (Owner == null)
                    return;

                if (Owner is CommonRegistPopup)
                {
                    callback = Owner as CommonRegistPopup;
                    // A reply missing the approval number, the date or the card number counts as a
                    // failed trade: the owner shows the reply's display message and nothing is
                    // recorded.
                    if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || string.IsNullOrEmpty(pKeyData))
                    {
                        callback.ShowErrorMessage(tgDataCheck);

                        return;
                    }
                }


                if (approvenum == "" || approvedate == "" || pKeyData == "")
                {
                    if (this.cashnum != "" && this.cashnum != null)
                    {
                        if (this.originapprovenum != "" && this.originapprovedate != "")
                        {
                            (Owner as CommonRegistPopup).NextCatCashApproveCancelCall(item, approveprice, this.origincashnum, taxvalue, this.cashnumtype, this.originapprovedate, this.originapprovenum, this.Tag, this.makecashdataflag);
                        }
                        else
                        {
                            (Owner as CommonRegistPopup).NextCatCashApproveCall(item, approveprice, taxvalue, this.origincashnum, this.cashnumtype, this.Tag, this.makecashdataflag);
                        }
                    }
                    else
                    {
                        (Owner as CommonRegistPopup).ChangeActCatList(item.CATName, -1);
                    }
                    return;
                }

                // trgb, the reply's trade separation code, picks the record type: "02" is the
                // value MakeData sends for cash trade types and "01" the one it sends for card
                // trade types. Any other value records nothing.
                if (ServiceCode == "0102")
                {
                    try
                    {
                        if (trgb == "02")
                        {
                            // makecashdataflag comes from the Call* method that started the trade,
                            // so it decides between creating a new record and updating the one
                            // identified by Tag.
                            if (makecashdataflag == true)
                            {
                                callback.MakeNewCashData(item.CATName, CommonUtil.ChangeEmptytoZero(approveprice), tgCardNo, approvenum, approvedate, "", "");
                            }
                            else
                            {
                                callback.UpdateCashData(item.CATName, this.Tag, tgCardNo, approvenum, approvedate, "", "");
                            }
                        }
                        else if (trgb == "01")
                        {
                            StringBuilder purchasename = new StringBuilder(new string('\0', 4096));

                            // The signature arrives as text in the sign image field, and its first
                            // four characters are removed before it is passed on.
                            string base64string = DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, peername);  //이미지 바이너리 스트링
                            if (base64string != null && base64string != "")
                            {
                                string encdecvalue = base64string.Substring(4);
                                StringBuilder VCATUnit = new StringBuilder(new string('\0', 4096));
                                string strDecSavePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SignImage.bmp");
                                // SMTBase64EncDec is given the stripped text and the path of
                                // SignImage.bmp in the application folder. SMTImageMake then reads
                                // from that same path into purchasename and returns a size.
                                SmartroVCommon.SMTBase64EncDec(2, 0, encdecvalue, encdecvalue.Length, strDecSavePath, VCATUnit);

                                int     iSize            = 0;

                                iSize    = SmartroVCommon.SMTImageMake( 0, 3, strDecSavePath, purchasename);

                                if (!string.IsNullOrEmpty(purchasename.ToString()))
                                {
                                    // The buffer starts as 4096 NULs, so it is cut to the returned
                                    // size; for example, a size of 1200 keeps the first 1200
                                    // characters. A negative size would throw when assigned to
                                    // Length, and the catch below would then skip the record.
                                    if (purchasename.Length > iSize)
                                        purchasename.Length = iSize;
                                }

                                Console.WriteLine(purchasename.ToString());  // 밑에 dll Decode값 -> 이미지가 나온다

                                // The temporary file is deleted once its contents are in
                                // purchasename. A failed delete is only written to the console,
                                // and the record is still created.
                                if (File.Exists(strDecSavePath))
                                {
                                    try
                                    {
                                        File.Delete(strDecSavePath);
                                        Console.WriteLine("파일이 성공적으로 삭제되었습니다.");
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("파일 삭제 중 오류가 발생했습니다: " + ex.Message);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("파일이 존재하지 않습니다.");
                                }
                            }
                            // Convert.ToInt32 turns the reply's installment text into a number;
                            // for example, "03" gives 3. Non-numeric text throws a
                            // FormatException, which the catch below logs, and no record is
                            // created.
                            callback.MakeNewCardData(item.CATName, CommonUtil.ChangeEmptytoZero(approveprice), tgCardNo, pPurchase, Convert.ToInt32(installvalue), approvenum, approvedate, "", "", purchasename.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                        App.CallSentryMessageSend(this, ex.ToString());
                    }
                }
                else if (ServiceCode == "2102")
                {
                    try
                    {
                        if (trgb == "02")
                        {
                            // The cash minus record passes the original approval from the origin
                            // fields alongside the reply's new approval number and date.
                            callback.MakeNewMinusCashData(item.CATName, CommonUtil.CostTexttoPrice(approveprice), tgCardNo, pPurchase, Convert.ToInt32(installvalue), originapprovenum, originapprovedate, approvenum, approvedate, "", "");
                        }
                        else if (trgb == "01")
                        {
                            StringBuilder purchasename = new StringBuilder(new string('\0', 4096));

                            string base64string = DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, peername);  //이미지 바이너리 스트링
                            if (base64string != null && base64string != "")
                            {
                                string encdecvalue = base64string.Substring(4);
                                StringBuilder VCATUnit = new StringBuilder(new string('\0', 4096));
                                string strDecSavePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SignImage.bmp");
                                SmartroVCommon.SMTBase64EncDec(2, 0, encdecvalue, encdecvalue.Length, strDecSavePath, VCATUnit);

                                int iSize = SmartroVCommon.SMTImageMake(0, 3, strDecSavePath, purchasename);

                                if (!string.IsNullOrEmpty(purchasename.ToString()))
                                {
                                    if (purchasename.Length > iSize)
                                        purchasename.Length = iSize;
                                }

                                Console.WriteLine(purchasename.ToString());  // 밑에 dll Decode값 -> 이미지가 나온다

                                if (File.Exists(strDecSavePath))
                                {
                                    try
                                    {
                                        File.Delete(strDecSavePath);
                                        Console.WriteLine("파일이 성공적으로 삭제되었습니다.");
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine("파일 삭제 중 오류가 발생했습니다: " + ex.Message);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("파일이 존재하지 않습니다.");
                                }
                            }

                            callback.MakeNewMinusCardData(item.CATName, CommonUtil.CostTexttoPrice(approveprice), tgCardNo, pPurchase, Convert.ToInt32(installvalue), originapprovedate, approvenum, approvedate, "", "", purchasename.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                        App.CallSentryMessageSend(this, ex.ToString());
                    }
                }
                else if (ServiceCode == "0112")
                {
                    // Code 0112 has only a cash case; any other trgb records nothing.
                    try
                    {
                        if (trgb == "02")
                        {
                            if (makecashdataflag == true)
                            {
                                callback.MakeNewCashData(item.CATName, CommonUtil.ChangeEmptytoZero(approveprice), tgCardNo, approvenum, approvedate, "", "");
                            }
                            else
                            {
                                callback.UpdateCashData(item.CATName, this.Tag, tgCardNo, approvenum, approvedate, "", "");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                        App.CallSentryMessageSend(this, ex.ToString());
                    }
                }
                else if (ServiceCode == "2112")
                {
                    try
                    {
                        if (trgb == "02")
                        {
                            // Code 2112 likewise records only the cash case, using the same
                            // arguments as the 2102 cash branch.
                            callback.MakeNewMinusCashData(item.CATName, CommonUtil.CostTexttoPrice(approveprice), tgCardNo, pPurchase, Convert.ToInt32(installvalue), originapprovenum, originapprovedate, approvenum, approvedate, "", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                        App.CallSentryMessageSend(this, ex.ToString());
                    }
                }
            }
            else if (ServiceCode == "0911")
            {
                // The remaining codes only add their fields to the log text and call no owner
                // method.
                sPrint += "\r\n 응답코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RESPONSE_CODE, peername);
            }
            else if (ServiceCode == "5102")
            {
                sPrint += "\r\n 응답코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RESPONSE_CODE, peername);
                sPrint += "\r\n MASTERKEY INDEX : " + DATAGet((int)MSG_ITME_ENUM.TELE_MASTERKEY_IDX, peername);
                sPrint += "\r\n WORKING KEY : " + DATAGet((int)MSG_ITME_ENUM.TELE_WORKING_KEY, peername);
                sPrint += "\r\n 서명이미지정보 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_INFO, peername);
                sPrint += "\r\n 사인이미지데이터 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SIGN_IMAGE_DATA, peername);
                sPrint += "\r\n 사인패드기기정보 : " + DATAGet((int)MSG_ITME_ENUM.TELE_SIGNPAD_ID, peername);
                sPrint += "\r\n 해쉬코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_HASH_CODE, peername);
                sPrint += "\r\n 화면메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);
            }
            else if (ServiceCode == "5104")
            {
                sPrint += "\r\n 응답코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RESPONSE_CODE, peername);
                sPrint += "\r\n 요청번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_REQUEST_NUMBER, peername);
                sPrint += "\r\n 화면메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);
            }
            else if (ServiceCode == "5202")
            {
                sPrint += "\r\n 단말기 번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TERMINAL_NUMBER, peername);
                sPrint += "\r\n 사업자번호 : " + DATAGet((int)MSG_ITME_ENUM.TELE_BUSINESS_NUMBER, peername);
                sPrint += "\r\n 가맹점명 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_NAME, peername);
                sPrint += "\r\n 대표자명 : " + DATAGet((int)MSG_ITME_ENUM.TELE_REPRESENTATIVE_PERSON, peername);
                sPrint += "\r\n 가맹점전화 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_TELEPHONE, peername);
                sPrint += "\r\n 가맹점주소 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FRANCHISE_ADDRESS, peername);
                sPrint += "\r\n 단말기버젼 : " + DATAGet((int)MSG_ITME_ENUM.TELE_TERMINAL_VERSION, peername);
            }
            else if (ServiceCode == "9002" || ServiceCode == "9902")
            {
                sPrint += "\r\n 응답코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_RESPONSE_CODE, peername);
                sPrint += "\r\n 화면메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);
            }
            else if (ServiceCode == "9998")
            {
                sPrint += "\r\n 상태코드 : " + DATAGet((int)MSG_ITME_ENUM.TELE_STATE_CODE, peername);
                sPrint += "\r\n 화면메세지 : " + DATAGet((int)MSG_ITME_ENUM.TELE_DISPLAY_MSG, peername);
            }

            // Both filler fields end every log text, whichever service code arrived.
            sPrint += "\r\n FILLER1 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FILLER1, peername);
            sPrint += "\r\n FILLER2 : " + DATAGet((int)MSG_ITME_ENUM.TELE_FILLER2, peername);

            LOG(sPrint);
        }

        /// <summary>
        /// Receives each status line built in this class: connect and request-building errors,
        /// trade results and TradeParser's field listing.
        /// </summary>
        public void LOG(string strData)
        {
        }
        #endregion

        private void TimeoutSet()
        {

        }

    }
}
