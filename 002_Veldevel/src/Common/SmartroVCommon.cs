/*
 * Shared definitions for working with a native agent library and the Windows registry. The code
 * holds an enum that numbers message items in a fixed order, a struct that ties such a number to a
 * key string and a display name, and integer constants for registry roots, value types, events and
 * trade kinds. It also holds P/Invoke declarations into SMTVCatAgentDLL.dll, kernel32 and
 * advapi32, with thin wrappers that take the long-typed arguments used here and narrow them to the
 * 32-bit or pointer-sized types the native functions expect.
 */
namespace Veldevel.Common
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public class SmartroVCommon
    {
        #region 宣告 enum
        /// <summary>
        /// Members carry no explicit values, so each takes its position in the list, starting at
        /// zero. TELE_BCC is 0, TELE_DDC_CODE is 1, and TELE_BUSINESS_INFO_10 is the last and
        /// highest. Inserting, removing or reordering a member renumbers every member after it,
        /// which also changes any nID stored from it.
        /// </summary>
        public enum MSG_ITME_ENUM
        {
            TELE_BCC,
            TELE_DDC_CODE,
            TELE_TELEGRAM_ETX,
            TELE_FILLER1,
            TELE_FILLER2,
            TELE_TELEGRAM_FS,
            TELE_MASTERKEY_IDX,
            TELE_TELEGRAM_STX,
            TELE_SAM_ID,
            TELE_SW_VERSION,
            TELE_VERSION_INFO,
            TELE_WORKING_KEY,
            TELE_FRANCHISE_INFO,
            TELE_FRANCHISE_NAME,
            TELE_FRANCHISE_ID,
            TELE_FRANCHISE_TELEPHONE,
            TELE_FRANCHISE_ADDRESS,
            TELE_AVAILABLE_SCORES,
            TELE_TRADE_UNIQUE_ID,
            TELE_TRADE_UNIQUE_ID_13,
            TELE_TRADE_SEPARATE_CODE,
            TELE_DEAL_DATE_TIME,
            TELE_AFTER_TRADE_BALANCE,
            TELE_PAYMENT_DIVISION,
            TELE_ADD_TAX_AMOUNT,
            TELE_MEACHINE_SERIAL_NUMBER,
            TELE_RANDOM_NUMBER,
            TELE_ACCRUE_SCORES,
            TELE_TERMINAL_NUMBER,
            TELE_TERMINAL_VERSION,
            TELE_PERSON_NAME,
            TELE_REPRESENTATIVE_PERSON,
            TELE_PURCHASE,
            TELE_PURCHASE_NAME,
            TELE_SALES_TIME,
            TELE_SALES_DATE,
            TELE_HEADER,
            TELE_MISS_PAGE_COUNT,
            TELE_ISSUE,
            TELE_ISSUE_NAME,
            TELE_OCCUR_SCORES,
            TELE_BONUS_PURCHASE,
            TELE_BONUS_ISSUE,
            TELE_BONUS_USED_SEPARATE,
            TELE_BONUS_APPROVAL_ID,
            TELE_BONUS_RESPONSE_CODE,
            TELE_BONUS_INFO,
            TELE_BONUS_OUTPUT_MSG,
            TELE_BONUS_SEPARATE,
            TELE_BONUS_CARD_NUMBER,
            TELE_SERVICE_CHARGE,
            TELE_ADD_INFO_SEPARATE,
            TELE_PASSWORD,
            TELE_BUSINESS_NUMBER,
            TELE_SIGN_IMAGE_DATA,
            TELE_SIGNPAD_ID,
            TELE_GOOD_INFO,
            TELE_SIGN_SET,
            TELE_SIGN_IMAGE_INFO,
            TELE_SERVER_TRADE_DATE,
            TELE_SERVICE_SEPARATE,
            TELE_SERVICE_TYPE,
            TELE_TAX,
            TELE_APPROVAL_AMOUNT,
            TELE_APPROVAL_ID,
            TELE_BUSINESS_DIVISION,
            TELE_RECEIPT_PRINT_TYPE,
            TELE_SALE_DATA_POS_NO,
            TELE_REQUEST_NUMBER,
            TELE_REQUEST_CODE,
            TELE_BASE_TRADE_DATE,
            TELE_EXPIRY_DATE,
            TELE_RESPONSE_CODE,
            TELE_IMAGE_DATA,
            TELE_PRINT_MSG,
            TELE_SAVE_INDEX,
            TELE_IMAGE_NAME,
            TELE_BALANCE,
            TELE_TELEGRAM_SIZE,
            TELE_RECEIPT_TITLE,
            TELE_INFO_CHANGE_WORK,
            TELE_PAYMENT_LIST,
            TELE_PAYMENT_TIME,
            TELE_PAYMENT_DATE,
            TELE_NORMAL_CHECK_RESPONSE_TIME,
            TELE_TOTAL_BUY_AMOUNT_AND,
            TELE_WITHDRAWAL_AMOUNT,
            TELE_OUTPUT_DATA,
            TELE_OUTPUT_MSG,
            TELE_CASH_CANCEL_REASON,
            TELE_CARD_NUMBER,
            TELE_COUPON_NUMBER,
            TELE_ITEM_NAME,
            TELE_INSTALLMENT_PERIOD_USED_CHECK,
            TELE_INSTALLMENT_PERIOD,
            TELE_HASH_CODE,
            TELE_CASH_APPROVAL_TYPE,
            TELE_DISPLAY_MSG_1,
            TELE_DISPLAY_MSG_2,
            TELE_DISPLAY_MSG_3,
            TELE_DISPLAY_MSG,
            TELE_STATE_CODE,
            TELE_WAIT_TIME,
            TELE_TOTAL_ACCOUNT_NUM,
            TELE_ACCOUNT_INFO,
            TELE_PROCESSING_RESULT,
            TELE_SELECT_ACCOUNT_INDEX,
            TELE_TRADE_KIND,
            TELE_TRADE_AMOUNT,
            TELE_ACCEPT_ACCOUNT_INFO,
            TELE_CARD_SERIAL_NUMBER,
            TELE_ISSUING_ENTITY_IDENTIFICATION_NUM,
            TELE_ENCRYPTION_INFO,
            TELE_BARCODE_GOODS_NUMBER,
            TELE_BARCODE_GOODS_NAME,
            TELE_BARCODE_GOODS_VOLUME,
            TELE_BARCODE_GOODS_PRICE,
            TELE_BARCODE_DATA_COUNT,
            TELE_BARCODE_DATA,
            TELE_TOTAL_AMOUNT,
            TELE_RESPONSE_MSG1,
            TELE_RESPONSE_MSG2,
            TELE_RESPONSE_MSG3,
            TELE_RESPONSE_MSG4,
            TELE_REFUND_AMOUNT_INFO,
            TELE_BILLKEY,
            TELE_USER_INFO,
            TELE_PG_CERIFICATION_DATA,
            TELE_ISUUE_CERIFICATION_SEP,
            TELE_PG_CERIFICATION_SERVER_ID,
            TELE_MOBILE_NEWS_AGENCY,
            TELE_MOBILE_NUMBER,
            TELE_STORE_USER_ID,
            TELE_STORE_EXTRA_USER_ID,
            TELE_SUB_ID,
            TELE_TOKEN,
            TELE_FINANCIAL_INSTITUTION_NAME,
            TELE_MASKED_FINANCIAL_INFO,
            TELE_TOKEN_SUBSCRIPTION_POLICY,
            TELE_AGENCY_DESIGNATION_ERROR_MSG,
            TELE_FINANCE_INFO_EXPIRY_DATE,
            TELE_OCCUR_SCORES_BEFORE,
            TELE_CHECK_SEPARATE,
            TELE_CHECK_INFO,
            TELE_CHECK_DATE,
            TELE_CHECK_CODE,
            TELE_CHECK_AMOUNT,
            TELE_CAT_PORT,
            TELE_CAT_BPS,
            TELE_SIGNPAD_TYPE,
            TELE_SIGNPAD_PORT,
            TELE_SIGNPAD_BPS,
            TELE_OPERATION_METHOD,
            TELE_LINKED_TRADE_DISPLAY,
            TELE_CURRENCY_CODE,
            TELE_STORE_CODE,
            TELE_BUSINESS_INFO_01,
            TELE_BUSINESS_INFO_02,
            TELE_BUSINESS_INFO_03,
            TELE_BUSINESS_INFO_04,
            TELE_BUSINESS_INFO_05,
            TELE_BUSINESS_INFO_06,
            TELE_BUSINESS_INFO_07,
            TELE_BUSINESS_INFO_08,
            TELE_BUSINESS_INFO_09,
            TELE_BUSINESS_INFO_10
        }
        #endregion

        #region Struct
        /// <summary>
        /// Pairs a numeric id with a key string and a name. The public nID, strKEY and strName
        /// properties only forward to the nID1, strKEY1 and strName1 auto-properties, so both names
        /// read and write the same data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _ST_DATA_
        {
            public int nID
            {
                get { return nID1; }
                set { nID1 = value; }
            }
            public string strKEY
            {
                get { return strKEY1; }
                set { strKEY1 = value; }
            }
            public string strName
            {
                get { return strName1; }
                set { strName1 = value; }
            }
            /// <summary>
            /// The ": this()" call zero-initializes the struct first. Without it, the auto-property
            /// backing fields would not be definitely assigned before the setters below run, which
            /// older C# compilers reject in a struct constructor.
            /// </summary>
            public _ST_DATA_(int nID, string strKEY, string strName) : this()
            {
                this.nID1 = nID;
                this.strKEY1 = strKEY;
                this.strName1 = strName;
            }
            /// <summary>
            /// Stores the enum member's position as the id. For example, passing TELE_SAM_ID gives
            /// nID 8.
            /// </summary>
            public _ST_DATA_(MSG_ITME_ENUM nID, string strKEY, string strName) : this()
            {
                this.nID1 = (int)nID;
                this.strKEY1 = strKEY;
                this.strName1 = strName;
            }
            public int nID1 { get; set; }
            public string strKEY1 { get; set; }
            public string strName1 { get; set; }
        }

        /// <summary>
        /// Has the same three data properties as _ST_DATA_, but no forwarding aliases and no
        /// constructors. A default instance has 0 and two null strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct _ST_DATA__
        {
            public int nID1
            {
                get; set;
            }
            public string strKEY1
            {
                get; set;
            }
            public string strName1
            {
                get; set;
            }
        }
        #endregion

        #region REG
        // reg------------------------------------

        public const long HKEY_CLASSES_ROOT = 2147483648L;
        /// <summary>
        /// Together with HKEY_CLASSES_ROOT above, these are the predefined registry root handles
        /// written as unsigned 32-bit values, for example 0x80000002 for HKEY_LOCAL_MACHINE. They
        /// are held as long so they stay positive, and ToHKey turns them back into handles.
        /// </summary>
        public const long HKEY_CURRENT_CONFIG = 2147483653L;
        public const long HKEY_CURRENT_USER = 2147483649L;
        public const long HKEY_DYN_DATA = 2147483654L;
        public const long HKEY_LOCAL_MACHINE = 2147483650L;
        public const long HKEY_PERFORMANCE_DATA = 2147483652L;
        public const long HKEY_USERS = 2147483651L;
        /// <summary>
        /// Registry value type codes. REG_DWORD_LITTLE_ENDIAN shares the value 4 with REG_DWORD, so
        /// the two can't be told apart by number.
        /// </summary>
        public const int REG_BINARY = 3;
        public const int REG_DWORD = 4;
        public const int REG_DWORD_BIG_ENDIAN = 5;
        public const int REG_DWORD_LITTLE_ENDIAN = 4;
        public const int REG_EXPAND_SZ = 2;
        public const int REG_LINK = 6;
        public const int REG_MULTI_SZ = 7;
        public const int REG_NONE = 0;
        public const int REG_RESOURCE_LIST = 8;
        public const int REG_SZ = 1;
        #endregion

        #region PARAM
        /// <summary>
        /// Event codes are even numbers spaced by two, from 1034 to 1038.
        /// </summary>
        public const int EVENT_ON_COMPLETE = 1034;
        public const int EVENT_ON_EXIT = 1036;
        public const int EVEMT_ON_STATE = 1038;
        public const int KEY_TYPE_NUMBER = 3;
        public const int KEY_TYPE_NAME = 4;
        /// <summary>
        /// Trade kinds run 1 to 7 and 11 to 12 in decimal. The two PG codes are written in hex:
        /// 0x33 is 51 and 0x34 is 52.
        /// </summary>
        public const int TRADE_CARD_APP = 1;
        public const int TRADE_CARD_CAN = 2;
        public const int TRADE_CASH_APP = 3;
        public const int TRADE_CASH_CAN = 4;
        public const int TRADE_INIT = 5;
        public const int TRADE_INFO_SET = 6;
        public const int TRADE_INFO_GET = 7;
        public const int TRADE_CASH_SEND_APP = 11;
        public const int TRADE_CASH_SEND_CAN = 12;
        public const int TRADE_PG_CARD_APP = 0x33;
        public const int TRADE_PG_CARD_CAN = 0x34;

        #endregion

        #region CAT API

        /// <summary>
        /// All imports from the agent library use ANSI marshalling, so .NET strings are converted
        /// to the system code page on the way in. Most calls take peer_name as their first
        /// argument. SMTConnect also passes a window handle to the native side.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTConnect(string peer_name, int conn_type, string destination, IntPtr hwnd);
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTDisconnect(string peer_name);
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTInitData(string peer_name);
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTSetData(string peer_name, string key, string strValue);
        /// <summary>
        /// The StringBuilder receives the text written by the native side. Its capacity sets the
        /// size of the buffer the marshaller allocates, and cnt is passed alongside as a separate
        /// count.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTGetData(string peer_name, string key, StringBuilder strOutData,int cnt);
        /// <summary>
        /// Unlike SMTTradeAsyn below, this call takes an output StringBuilder, so the caller must
        /// give it enough capacity before the call.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTTrade(string peer_name, int key_type, StringBuilder strOutData);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTTradeAsyn(string peer_name, int key_type);

        /// <summary>
        /// bIsHexa and sendOnly are plain ints rather than bool, and sendLen is passed explicitly
        /// alongside the string.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTByPass(string peer_name, int bIsHexa, string sendData, int sendLen, int sendOnly, StringBuilder ucpData);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTImageMake(int bIsHexa, int nExpandType, string filepath, StringBuilder strOutdata);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTTradeCancel(string peer_name);

        /// <summary>
        /// Takes key, index and encrypted data strings plus an explicit length, and a file path
        /// instead of an output buffer.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTMakeSignBmpData(string strWK, string strMKIdx, string strEncInfo,string strEncData, int nEncLen, string strFilePath);


        /// <summary>
        /// Same encrypted inputs as SMTMakeSignBmpData, but the result is written into strOutdata
        /// rather than a file.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTEncSignPrintMake(int bIsHexa, int nExpandType,string strWK, string strMKIdx, string strEncInfo,string strEncData, int nEncLen, StringBuilder strOutdata);

        /// <summary>
        /// Send and receive timeouts are set per peer_name as separate ints.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTTimeoutSet(string peer_name, int nSndTimeout,int nRcvTimeout);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTImageUploadMake(string strBmpPath, StringBuilder strOutdata);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTLogPathSet(string strPath);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTTradeAsynMulti(string peer_name, int key_type);

        /// <summary>
        /// Same shape as SMTGetData: key lookup, output buffer, and a count.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTGetBarcodeData(string peer_name, string key, StringBuilder strOutData,int nCnt);

        /// <summary>
        /// Start and stop are separate calls keyed by peer_name.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTRcvThreadStart(string peer_name);

        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTRcvThreadStop(string peer_name);

        /// <summary>
        /// nInputLen is passed with the input string, and strOutData must be sized by the caller.
        /// </summary>
        [DllImport("SMTVCatAgentDLL.dll", CharSet = CharSet.Ansi)]
        internal static extern int SMTBase64EncDec(int nType, int nDataType, string strInData,int nInputLen, string strPath, StringBuilder strOutData);

        /// <summary>
        /// The native entry point is declared private so callers go through the long-typed wrapper
        /// below.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "Sleep")]
        private static extern void NativeSleep(uint dwMilliseconds);
        /// <summary>
        /// The unchecked cast wraps values outside the uint range instead of throwing. For example,
        /// -1 becomes 0xFFFFFFFF, which Win32 Sleep treats as INFINITE. 4294967296 wraps to 0.
        /// </summary>
        internal static void Sleep(long dwMilliseconds)
        {
            NativeSleep(unchecked((uint)dwMilliseconds));
        }
        #endregion

            #region API
            /// <summary>
            /// Truncates to int before building the IntPtr. HKEY_LOCAL_MACHINE (2147483650) becomes
            /// the int -2147483646, and on a 64-bit process IntPtr sign-extends it to
            /// 0xFFFFFFFF80000002. That matches how Windows defines the predefined root handles.
            /// </summary>
            private static IntPtr ToHKey(long hKey)
            {
                return new IntPtr(unchecked((int)hKey));
            }
            [DllImport("advapi32.dll", CharSet = CharSet.Ansi, EntryPoint = "RegCloseKey")]
            private static extern int NativeRegCloseKey(IntPtr hKey);
            /// <summary>
            /// The int status from the native call is widened to long for callers.
            /// </summary>
            internal static long RegCloseKey(long hKey)
            {
                return NativeRegCloseKey(ToHKey(hKey));
            }
            /// <summary>
            /// Declared directly with long parameters, with no wrapper or conversion.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Ansi)]
            internal static extern long RegOpenKey(long hKey, string lpSubKey, ref long phkResult);
            [DllImport("advapi32.dll", CharSet = CharSet.Ansi, EntryPoint = "RegOpenKeyEx")]
            private static extern int NativeRegOpenKeyEx(IntPtr hKey, string lpSubKey, uint ulOptions, uint samDesired, out IntPtr phkResult);
            /// <summary>
            /// Options and access mask are narrowed to uint with unchecked wrap. The opened handle
            /// comes back through an out IntPtr and is copied into the ref long via ToInt64, and
            /// the Win32 status code is returned unchanged.
            /// </summary>
            internal static int RegOpenKeyEx(long hKey, string lpSubKey, long ulOptions, long samDesired, ref long phkResult)
            {
                IntPtr result;
                int status = NativeRegOpenKeyEx(ToHKey(hKey), lpSubKey, unchecked((uint)ulOptions), unchecked((uint)samDesired), out result);
                // phkResult is written whatever the status. On failure it holds whatever the
                // native call left in the out handle.
                phkResult = result.ToInt64();
                return status;
            }
            [DllImport("advapi32.dll", CharSet= CharSet.Ansi, EntryPoint = "RegEnumValue")]
            private static extern int NativeRegEnumValue(IntPtr hKey, uint dwIndex, StringBuilder lpValueName, ref uint lpcbValueName, IntPtr lpReserved, out uint lpType, byte[] lpData, ref uint lpcbData);
            /// <summary>
            /// Bridges ref long arguments to the uint in/out parameters of the native call. The
            /// name and data sizes go in as buffer capacities and come back as the lengths actually
            /// written, so callers must reset them before each call in an enumeration loop.
            /// </summary>
            internal static int RegEnumValue(long hKey, long dwIndex, StringBuilder lpValueName, ref long lpcbValueName, long lpReserved, ref long lpType, byte[] lpData, ref long lpcbData)
            {
                // The sizes are copied into uint locals because the native function updates them
                // in place through 32-bit references.
                uint cbValueName = unchecked((uint)lpcbValueName), cbData = unchecked((uint)lpcbData), type;
                // lpReserved goes through ToHKey, so passing 0 gives the null pointer the reserved
                // parameter expects.
                int status = NativeRegEnumValue(ToHKey(hKey), unchecked((uint)dwIndex), lpValueName, ref cbValueName, ToHKey(lpReserved), out type, lpData, ref cbData);
                // Copies the updated name length, value type and data length back into the
                // caller's long variables. These are written even when the status reports an
                // error.
                lpcbValueName = cbValueName;
                lpType = type;
                lpcbData = cbData;
                return status;
            }
        #endregion

    }
}
