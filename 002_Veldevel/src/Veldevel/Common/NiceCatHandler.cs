/*
 * Runs payment requests against a card terminal through NiceCommon.ReqToCat and passes the results
 * to the popup held in Owner. Each public Call* method starts a BackgroundWorker that loads the
 * request into instance fields (service type, amount, tax, approval number and date, cash number)
 * and then runs ApproveStart. ApproveStart loops over ReqApprove, which builds the request string
 * in MakeSendData and sends it through CallDll; a reply is split on FS in ReqParser and GetData.
 * The fields and trycount are shared by every call, so a handler can carry only one request at a
 * time: a worker started before the previous one finishes overwrites its fields.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Veldevel.Common
{
    public class NiceCatHandler
    {
        const char STX = (char)0x02;
        /// <summary>
        /// FS separates fields both in the request strings MakeSendData builds and in the replies
        /// GetData splits.
        /// </summary>
        const char FS = (char)0x1C;

        const string WCC = "@";

        const string DJ = "DJ";
        /// <summary>
        /// Receives the results: CallDll and ReqParser cast it to CommonRegistPopup or
        /// UCConfig_CATRegisterPopup. With null or another type, most replies reach no screen.
        /// </summary>
        public object Owner { get; set; }
        /// <summary>
        /// Handed back unchanged to the popup by UpdateCashData and by the next-CAT cash calls in
        /// CallDll.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Chooses the request layout in MakeSendData: 1 D1, 2 D2, 3 A1, 4 A2, 5 D3, 6 D4, 7 a
        /// fixed "***", and F3 for any other value. ApproveStart also stops after one attempt when
        /// it is 7.
        /// </summary>
        private int servicetype;
        /// <summary>
        /// Only 0 and 1 pick a number setter in MakeCashApprove/MakeCashApproveCancel. MakeSendData
        /// sends it as (cashnumtype + 1) in two digits, so 0 gives "01" and 1 gives "02".
        /// </summary>
        private int cashnumtype;
        /// <summary>
        /// Decides how a D3 reply is stored: true calls MakeNewCashData, false calls UpdateCashData
        /// with Tag.
        /// </summary>
        private bool makecashdataflag;

        /// <summary>
        /// Set to 0 when a request starts and raised by ReqParser on each reply whose field 1 is
        /// "B". ApproveStart resends once while it equals 1. MakeSendData uses PGCAT as the filter
        /// only while it is 0.
        /// </summary>
        private int trycount;

        /// <summary>
        /// These request values are also overwritten by ReqParser from a reply, so a later request
        /// that does not set them sends the last reply's values. The start values are what goes out
        /// if a request runs before any Call* method sets them.
        /// </summary>
        private string approvenum = "";
        private string approvedate = "";
        private string approveprice = "1004";
        private string taxvalue = "";
        private string servicefee = "";
        private string installvalue = "00";
        private string filter = "";

        /// <summary>
        /// origincashnum is what gets sent, and it turns on the '@' flag in MakeSendData. cashnum
        /// is set only by the two number setters. A non-empty cashnum marks a cash request:
        /// ApproveStart then skips busy retries, and CallDll hands a failure on to the next CAT.
        /// </summary>
        private string origincashnum = "";
        private string cashnum = "";
        private string originapprovenum = "";
        /// <summary>
        /// When both origin fields are non-empty, CallDll treats a failed cash request as a cancel
        /// when passing it to the next CAT.
        /// </summary>
        private string originapprovedate = "";

        /// <summary>
        /// Replaces the DJ+TID filter on the first try of service types 1 and 2.
        /// </summary>
        private string PGCAT = "DJ7266511001";
        #region NiceCatHandler 기본
        /// <summary>
        /// Leaves every field at its initial value; Owner and Tag are assigned by the caller
        /// afterwards.
        /// </summary>
        public NiceCatHandler()
        {
        }

        

        #endregion

        #region 현금승인
        /// <summary>
        /// Runs synchronously on the caller's thread. It sets service type 5, stores the number
        /// through the setter chosen by cashnumtype, and sends. Amount and tax are not set here;
        /// CallMakeCashApprove sets them before calling. With a cashnumtype other than 0 or 1,
        /// cashnum keeps whatever an earlier call left in it.
        /// </summary>
        public void MakeCashApprove(CatItem item, string phonenumvalue)
        {
            trycount = 0;
            servicetype = 5;

            if(cashnumtype == 0)
            {
                MakeCashNumSetting(phonenumvalue);
            }
            else if(cashnumtype == 1)
            {
                MakeBizNumSetting(phonenumvalue);
            }
            ApproveStart(item);
        }

        /// <summary>
        /// Same flow as MakeCashApprove with service type 6 (D4). approvenum and approvedate must
        /// already hold the original approval, as CallMakeCashApproveCancel arranges.
        /// </summary>
        public void MakeCashApproveCancel(CatItem item, string phonenumvalue)
        {
            trycount = 0;
            servicetype = 6;

            if (cashnumtype == 0)
            {
                MakeCashNumSetting(phonenumvalue);
            }
            else if (cashnumtype == 1)
            {
                MakeBizNumSetting(phonenumvalue);
            }
            ApproveStart(item);
        }

        void MyBackgroundWorkerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }
        #endregion

        #region 카드승인 카드취소
        /// <summary>
        /// Returns at once, because the work runs on a BackgroundWorker, and results arrive later
        /// through Owner calls made on that worker thread. paymenttype 1 maps to service 1 (D1), 2
        /// maps to 3 (A1), and any other value stays at 1. The cash fields are cleared so the
        /// request counts as card-based: busy retries are allowed and no '@' flag is sent.
        /// </summary>
        public void CallMakeCardApprove(CatItem item, int amt, int tax, string install, int paymenttype)
        {
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler((obj, e) =>
            {
                trycount = 0;
                filter = "";
                servicetype = 1;

                if (paymenttype == 1)
                {
                    servicetype = 1;
                }
                else if (paymenttype == 2)
                {
                    servicetype = 3;
                }

                // Amounts are sent as plain digits, e.g. 15000 becomes "15000", with no padding.
                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                servicefee = "";
                installvalue = install;

                origincashnum = "";
                cashnum = "";
                originapprovenum = "";
                originapprovedate = "";

                ApproveStart(item);
            });

            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// OriginPaymentType 1 maps to service 2 (D2) and 2 maps to 4 (A2); any other value stays
        /// at 2. receiptPaymentModel is read inside the worker and must not be null.
        /// </summary>
        public void CallMakeCardApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string install, string saledate, string approvenumvalue, object tag)
        {
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler((obj, e) =>
            {
                trycount = 0;
                filter = "";
                servicetype = 2;

                if (receiptPaymentModel.OriginPaymentType == 1)
                {
                    servicetype = 2;
                }
                else if (receiptPaymentModel.OriginPaymentType == 2)
                {
                    servicetype = 4;
                }


                approveprice = amt.ToString();
                taxvalue = tax.ToString();
                approvenum = approvenumvalue;
                approvedate = saledate;
                // An eight-character yyyyMMdd sale date loses its first two characters and becomes
                // yyMMdd for the request; a date of any other length is sent unchanged.
                if (approvedate.Length == 8)
                {
                    approvedate = approvedate.Substring(2);
                }
                servicefee = "";
                installvalue = install;

                origincashnum = "";
                cashnum = "";
                // The origin fields keep the full, untrimmed saledate; ReqParser passes it to
                // MakeNewMinusCardData.
                originapprovenum = approvenumvalue;
                originapprovedate = saledate;
                ApproveStart(item);
            });

            _worker.RunWorkerAsync();
        }
        #endregion

        #region 현금영수증승인 현금영수증취소
        /// <summary>
        /// Stores the amount, tax, number type, Tag and the make/update flag, then runs
        /// MakeCashApprove on the worker thread. originapprovenum and originapprovedate are cleared
        /// so that CallDll treats a failure as a plain approval.
        /// </summary>
        public void CallMakeCashApprove(CatItem item, int amt, int tax, string cashnumber, int numtype, object tag, bool makeflag)
        {
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler((obj, e) =>
            {
                trycount = 0;

                filter = "";
                servicetype = 5;
                taxvalue = tax.ToString();
                approveprice = amt.ToString();
                cashnumtype = numtype;
                Tag = tag;
                makecashdataflag = makeflag;

                origincashnum = cashnumber;
                originapprovenum = "";
                originapprovedate = "";
                MakeCashApprove(item, cashnumber);
            });

            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sets the original approval number and date, then runs MakeCashApproveCancel on the
        /// worker thread. With both origin fields non-empty, a failed send is forwarded as a cancel
        /// by CallDll. installvalue is not set here, yet ReqParser converts it for
        /// MakeNewMinusCashData.
        /// </summary>
        public void CallMakeCashApproveCancel(CatItem item, ReceiptPaymentModel receiptPaymentModel, int amt, int tax, string cashnumber, int numtype, string saledate, string approvenumvalue, object tag, bool makeflag)
        {
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler((obj, e) =>
            {
                trycount = 0;
                filter = "";
                servicetype = 6;

                approveprice = amt.ToString();
                taxvalue = tax.ToString();

                origincashnum = cashnumber;
                cashnumtype = numtype;
                approvenum = approvenumvalue;
                approvedate = saledate;
                if (approvedate.Length == 8)
                {
                    approvedate = approvedate.Substring(2);
                }
                Tag = tag;
                makecashdataflag = makeflag;

                originapprovenum = approvenumvalue;
                originapprovedate = saledate;
                MakeCashApproveCancel(item, cashnumber);
            });

            _worker.RunWorkerAsync();
        }
        #endregion

        #region 승인 : ApproveStart
        /// <summary>
        /// ConnectFlag is set to true just before the test, so the block always runs. Each pass
        /// calls ReqApprove once. The loop ends unless a retry applies, and always ends for service
        /// type 7. Exceptions are logged and reported, never rethrown, so callers see no failure.
        /// </summary>
        public void ApproveStart(CatItem item)
        {
            item.ConnectFlag = true;

            if (item.ConnectFlag)
            {
                try
                {
                    int busycount = 0;
                    while (true)
                    {
                        int result = ReqApprove(servicetype, item);

                        // A retry after the first "B" reply: trycount is then 1, and the resend
                        // goes without the PGCAT filter for types 1 and 2. A second "B" makes
                        // trycount 2 and ends the loop.
                        bool retryFlag = (result == 1 && trycount == 1);
                        // -3 : 같은 CAT 최대 20회 재시도 (현금은 CallDll 에서 이미 다음 CAT 으로 넘김)
                        bool retryflag2 = (result == -3 && string.IsNullOrEmpty(cashnum) && ++busycount < 20);
                        bool gdisflag = (servicetype == 7);

                        
                        // Because of the && in retryflag2, busycount grows only on -3 results from
                        // non-cash requests. Trace: -3 nineteen times gives busycount 1 to 19 and
                        // retries; the twentieth -3 gives 20, the condition fails and the loop
                        // ends.
                        if (!retryFlag && !retryflag2 || gdisflag)
                        {
                            // This holds only after twenty consecutive busy results, and marks the
                            // CAT with state 2 in a CommonRegistPopup owner.
                            if (busycount == 20)
                            {
                                (Owner as CommonRegistPopup)?.ChangeActCatList(item.CATName, 2);
                            }
                            break;
                        }

                        if (retryflag2)
                        {
                            // A 500 ms pause between busy retries, about 9.5 s over the nineteen
                            // retries.
                            System.Threading.Thread.Sleep(500);
                        }

                        MakeLog.consoleLog("NiceCatHandler ApproveStart Retry: " + trycount.ToString());
                    }
                }
                catch (Exception e)
                {
                    MakeLog.consoleLog(e.ToString());

                    App.CallSentryMessageSend(this, e.ToString());
                }
            }
        }

        /// <summary>
        /// Asks the library to stop the current request. ReqStop takes no argument, so item does
        /// not select which terminal stops.
        /// </summary>
        public void UserCancel(CatItem item)
        {
            try
            {
                NiceCommon.ReqStop();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }
        }

        /// <summary>
        /// Identical to UserCancel: one ReqStop call with logged, unrethrown exceptions.
        /// </summary>
        public void TestCancel(CatItem item)
        {
            try
            {
                NiceCommon.ReqStop();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }
        }

        /// <summary>
        /// Identical to UserCancel; a timeout in the caller also ends in ReqStop.
        /// </summary>
        public void TimeOutCancel(CatItem item)
        {
            try
            {
                NiceCommon.ReqStop();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }
        }
        #endregion

        #region 대표가맹점 조회
        /// <summary>
        /// Sends the fixed "***" request (service type 7) on a worker; ApproveStart makes exactly
        /// one attempt. trycount and the cash fields are not reset. The try/catch covers only
        /// starting the worker; errors inside the work are caught in ApproveStart.
        /// </summary>
        public void GetDivInfo(CatItem item)
        {
            try
            {
                BackgroundWorker _worker = new BackgroundWorker();
                _worker.DoWork += new DoWorkEventHandler((obj, e) =>
                {
                    filter = "";
                    servicetype = 7;
                    ApproveStart(item);
                });

                _worker.RunWorkerAsync();
            }
            catch (Exception e)
            {
                MakeLog.consoleLog(e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }
        }
        #endregion

        #region 연결서버정보 확인 : MakeConnect
        public void MakeConnect(CatItem item)
        {
        }
        #endregion

        #region 사업자번호 혹은 현금영수증 번호 사용처리
        /// <summary>
        /// Only switches cashnumtype to 1, so the next cash request stores its number through
        /// MakeBizNumSetting and sends "02".
        /// </summary>
        public void GetNumRequest(CatItem item)
        {
            cashnumtype = 1;
        }

        /// <summary>
        /// Filling cashnum marks the next request as cash; the card Call* methods clear it again.
        /// </summary>
        public void MakeCashNumSetting(string cashnumstring)
        {
            origincashnum = cashnumstring;
            cashnum = cashnumstring;
        }

        /// <summary>
        /// Same effect as MakeCashNumSetting; which one runs depends only on cashnumtype.
        /// </summary>
        public void MakeBizNumSetting(string cashnumstring)
        {
            origincashnum = cashnumstring;
            cashnum = cashnumstring;
        }
        #endregion

        #region 전문 처리 : ReqApprove, MakeSendData, CallDll
        /// <summary>
        /// The servicetype parameter hides the field of the same name. The request is built with
        /// the current trycount, and CallDll's result code is returned unchanged.
        /// </summary>
        public int ReqApprove(int servicetype, CatItem item)
        {
            string senddata = MakeSendData(servicetype, trycount, item);
            return CallDll(senddata, item);
        }

        /// <summary>
        /// The filter defaults to "DJ" + TID, or empty when there is no TID; types 1 and 2 override
        /// it by try. Trace for type 1 with installvalue "00", amount "15000", first try: "D1" +
        /// "00" + "15000" + PGCAT, with no separators. The '@' flag appears only when origincashnum
        /// is set. If building throws, the error is logged and an empty string is returned.
        /// </summary>
        public string MakeSendData(int nType, int firsttry, CatItem item)
        {
            string senddata = string.Empty;
            string filterdata = string.Empty;
            string WCCflagdata = string.Empty;

            if (!string.IsNullOrEmpty(origincashnum))
            {
                WCCflagdata = "@";
            }

            if (!string.IsNullOrEmpty(item.TID))
            {
                filterdata = DJ + item.TID.ToString();
            }

            try
            {
                string firstString = "D1";

                if (nType == 1)
                {
                    firstString = "D1";
                    if (firsttry == 0)
                    {
                        filterdata = PGCAT;
                    }
                    else
                    {
                        filterdata = string.Empty;
                    }

                    senddata = firstString + "" + installvalue + "" + approveprice + "" + filterdata + "";
                }
                else if (nType == 2)
                {
                    firstString = "D2";
                    if (firsttry == 0)
                    {
                        filterdata = PGCAT;
                    }
                    else
                    {
                        filterdata = string.Empty;
                    }

                    senddata = firstString + "" + installvalue + "" + approveprice + "" + FS + ""
                    + approvenum + "" + FS + "" + approvedate + "" + FS + "" + filterdata + "";
                }
                else if (nType == 3)
                {
                    firstString = "A1";
                    // Type 3 puts FS between the code, the installment and the amount, but the
                    // filter follows the amount directly, and the string ends in two FS.
                    senddata = firstString + "" + FS + "" + installvalue + "" + FS + "" + approveprice + ""
                   + filterdata + "" + FS + FS;
                }
                else if (nType == 4)
                {
                    firstString = "A2";
                    senddata = firstString + "" + FS + "" + installvalue + "" + FS + "" + approveprice + ""
                    + FS + "" + approvenum + "" + FS + "" + approvedate + ""
                    + FS + FS + "" + filterdata + "" + FS + FS;

                }
                else if (nType == 5)
                {
                    firstString = "D3";

                    // The cash number and the amount are joined with no separator. Trace with
                    // cashnumtype 0, number N and amount 15000: "D3" FS "01" FS "@" FS N "15000"
                    // FS " " FS six spaces FS twelve spaces FS filter FS.
                    senddata = firstString + "" + FS + "" + (cashnumtype + 1).ToString("D2") + ""
                    + FS + "" + WCCflagdata + "" + FS + "" + origincashnum + "" + approveprice
                    + FS + " " + FS + "      " + FS + "            " + FS + "" + filterdata + "" + FS;
                }
                else if (nType == 6)
                {
                    firstString = "D4";
                    // Like D3, except that the fixed "1" replaces the blank fields, and the
                    // original approval date and number are added before the filter.
                    senddata = firstString + "" + FS + "" + (cashnumtype + 1).ToString("D2") + "" + FS + "" + WCCflagdata + ""
                    + FS + "" + origincashnum + "" + approveprice + "" + FS + "1"
                    + FS + "" + approvedate + "" + FS + "" + approvenum + "" + FS + ""
                    + filterdata + "" + FS;
                }
                else if (nType == 7)
                {
                    // Needs no fields, so the current amount and number fields are not sent.
                    senddata = "***";
                }
                else
                {
                    // Service type 0 or any unlisted value falls through to F3 with no separators.
                    firstString = "F3";
                    senddata = firstString + "" + installvalue + "" + approveprice + "";
                }
            }
            catch (Exception e)
            {
                LOG(e.ToString());
                MakeLog.consoleLog(e.ToString());

                App.CallSentryMessageSend(this, e.ToString());
            }

            return senddata;
        }

        /// <summary>
        /// The request is encoded in code page 51949, and the reply is read into a 4096-byte buffer
        /// and decoded with the same code page. Unused buffer bytes decode as NUL characters at the
        /// end of the reply. The port number is CATPort with "COM" removed, e.g. "COM3" gives "3".
        /// Only result 1 leads to parsing.
        /// </summary>
        public int CallDll(string senddata, CatItem item)
        {
            int result = -1;

            byte[] reqdata = new byte[4096];            

            MakeLog.consoleLog("Senddata : " + senddata);

            byte[] temp = Encoding.GetEncoding(51949).GetBytes(senddata);
            
            string tempstring = string.Empty;
            result = NiceCommon.ReqToCat(CommonUtil.ChangeEmptytoZero(item.CATPort.Replace("COM", "")), item.BaudRate, temp, reqdata);
            tempstring = Encoding.GetEncoding(51949).GetString(reqdata);

            if (result == 1)
            {
                if (Owner != null)
                {
                    UCConfig_CATRegisterPopup _view = Owner as UCConfig_CATRegisterPopup;
                    if (_view != null)
                    {
                        // With the register popup as owner, a reply is never parsed: a reply
                        // starting with "@@@" opens the check popup, and anything else shows the
                        // connection-failure message.
                        if (tempstring.StartsWith("@@@"))
                        {
                            _view.ShowCheckPopup();
                        }
                        else
                        {
                            _view.ShowErrorMessage("접속실패");
                        }
                    }
                    else
                    {
                        ReqParser(senddata, tempstring, item);
                    }
                }
                else
                {
                    ReqParser(senddata, tempstring, item);
                }
            }
            else
            {
                if (Owner != null)
                {
                    CommonRegistPopup _view = Owner as CommonRegistPopup;
                    UCConfig_CATRegisterPopup _view2 = Owner as UCConfig_CATRegisterPopup;
                    
                    if (_view != null)
                    {
                        // A failed cash request is handed to the popup's next-CAT methods with the
                        // same values, instead of marking this CAT. This is why ApproveStart skips
                        // busy retries when cashnum is set.
                        if (!string.IsNullOrEmpty(cashnum))
                        {
                            if (originapprovenum != "" && originapprovedate != "")
                            {
                                _view.NextCatCashApproveCancelCall(item, approveprice, origincashnum, taxvalue, cashnumtype, originapprovedate, originapprovenum, Tag, makecashdataflag);
                            }
                            else
                            {
                                _view.NextCatCashApproveCall(item, approveprice, taxvalue, origincashnum, cashnumtype, Tag, makecashdataflag);
                            }
                        }
                        else
                        {
                            // For card requests, 0 and -4 set state 2 and -1 and -2 set state -1.
                            // Other codes such as -3 change nothing here; ApproveStart handles
                            // them.
                            if (result == 0 || result == -4)
                            {
                                _view.ChangeActCatList(item.CATName, 2);
                            }
                            else if (result == -1 || result == -2)
                            {
                                _view.ChangeActCatList(item.CATName, -1);
                            }
                        }
                    }
                    else
                    {
                        if (_view2 != null)
                        {
                            _view2.ShowErrorMessage("접속실패");
                        }

                    }
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// The body is empty, so only the MakeLog.consoleLog call next to each LOG call records
        /// anything.
        /// </summary>
        public void LOG(string strData)
        {
        }

        #region 파서
        /// <summary>
        /// The reply code is read from characters 1 and 2, past the reply's first character. The if
        /// blocks are independent, but a code matches at most one of them. For approvals, results
        /// reach only a CommonRegistPopup owner. A null owner returns quietly, and a missing
        /// approval number, date or card number shows the text of field 2 as the error.
        /// </summary>
        public void ReqParser(string senddata, string resvdata, CatItem item)
        {
            string catName = item.CATName;

            string seven = resvdata.Substring(1, 2);

            if (seven == "D1" || seven == "D2")
            {
                // "B" in field 1 counts a try. After the first one, ApproveStart resends; on the
                // second, trycount exceeds 1 and the CAT is marked with state 2.
                if (GetData(1, resvdata) == "B")
                {
                    trycount++;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;
                        if (_view != null)
                        {
                            if (trycount > 1)
                            {
                                _view.ChangeActCatList(item.CATName, 2);
                            }
                        }
                    }
                }
                else
                {
                    // Field 4 arrives as yyMMddHHmmss. Twelve characters are reformatted to
                    // yyyyMMdd, and a value that fails to parse stays as received. In D1/D2
                    // replies, field 14 is the installment, 7 the approval number, 13 the card
                    // number, 10 the company code, 9 the print data, and 16 and 17 the filters.
                    installvalue = GetData(14, resvdata);

                    approvedate = GetData(4, resvdata);
                    if (approvedate.Length == 12)
                    {
                        try
                        {
                            DateTime jstd = DateTime.ParseExact(approvedate, "yyMMddHHmmss", null);
                            approvedate = jstd.ToString("yyyyMMdd");
                        }
                        catch (Exception e)
                        {
                            MakeLog.consoleLog(e.ToString());
                        }
                    }

                    approvenum = GetData(7, resvdata);
                    string returnCode = GetData(2, resvdata);
                    string cardNo = GetData(13, resvdata);
                    string filtervalue = GetData(16, resvdata);
                    string filtervalue2 = GetData(17, resvdata);
                    string cardcompanycode = GetData(10, resvdata);
                    string prtdata = GetData(9, resvdata);

                    if (!string.IsNullOrEmpty(approvenum))
                    {
                        approvenum = approvenum.Trim();
                    }

                    CommonRegistPopup _baseview = null;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;

                        if (_view != null)
                        {
                            _baseview = _view;

                            if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || string.IsNullOrEmpty(cardNo))
                            {
                                _baseview.ShowErrorMessage(returnCode);
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    if (seven == "D1")
                    {
                        // Convert.ToInt32 turns an installment such as "03" into 3; a non-numeric
                        // value throws, and the exception is caught by ApproveStart.
                        _baseview.MakeNewCardData(catName, CommonUtil.ChangeEmptytoZero(approveprice), cardNo, cardcompanycode, Convert.ToInt32(installvalue), approvenum, approvedate, filtervalue, prtdata, filtervalue2);
                    }
                    else if (seven == "D2")
                    {
                        _baseview.MakeNewMinusCardData(catName, CommonUtil.CostTexttoPrice(approveprice), cardNo, cardcompanycode, Convert.ToInt32(installvalue), originapprovedate, approvenum, approvedate, filtervalue, prtdata, filtervalue2);
                    }


                    // Reset after a stored result so that the next request starts as a first try
                    // with the PGCAT filter.
                    trycount = 0;
                }

            }

            // Cash replies use other field positions than card replies: number in 10, filter in 8,
            // company code in 12, print data in 9. The approval number is not trimmed here.
            if (seven == "D3" || seven == "D4")
            {
                if (GetData(1, resvdata) == "B")
                {
                    trycount++;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;

                        if (_view != null)
                        {
                            if (trycount > 1)
                            {
                                _view.ChangeActCatList(item.CATName, 2);
                            }
                        }
                    }
                }
                else
                {
                    approvedate = GetData(4, resvdata);
                    if (approvedate.Length == 12)
                    {
                        try
                        {
                            DateTime jstd = DateTime.ParseExact(approvedate, "yyMMddHHmmss", null);
                            approvedate = jstd.ToString("yyyyMMdd");
                        }
                        catch (Exception e)
                        {
                            MakeLog.consoleLog(e.ToString());
                        }
                    }

                    approvenum = GetData(7, resvdata);
                    string returnCode = GetData(2, resvdata);
                    string cardNo = GetData(10, resvdata);
                    string filtervalue = GetData(8, resvdata);
                    string cardcompanycode = GetData(12, resvdata);
                    string prtdata = GetData(9, resvdata);

                    CommonRegistPopup _baseview = null;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;

                        if (_view != null)
                        {
                            _baseview = _view;

                            if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || string.IsNullOrEmpty(cardNo))
                            {
                                _baseview.ShowErrorMessage(returnCode);
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    // The flag from CallMakeCashApprove decides between adding a new cash record
                    // and updating the record identified by Tag.
                    if (seven == "D3")
                    {
                        //현금영수증 등록처리
                        if (makecashdataflag)
                        {
                            _baseview.MakeNewCashData(catName, CommonUtil.ChangeEmptytoZero(approveprice), cardNo, approvenum, approvedate, cardcompanycode, prtdata);
                        }
                        else
                        {
                            _baseview.UpdateCashData(catName, Tag, cardNo, approvenum, approvedate, cardcompanycode, prtdata);
                        }
                    }
                    else if (seven == "D4")
                    {
                        //현금영수증 취소
                        _baseview.MakeNewMinusCashData(catName, CommonUtil.CostTexttoPrice(approveprice), cardNo, filtervalue, Convert.ToInt32(installvalue), originapprovenum, originapprovedate, approvenum, approvedate, cardcompanycode, prtdata);
                    }

                    trycount = 0;
                }
            }

            // Only a UCConfig_CATRegisterPopup owner reacts, by showing its check popup.
            if (seven == "D5")
            {
                if (Owner != null)
                {
                    UCConfig_CATRegisterPopup _view = Owner as UCConfig_CATRegisterPopup;
                    if (_view != null)
                    {
                        _view.ShowCheckPopup();
                    }
                }
            }

            if (seven == "A1" || seven == "A2")
            {
                if (GetData(1, resvdata) == "B")
                {
                    trycount++;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;
                        if (_view != null)
                        {
                            if (trycount > 1)
                            {
                                _view.ChangeActCatList(item.CATName, 2);
                            }
                        }
                    }
                }
                else
                {
                    // A1/A2 replies shift the fields: installment in 15, approval number in 8,
                    // card number in 14, company code in 12, filters in 17 and 30.
                    installvalue = GetData(15, resvdata);

                    approvedate = GetData(4, resvdata);
                    approvenum = GetData(8, resvdata);


                    string returnCode = GetData(2, resvdata);
                    string cardNo = GetData(14, resvdata);

                    string cardcompanycode = GetData(12, resvdata);
                    string filtervalue = GetData(17, resvdata);
                    string filtervalue2 = GetData(30, resvdata);
                    string prtdata = GetData(9, resvdata);

                    CommonRegistPopup _baseview = null;

                    if (Owner != null)
                    {
                        CommonRegistPopup _view = Owner as CommonRegistPopup;

                        if (_view != null)
                        {
                            _baseview = _view;

                            if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || string.IsNullOrEmpty(cardNo))
                            {
                                _baseview.ShowErrorMessage(returnCode);
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }


                    if (seven == "A1")
                    {
                        _baseview.MakeNewICCardData(catName, CommonUtil.ChangeEmptytoZero(approveprice), cardNo, cardcompanycode, Convert.ToInt32(installvalue), approvenum, approvedate, filtervalue, prtdata, filtervalue2);
                    }
                    else if (seven == "A2")
                    {
                        _baseview.MakeNewMinusCardData(catName, CommonUtil.CostTexttoPrice(approveprice), cardNo, cardcompanycode, Convert.ToInt32(installvalue), originapprovedate, approvenum, approvedate, filtervalue, prtdata, filtervalue2);
                    }

                    trycount = 0;
                }
            }

            // F3/F4 replies are only checked. A missing approval number or date, or both field 13
            // and field 14 empty, shows field 2 as the error. No record is created, and trycount
            // is not reset.
            if (seven == "F3" || seven == "F4")
            {
                string errString = GetData(2, resvdata);
                approvedate = GetData(4, resvdata);

                approvenum = GetData(7, resvdata);
                string LTD_RESRV_RECD = GetData(13, resvdata);
                string Niceauth_no = GetData(14, resvdata);
                installvalue = GetData(15, resvdata);


                if (!string.IsNullOrEmpty(approvenum))
                {
                    approvenum = approvenum.Trim();
                }

                CommonRegistPopup _baseview = null;

                if (Owner != null)
                {
                    CommonRegistPopup _view = Owner as CommonRegistPopup;

                    if (_view != null)
                    {
                        _baseview = _view;

                        if (string.IsNullOrEmpty(approvenum) || string.IsNullOrEmpty(approvedate) || (string.IsNullOrEmpty(Niceauth_no) && string.IsNullOrEmpty(LTD_RESRV_RECD)))
                        {
                            _baseview.ShowErrorMessage(errString);
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Splits the whole reply again on each call. An index past the last field returns an empty
        /// string, which the callers' empty checks treat as missing data. For example, "X" FS "B"
        /// gives "B" for index 1 and "" for index 5.
        /// </summary>
        public string GetData(int getidx, string resvdata)
        {
            string retstring = string.Empty;

            string[] getdata = resvdata.Split(FS);

            if (getdata.Count() > getidx)
            {
                retstring = getdata[getidx];
            }

            return retstring;
        }

        #endregion
    }
}
