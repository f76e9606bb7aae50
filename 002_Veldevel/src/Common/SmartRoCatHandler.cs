/*
 * Runs card and cash-receipt approvals and cancellations on a serial CAT terminal through
 * SmartroVCommon's keyed message calls, reporting results back to the window held in Owner. Each
 * public Call method clears the per-trade fields, stores amounts and original approval data in
 * instance fields, and runs TransMain on a BackgroundWorker. TransMain connects, sends the 0910
 * terminal setup when the CAT's port or speed differs from the last one sent, builds the request
 * with MakeData, sends it with SMTTrade, then hands the reply to TradeParser and disconnects.
 * MakeData, TradeParser and the Notify methods all read the fields set by the Call method that
 * started the trade, so those values hold only until the next call on the same instance.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;

namespace Veldevel.Common
{
    /// <summary>
    /// 스마트로 일체형 CAT(시리얼 포트) 승인 처리. V-CAT(SmartRoVCatHandler)과 같은 SMTVCatAgentDLL 전문을 쓰되,
    /// 거래 전에 CAT에 등록된 포트/속도를 단말기 설정(0910)으로 알린다. 결과는 CommonRegistPopup / UCConfig_CATRegisterPopup에 돌려준다.
    /// </summary>
    public class SmartRoCatHandler
    {
        /// <summary>
        /// Results reach the screen only when this is a CommonRegistPopup or a
        /// UCConfig_CATRegisterPopup; with any other value or null, every Notify method does
        /// nothing, and NotifyCheck acts only for the config popup.
        /// </summary>
        public object Owner { get; set; }

        #region 전문 항목 키 (KEY_TYPE_NUMBER)
        /// <summary>
        /// Keys are passed as-is to SMTSetData and SMTGetData. Some keys carry different values by
        /// trade kind: KEY_INSTALLMENT holds installment months for card and m_rdCashGb for cash,
        /// and KEY_SIGN_SET holds the signature flag for card and the number input mode for cash.
        /// </summary>
        private const string KEY_TRADE_SEPARATE_CODE = "0021";  // 거래구분코드 (01 신용, 02 현금)
        private const string KEY_PURCHASE = "0033";             // 매입사
        private const string KEY_SALES_DATE = "0036";           // 매출일자
        private const string KEY_SIGN_IMAGE_DATA = "0055";      // 사인이미지데이터 / 현금영수증 식별번호
        private const string KEY_SIGN_SET = "0058";             // 서명여부 / 카드번호 입력방식
        private const string KEY_SERVICE_TYPE = "0062";         // 서비스 유형(전문종류)
        private const string KEY_APPROVAL_AMOUNT = "0064";      // 승인금액
        private const string KEY_APPROVAL_ID = "0065";          // 승인번호
        private const string KEY_BASE_TRADE_DATE = "0071";      // 원거래일자
        private const string KEY_RESPONSE_CODE = "0073";        // 응답코드
        private const string KEY_CASH_CANCEL_REASON = "0090";   // 취소 사유
        private const string KEY_CARD_NUMBER = "0091";          // 카드번호
        private const string KEY_INSTALLMENT = "0094";          // 할부개월 및 사용구분
        private const string KEY_DISPLAY_MSG = "0101";          // 화면메세지
        private const string KEY_CAT_PORT = "0506";             // 단말기포트
        private const string KEY_CAT_BPS = "0507";              // 단말기속도
        private const string KEY_SIGNPAD_TYPE = "0508";         // 사인패드 유형
        private const string KEY_SIGNPAD_PORT = "0509";         // 사인패드포트
        private const string KEY_SIGNPAD_BPS = "0510";          // 사인패드속도
        private const string KEY_OPERATION_METHOD = "0511";     // 운영방식
        private const string KEY_LINKED_TRADE_DISPLAY = "0512"; // 연동승인거래화면
        #endregion

        /// <summary>
        /// A zero window handle, passed to SMTConnect as its window argument.
        /// </summary>
        private readonly IntPtr m_nHwnd = IntPtr.Zero;
        /// <summary>
        /// Local agent endpoint in "host:port" form, passed to SMTConnect on every new connection.
        /// </summary>
        private readonly string straddress = string.Format("{0}:{1}", "127.0.0.1", "13855");

        /// <summary>
        /// Fixed request values: m_rdCashCancelGb goes into KEY_CASH_CANCEL_REASON on cash cancels,
        /// m_rdSignGb into KEY_SIGN_SET on card trades, m_rdCashInput into KEY_SIGN_SET for
        /// terminal-entry cash, and the next three into the 0910 setup.
        /// </summary>
        private readonly string m_rdCashCancelGb = "1";
        private readonly string m_rdSignGb = "2";
        private readonly string m_rdCashInput = "0";
        private readonly string m_rdEnvSign = "0";
        private readonly string m_rdExec = "0";
        private readonly string sDisExeMode = "0";
        /// <summary>
        /// Cash receipt kind sent in KEY_INSTALLMENT; the only one of these values rewritten, by
        /// SetCashValues.
        /// </summary>
        private string m_rdCashGb = "03";

        // 단말기 설정(0910)으로 마지막에 알린 포트/속도
        private string settedport = "";
        /// <summary>
        /// Start empty, so unless the computed port and speed strings are themselves empty, the
        /// first non-cancel trade on a new instance sends 0910.
        /// </summary>
        private string settedbaud = "";

        /// <summary>
        /// Carried from the Call method to the callbacks: Tag goes back with UpdateCashData and the
        /// next-CAT retry calls, cashnumtype goes to the retry calls, and makecashdataflag picks
        /// between creating and updating a cash record.
        /// </summary>
        private object Tag;
        private int cashnumtype;
        private bool makecashdataflag;

        /// <summary>
        /// For cancels these start as the original approval number and date and pass MakeData's
        /// checks; TradeParser then overwrites them with the reply's values, which the callbacks
        /// report.
        /// </summary>
        private string approvenum = "";
        private string approvedate = "";
        private string approveprice = "";
        private string taxvalue = "";
        private string installvalue = "00";
        private string sCashData = "";
        /// <summary>
        /// Original values kept apart from approvenum/approvedate so cancel callbacks and next-CAT
        /// retries still see the request's originals after TradeParser overwrites those fields.
        /// </summary>
        private string origincashnum = "";
        private string cashnum = "";
        private string originapprovenum = "";
        private string originapprovedate = "";

        /// <summary>
        /// Owner must be set before any trade for results to be shown.
        /// </summary>
        public SmartRoCatHandler()
        {
        }

        #region 카드승인 카드취소
        /// <summary>
        /// Returns at once; TransMain runs on the worker thread, its return value is only logged,
        /// and the outcome arrives through the Owner callbacks, also on that thread.
        /// </summary>
        public void CallMakeCardApprove(CatItem item, int amt, int tax, string install)
        {
            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                // Clearing first matters because NotifyConnectFail treats a non-empty cashnum as a
                // cash trade; without it a card approval after a cash trade would be retried as
                // cash on another CAT.
                ClearTradeValues();
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                installvalue = install;

                int iRv = TransMain(SmartroVCommon.TRADE_CARD_APP, item);
                LOG(string.Format("iRv = {0}", iRv));
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Both the approval number and the original sale date are stored twice:
        /// approvenum/approvedate feed MakeData's checks and request, while
        /// originapprovenum/originapprovedate survive the reply for the cancel callbacks.
        /// </summary>
        public void CallMakeCardApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string install, string saledate, string approvenumvalue, object tag)
        {
            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                ClearTradeValues();
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                installvalue = install;
                approvenum = approvenumvalue;
                approvedate = saledate;
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;
                Tag = tag;

                int iRv = TransMain(SmartroVCommon.TRADE_CARD_CAN, item);
                LOG(string.Format("iRv = {0}", iRv));
            };

            worker1.RunWorkerAsync();
        }
        #endregion

        #region 현금영수증승인 현금영수증취소
        /// <summary>cashnumber가 비어 있으면 고객이 단말기에서 번호를 입력한다.</summary>
        public void CallMakeCashApprove(CatItem item, int amt, int tax, string cashnumber, int numtype, object tag, bool makeflag)
        {
            // An empty or null cashnumber selects TRADE_CASH_APP, where the customer enters the
            // number on the terminal; otherwise TRADE_CASH_SEND_APP sends the number in
            // KEY_SIGN_IMAGE_DATA.
            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                ClearTradeValues();
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                SetCashValues(cashnumber, numtype, tag, makeflag);

                int tradetype = string.IsNullOrEmpty(cashnumber) ? SmartroVCommon.TRADE_CASH_APP : SmartroVCommon.TRADE_CASH_SEND_APP;
                int iRv = TransMain(tradetype, item);
                LOG(string.Format("iRv = {0}", iRv));
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>cashnumber가 비어 있으면 고객이 단말기에서 번호를 입력한다.</summary>
        public void CallMakeCashApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string cashnumber, int numtype, string saledate, string approvenumvalue, object tag, bool makeflag)
        {
            // Same choice as approval: with no number TRADE_CASH_CAN, otherwise
            // TRADE_CASH_SEND_CAN, and both need the approval number and sale date or MakeData
            // returns -1 or -2.
            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                ClearTradeValues();
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                SetCashValues(cashnumber, numtype, tag, makeflag);
                approvenum = approvenumvalue;
                approvedate = saledate;
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;

                int tradetype = string.IsNullOrEmpty(cashnumber) ? SmartroVCommon.TRADE_CASH_CAN : SmartroVCommon.TRADE_CASH_SEND_CAN;
                int iRv = TransMain(tradetype, item);
                LOG(string.Format("iRv = {0}", iRv));
            };

            worker1.RunWorkerAsync();
        }

        /// <summary>
        /// Sets the cash fields every cash path reads; called after ClearTradeValues, which would
        /// otherwise wipe them.
        /// </summary>
        private void SetCashValues(string cashnumber, int numtype, object tag, bool makeflag)
        {
            cashnumtype = numtype;
            // The receipt kind is numtype followed by "3": numtype 0 gives "03", numtype 1 gives
            // "13".
            m_rdCashGb = string.Format("{0}{1}", numtype, 3);
            // A null number is stored as "". With an empty number cashnum stays empty, so a
            // failure on terminal-entry cash marks the CAT failed instead of retrying another CAT.
            origincashnum = cashnumber ?? "";
            cashnum = origincashnum;
            sCashData = origincashnum;
            Tag = tag;
            makecashdataflag = makeflag;
        }

        /// <summary>
        /// Leaves approveprice, taxvalue, cashnumtype and m_rdCashGb alone; each Call method
        /// reassigns the first two right after, and only cash paths, which always run
        /// SetCashValues, read the last two.
        /// </summary>
        private void ClearTradeValues()
        {
            approvenum = "";
            approvedate = "";
            installvalue = "00";
            sCashData = "";
            origincashnum = "";
            cashnum = "";
            originapprovenum = "";
            originapprovedate = "";
            Tag = null;
            makecashdataflag = false;
        }
        #endregion

        #region 연결확인 : GetDivInfo
        /// <summary>
        /// Sends the info request; the check popup appears only when TransMain returns exactly 1,
        /// which here is SMTTrade's result, so a reply of 100 or any other positive code shows
        /// nothing.
        /// </summary>
        public void GetDivInfo(CatItem item)
        {
            BackgroundWorker worker1 = new BackgroundWorker();
            worker1.DoWork += (obj, e) =>
            {
                if (TransMain(SmartroVCommon.TRADE_INFO_GET, item) == 1)
                {
                    NotifyCheck();
                }
            };

            worker1.RunWorkerAsync();
        }
        #endregion

        #region 거래취소 : UserCancel, TestCancel
        /// <summary>
        /// Runs synchronously on the caller's thread, unlike the trade calls, so it can be sent
        /// while a worker's trade is still in progress.
        /// </summary>
        public void UserCancel(CatItem item)
        {
            CancelTrade(item);
        }

        public void TestCancel(CatItem item)
        {
            CancelTrade(item);
        }

        /// <summary>
        /// Sends 9901; TransMain already catches its own exceptions, and this catch only logs
        /// anything that escapes it.
        /// </summary>
        private void CancelTrade(CatItem item)
        {
            try
            {
                TransMain(SmartroVCommon.TRADE_INIT, item);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }
        #endregion

        #region 전문 처리 : DATASet, DATAGet, MakeData, SetTerminal, TransMain
        /// <summary>
        /// Null values are sent as empty strings.
        /// </summary>
        private void DATASet(string strKey, string strValue, string peername)
        {
            SmartroVCommon.SMTSetData(peername, strKey, strValue ?? "");
        }

        /// <summary>
        /// The reply is read into a zero-filled 4096-character buffer and trailing NUL characters
        /// are trimmed off.
        /// </summary>
        private string DATAGet(string strKey, string peername)
        {
            StringBuilder strBuf = new StringBuilder(new string('\0', 4096));
            SmartroVCommon.SMTGetData(peername, strKey, strBuf, 0);
            return strBuf.ToString().TrimEnd('\0');
        }

        /// <summary>
        /// Returns 1 when the request is built, -1 for a missing approval number or an unknown
        /// trade type, and -2 for a missing original date; fields are set only after these checks
        /// pass.
        /// </summary>
        private int MakeData(int nTradeType, CatItem item)
        {
            string peername = item.CATName;

            // Resets the peer's field set so fields from the previous request, including the 0910
            // setup sent just before, are not sent again.
            SmartroVCommon.SMTInitData(peername);

            if (nTradeType == SmartroVCommon.TRADE_CARD_APP || nTradeType == SmartroVCommon.TRADE_CASH_APP)
            {
                DATASet(KEY_SERVICE_TYPE, "0101", peername);          // 전문종류
                DATASet(KEY_APPROVAL_AMOUNT, approveprice, peername); // 승인금액

                if (nTradeType == SmartroVCommon.TRADE_CARD_APP)
                {
                    DATASet(KEY_TRADE_SEPARATE_CODE, "01", peername); // 신용
                    DATASet(KEY_INSTALLMENT, installvalue, peername); // 할부개월
                    DATASet(KEY_SIGN_SET, m_rdSignGb, peername);      // 서명
                }
                else
                {
                    DATASet(KEY_TRADE_SEPARATE_CODE, "02", peername); // 현금
                    DATASet(KEY_INSTALLMENT, m_rdCashGb, peername);   // 현금영수증 구분
                    DATASet(KEY_SIGN_SET, m_rdCashInput, peername);   // 번호 입력방식 : 단말기 입력
                }
            }
            else if (nTradeType == SmartroVCommon.TRADE_CARD_CAN || nTradeType == SmartroVCommon.TRADE_CASH_CAN)
            {
                // Card and cash cancels are refused before any field is set when the original
                // approval number or date is missing.
                if (string.IsNullOrEmpty(approvenum))
                {
                    MakeLog.consoleLog("승인번호가 없습니다");
                    return -1;
                }
                if (string.IsNullOrEmpty(approvedate))
                {
                    MakeLog.consoleLog("원거래 일자가 없습니다");
                    return -2;
                }

                DATASet(KEY_SERVICE_TYPE, "2101", peername);          // 전문종류
                DATASet(KEY_APPROVAL_AMOUNT, approveprice, peername); // 승인금액

                if (nTradeType == SmartroVCommon.TRADE_CARD_CAN)
                {
                    DATASet(KEY_TRADE_SEPARATE_CODE, "01", peername);
                    DATASet(KEY_INSTALLMENT, installvalue, peername);
                    DATASet(KEY_SIGN_SET, m_rdSignGb, peername);
                }
                else
                {
                    DATASet(KEY_TRADE_SEPARATE_CODE, "02", peername);
                    DATASet(KEY_INSTALLMENT, m_rdCashGb, peername);
                    DATASet(KEY_SIGN_SET, m_rdCashInput, peername);
                    DATASet(KEY_CASH_CANCEL_REASON, m_rdCashCancelGb, peername);
                }

                DATASet(KEY_APPROVAL_ID, approvenum, peername);       // 원거래승인번호
                DATASet(KEY_BASE_TRADE_DATE, approvedate, peername);  // 원거래일자
            }
            else if (nTradeType == SmartroVCommon.TRADE_CASH_SEND_APP || nTradeType == SmartroVCommon.TRADE_CASH_SEND_CAN)
            {
                // Only the cancel variant needs the original approval number and date; the
                // send-approval variant has no original trade.
                if (nTradeType == SmartroVCommon.TRADE_CASH_SEND_CAN)
                {
                    if (string.IsNullOrEmpty(approvenum))
                    {
                        MakeLog.consoleLog("승인번호가 없습니다");
                        return -1;
                    }
                    if (string.IsNullOrEmpty(approvedate))
                    {
                        MakeLog.consoleLog("원거래 일자가 없습니다");
                        return -2;
                    }
                }

                DATASet(KEY_SERVICE_TYPE, (nTradeType == SmartroVCommon.TRADE_CASH_SEND_APP) ? "0111" : "2111", peername);
                DATASet(KEY_APPROVAL_AMOUNT, approveprice, peername);
                DATASet(KEY_TRADE_SEPARATE_CODE, "02", peername);
                DATASet(KEY_INSTALLMENT, m_rdCashGb, peername);       // 현금영수증 구분
                DATASet(KEY_SIGN_SET, "3", peername);                 // 번호 입력방식 : 수동입력
                DATASet(KEY_SIGN_IMAGE_DATA, sCashData, peername);    // 식별번호

                if (nTradeType == SmartroVCommon.TRADE_CASH_SEND_CAN)
                {
                    DATASet(KEY_APPROVAL_ID, approvenum, peername);
                    DATASet(KEY_BASE_TRADE_DATE, approvedate, peername);
                    DATASet(KEY_CASH_CANCEL_REASON, m_rdCashCancelGb, peername);
                }
            }
            else if (nTradeType == SmartroVCommon.TRADE_INIT)    // 최종거래취소
            {
                DATASet(KEY_SERVICE_TYPE, "9901", peername);
            }
            else if (nTradeType == SmartroVCommon.TRADE_INFO_SET) // 단말기 포트/속도 설정
            {
                // The integrated terminal also takes signatures, so the sign pad fields reuse the
                // CAT's own port and speed.
                string port = GetPortNumber(item.CATPort);
                string baud = item.BaudRate.ToString();

                DATASet(KEY_SERVICE_TYPE, "0910", peername);
                DATASet(KEY_CAT_PORT, port, peername);
                DATASet(KEY_CAT_BPS, baud, peername);
                DATASet(KEY_SIGNPAD_TYPE, m_rdEnvSign, peername);
                DATASet(KEY_SIGNPAD_PORT, port, peername);            // 일체형: 서명도 단말기에서
                DATASet(KEY_SIGNPAD_BPS, baud, peername);
                DATASet(KEY_OPERATION_METHOD, m_rdExec, peername);
                DATASet(KEY_LINKED_TRADE_DISPLAY, sDisExeMode, peername);
            }
            else if (nTradeType == SmartroVCommon.TRADE_INFO_GET)
            {
                DATASet(KEY_SERVICE_TYPE, "5201", peername);
            }
            else
            {
                return -1;
            }

            return 1;
        }

        /// <summary>"COM3" → "3"</summary>
        private static string GetPortNumber(string catport)
        {
            // Example: " com3 " becomes " COM3 ", then " 3 ", then "3" after Trim; null gives "".
            return (catport ?? "").ToUpper().Replace("COM", "").Trim();
        }

        // CAT에 등록된 포트/속도가 바뀌었으면 단말기 설정(0910)을 먼저 보낸다
        private int SetTerminal(CatItem item, StringBuilder retcode)
        {
            string port = GetPortNumber(item.CATPort);
            string baud = item.BaudRate.ToString();

            if (port == settedport && baud == settedbaud)
                return 1;

            int iRv = MakeData(SmartroVCommon.TRADE_INFO_SET, item);
            if (iRv < 0)
                return iRv;

            iRv = SmartroVCommon.SMTTrade(item.CATName, SmartroVCommon.KEY_TYPE_NUMBER, retcode);
            LOG(string.Format("[{0}] Retcode ({1}) ({2})", "SET", retcode, iRv));

            if (iRv >= 0)
            {
                settedport = port;
                settedbaud = baud;
            }

            return iRv;
        }

        /// <summary>
        /// Returns the connect result on connect failure, the SetTerminal or MakeData error code,
        /// -1 on exception or failed cancel, and otherwise the SMTTrade result.
        /// </summary>
        private int TransMain(int nTradeType, CatItem item)
        {
            string peername = item.CATName;
            int iRv = 0;

            try
            {
                StringBuilder retcode = new StringBuilder(new string('\0', 4096));

                // If the item is already marked connected, only a cancel goes ahead on that
                // connection with iRv set to 1; any other trade leaves iRv at 0 and is reported as
                // "CONNECT ERROR (0)".
                if (item.ConnectFlag == false)
                {
                    iRv = SmartroVCommon.SMTConnect(peername, 0, straddress, m_nHwnd);
                }
                else if (nTradeType == SmartroVCommon.TRADE_INIT)
                {
                    // 거래중인 연결로 취소를 보낸다
                    iRv = 1;
                }

                if (iRv <= 0)
                {
                    string msg = string.Format("CONNECT ERROR ({0})", iRv);
                    LOG(msg);

                    // Cancel failures are only logged, never shown, for connection, trade and
                    // exception errors alike.
                    if (nTradeType != SmartroVCommon.TRADE_INIT)
                    {
                        NotifyConnectFail(item, msg);
                    }
                    return iRv;
                }

                // Remembers whether the connection was already open before this call so the
                // finally block can leave it open for a cancel.
                bool connected = item.ConnectFlag;
                item.ConnectFlag = true;

                try
                {
                    // A cancel skips the 0910 setup and goes straight to the 9901 request.
                    if (nTradeType != SmartroVCommon.TRADE_INIT)
                    {
                        iRv = SetTerminal(item, retcode);
                        if (iRv < 0)
                        {
                            string msg = string.Format("[{0}] Retcode ({1})", "SET TERMINAL ERROR", iRv);
                            LOG(msg);
                            NotifyConnectFail(item, msg);
                            return iRv;
                        }
                    }

                    iRv = MakeData(nTradeType, item);
                    if (iRv < 0)
                    {
                        LOG(string.Format("MAKE FAIL !!! ({0})", iRv));
                        return iRv;
                    }

                    // Negative results are errors, 100 is logged as success with no reply and gets
                    // no callback, and any other result is parsed.
                    iRv = SmartroVCommon.SMTTrade(peername, SmartroVCommon.KEY_TYPE_NUMBER, retcode);
                    LOG(string.Format("[{0}] Retcode ({1}) ({2})", "SYNC", retcode, iRv));

                    if (iRv < 0)
                    {
                        if (nTradeType == SmartroVCommon.TRADE_INIT)
                        {
                            return -1;
                        }

                        string msg = string.Format("[{0}] Retcode ({1})", "SEND TO TR ERROR", iRv);
                        LOG(msg);
                        NotifyTradeError(item, iRv, msg);
                    }
                    else if (iRv == 100)
                    {
                        LOG("[응답 없음] SUCCESS");
                    }
                    else
                    {
                        TradeParser(item);
                    }
                }
                finally
                {
                    // 거래중인 연결로 보낸 취소는 그 연결을 끊지 않는다
                    if (!(connected && nTradeType == SmartroVCommon.TRADE_INIT))
                    {
                        item.ConnectFlag = false;
                        SmartroVCommon.SMTDisconnect(peername);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("Trade Main Error!!" + ex.Message);
                SendSentry(ex.ToString());

                if (nTradeType != SmartroVCommon.TRADE_INIT)
                {
                    NotifyConnectFail(item, ex.Message);
                }
                iRv = -1;
            }

            return iRv;
        }
        #endregion

        #region 응답 처리 : TradeParser
        /// <summary>
        /// Only replies with service codes 0102, 2102, 0112 and 2112 are processed; any other
        /// reply, such as the one to the info request, is only logged. 0102 and 0112 count as
        /// approvals, the other two as cancels.
        /// </summary>
        private void TradeParser(CatItem item)
        {
            string peername = item.CATName;

            string ServiceCode = DATAGet(KEY_SERVICE_TYPE, peername);
            LOG("서비스 유형 : " + ServiceCode + " 응답코드 : " + DATAGet(KEY_RESPONSE_CODE, peername));

            if (ServiceCode != "0102" && ServiceCode != "2102" && ServiceCode != "0112" && ServiceCode != "2112")
                return;

            string trgb = DATAGet(KEY_TRADE_SEPARATE_CODE, peername);     // 01 신용, 02 현금
            string tgCardNo = DATAGet(KEY_CARD_NUMBER, peername);
            string tgPurchase = DATAGet(KEY_PURCHASE, peername);
            string tgDataCheck = DATAGet(KEY_DISPLAY_MSG, peername);
            installvalue = DATAGet(KEY_INSTALLMENT, peername);
            // Overwrites the request's approval number and date with the reply's, which the
            // callbacks then report as the new approval.
            approvenum = DATAGet(KEY_APPROVAL_ID, peername).Trim();
            approvedate = DATAGet(KEY_SALES_DATE, peername);

            // A reply missing the approval number, sale date or card number is shown as an error
            // using the terminal's display message.
            if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || string.IsNullOrEmpty(tgCardNo))
            {
                NotifyError(tgDataCheck);
                return;
            }

            int install = CommonUtil.ChangeEmptytoZero(installvalue);
            bool approve = (ServiceCode == "0102" || ServiceCode == "0112");

            // Cash replies are notified under all four codes; card replies only under 0102 and
            // 2102, so card replies with the other two codes get no callback.
            if (trgb == "02")
            {
                if (approve)
                {
                    NotifyCashApproved(item.CATName, tgCardNo);
                }
                else
                {
                    NotifyCashCanceled(item.CATName, tgCardNo, tgPurchase, install);
                }
            }
            else if (trgb == "01" && (ServiceCode == "0102" || ServiceCode == "2102"))
            {
                // Signature data is read only for card trades.
                string signdata = MakeSignData(peername);

                if (approve)
                {
                    NotifyCardApproved(item.CATName, tgCardNo, tgPurchase, install, signdata);
                }
                else
                {
                    NotifyCardCanceled(item.CATName, tgCardNo, tgPurchase, install, signdata);
                }
            }
        }

        // 서명 이미지(base64)를 출력용 데이터로 바꾼다
        private string MakeSignData(string peername)
        {
            StringBuilder purchasename = new StringBuilder(new string('\0', 4096));

            string base64string = DATAGet(KEY_SIGN_IMAGE_DATA, peername);
            if (string.IsNullOrEmpty(base64string) || base64string.Length <= 4)
                return string.Empty;

            string strDecSavePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SignImage.bmp");
            try
            {
                string encdecvalue = base64string.Substring(4);
                StringBuilder VCATUnit = new StringBuilder(new string('\0', 4096));
                SmartroVCommon.SMTBase64EncDec(2, 0, encdecvalue, encdecvalue.Length, strDecSavePath, VCATUnit);

                int iSize = SmartroVCommon.SMTImageMake(0, 3, strDecSavePath, purchasename);
                if (iSize >= 0 && purchasename.Length > iSize)
                {
                    purchasename.Length = iSize;
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            finally
            {
                // The temporary bitmap is deleted even when decoding or conversion throws, so the
                // next trade starts without a leftover file.
                if (File.Exists(strDecSavePath))
                {
                    File.Delete(strDecSavePath);
                }
            }

            return purchasename.ToString().TrimEnd('\0');
        }

        /// <summary>
        /// Prefixes every message with the class name so these lines can be found in the shared
        /// console log.
        /// </summary>
        private void LOG(string strData)
        {
            MakeLog.consoleLog("SmartRoCatHandler " + strData);
        }
        #endregion

        #region 화면 알림
        private void NotifyCardApproved(string catName, string cardNo, string purchase, int install, string signdata)
        {
            CommonRegistPopup callback = Owner as CommonRegistPopup;
            if (callback != null)
            {
                // The amount is parsed back from the stored string; ChangeEmptytoZero reads its
                // digits, so an empty value gives 0.
                callback.MakeNewCardData(catName, CommonUtil.ChangeEmptytoZero(approveprice), cardNo, purchase, install, approvenum, approvedate, "", "", signdata);
            }
        }

        private void NotifyCardCanceled(string catName, string cardNo, string purchase, int install, string signdata)
        {
            CommonRegistPopup callback = Owner as CommonRegistPopup;
            if (callback != null)
            {
                // Passes the request's original date together with the reply's new approval number
                // and date.
                callback.MakeNewMinusCardData(catName, CommonUtil.CostTexttoPrice(approveprice), cardNo, purchase, install, originapprovedate, approvenum, approvedate, "", "", signdata);
            }
        }

        private void NotifyCashApproved(string catName, string cardNo)
        {
            CommonRegistPopup callback = Owner as CommonRegistPopup;
            if (callback == null)
                return;

            // The flag from the Call method chooses a new cash record, or an update of the record
            // identified by Tag.
            if (makecashdataflag)
            {
                callback.MakeNewCashData(catName, CommonUtil.ChangeEmptytoZero(approveprice), cardNo, approvenum, approvedate, "", "");
            }
            else
            {
                callback.UpdateCashData(catName, Tag, cardNo, approvenum, approvedate, "", "");
            }
        }

        private void NotifyCashCanceled(string catName, string cardNo, string purchase, int install)
        {
            CommonRegistPopup callback = Owner as CommonRegistPopup;
            if (callback != null)
            {
                // Both the original approval and the reply's approval are passed so the popup can
                // link the cancel to the sale it reverses.
                callback.MakeNewMinusCashData(catName, CommonUtil.CostTexttoPrice(approveprice), cardNo, purchase, install, originapprovenum, originapprovedate, approvenum, approvedate, "", "");
            }
        }

        /// <summary>
        /// Messages reach whichever of the two popup types is the owner.
        /// </summary>
        private void NotifyError(string message)
        {
            if (Owner is CommonRegistPopup)
            {
                (Owner as CommonRegistPopup).ShowErrorMessage(message);
            }
            else if (Owner is UCConfig_CATRegisterPopup)
            {
                (Owner as UCConfig_CATRegisterPopup).ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// Shown only on the config popup, after a successful info request.
        /// </summary>
        private void NotifyCheck()
        {
            UCConfig_CATRegisterPopup view = Owner as UCConfig_CATRegisterPopup;
            if (view != null)
            {
                view.ShowCheckPopup();
            }
        }

        // 연결 실패: 현금영수증이면 다음 CAT로, 아니면 이 CAT를 실패로 표시
        private void NotifyConnectFail(CatItem item, string message)
        {
            if (Owner is CommonRegistPopup)
            {
                CommonRegistPopup view = Owner as CommonRegistPopup;
                if (!string.IsNullOrEmpty(cashnum))
                {
                    if (originapprovenum != "" && originapprovedate != "")
                    {
                        view.NextCatCashApproveCancelCall(item, approveprice, origincashnum, taxvalue, cashnumtype, originapprovedate, originapprovenum, Tag, makecashdataflag);
                    }
                    else
                    {
                        view.NextCatCashApproveCall(item, approveprice, taxvalue, origincashnum, cashnumtype, Tag, makecashdataflag);
                    }
                }
                else
                {
                    view.ChangeActCatList(item.CATName, -1);
                }
            }
            else if (Owner is UCConfig_CATRegisterPopup)
            {
                (Owner as UCConfig_CATRegisterPopup).ShowErrorMessage(message);
            }
        }

        // 거래 오류: -4005(단말기 사용중)는 이 CAT를 사용중으로, 현금영수증이면 다음 CAT로
        private void NotifyTradeError(CatItem item, int iRv, string message)
        {
            if (Owner is CommonRegistPopup)
            {
                if (iRv == -4005)
                {
                    (Owner as CommonRegistPopup).ChangeActCatList(item.CATName, 2);
                }
                else if (!string.IsNullOrEmpty(cashnum))
                {
                    NotifyConnectFail(item, message);
                }
                else
                {
                    (Owner as CommonRegistPopup).ShowErrorMessage(message);
                }
            }
            else if (Owner is UCConfig_CATRegisterPopup)
            {
                (Owner as UCConfig_CATRegisterPopup).ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// Forwards the exception text with this handler as sender to the application's Sentry
        /// call.
        /// </summary>
        private void SendSentry(string message)
        {
            App.CallSentryMessageSend(this, message);
        }
        #endregion
    }
}
