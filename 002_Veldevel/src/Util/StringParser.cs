/*
 * Runs receipt text through a producer-consumer pipeline. AddParseItem queues a string under
 * lockObj and pulses, and the single background thread started by the constructor waits on the
 * same monitor, dequeues an item and calls StartPrintParse outside the lock. StartPrintParse
 * strips control sequences and tries each configured ParsePattern. It builds one external order
 * from the first pattern that matches and inserts it unless it is a duplicate; when no order is
 * taken, it hands the cleaned text to ServerAPIHandler.GetReceiptDetail. ParseCheck builds an
 * order from an already parsed ReceiptDetail. Dispose stops the worker and waits for it.
 */
using Veldevel;
using Veldevel.Common;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using EVTELIN.Common;
using EVTELIN.Common.Utility;
using System;
using System.Globalization;
using System.IO.Ports;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;

namespace Veldevel.Common
{
    public class StringParser : IDisposable
    {
        private bool disposedValue;
        protected delegate void Flush(object sender, ElapsedEventArgs e);

        // stringparse 쓰래드
        private System.Threading.Thread parseWorker;
        /// <summary>
        /// Holds strings waiting for the worker. Every Enqueue, Dequeue and Count in this class
        /// happens inside lock(lockObj).
        /// </summary>
        SizeQueue<string> parseQueue = new SizeQueue<string>(100);
        /// <summary>
        /// This is the monitor both for the queue and for Wait/Pulse signalling between
        /// AddParseItem, ProcessQueue and Dispose.
        /// </summary>
        readonly object lockObj = new object();

        /// <summary>
        /// Within this class, only Dispose clears the flag. The worker checks it at the top of each
        /// loop, before waiting and after waking.
        /// </summary>
        public bool isRunning = true;

        public StringParser()
        {
            // The worker starts at construction, so items can be queued as soon as the object
            // exists. Because it is a background thread, it does not keep the process alive.
            parseWorker = new Thread(ProcessQueue);
            parseWorker.IsBackground = true;
            parseWorker.Start();
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a repeated call skip OverridableDispose.
            if (!disposedValue)
            {
                // OverridableDispose runs only on an explicit Dispose, not from the finalizer.
                if (disposing)
                {
                    this.OverridableDispose();
                }

                disposedValue = true;
            }
        }

        ~StringParser()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력합니다.
            Dispose(false);
        }
        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력합니다.
            Dispose(true);
            GC.SuppressFinalize(this);

            // This stopping code sits outside the disposedValue guard, so it runs on every Dispose
            // call. A later call finds the thread finished, and Join returns at once.
            isRunning = false;
            lock (lockObj)
            {
                // PulseAll wakes the worker if it is blocked in Monitor.Wait so that it sees
                // isRunning is false. Without the pulse, Join would wait forever on an empty
                // queue.
                Monitor.PulseAll(lockObj);
            }
            // Join blocks until the worker finishes the item in progress. Strings still queued are
            // never parsed, because the worker checks isRunning before dequeuing.
            parseWorker.Join();
        }
        protected virtual void OverridableDispose()
        {
        }
        public void AddParseItem(string data)
        {
            lock (lockObj)
            {
                parseQueue.Enqueue(data);
                // Pulse runs under the lock, so the signal cannot fall between the worker's Count
                // check and its Wait.
                Monitor.Pulse(lockObj);
            }
        }

        private void ProcessQueue()
        {
            while (isRunning)
            {
                string data;
                lock (lockObj)
                {
                    // Rechecking Count in a loop handles a wake-up that finds the queue still
                    // empty.
                    while (parseQueue.Count == 0 && isRunning)
                    {
                        Monitor.Wait(lockObj);
                    }
                    if (!isRunning)
                        break;

                    // The item is taken inside the lock but parsed after the lock is released, so
                    // AddParseItem is not blocked during the sleep and the regex work.
                    data = parseQueue.Dequeue();
                }

                try
                {
                    StartPrintParse(data);
                }
                catch (Exception e)
                {
                    // An exception from one item is logged and reported, and the loop continues
                    // with the next item instead of ending the thread.
                    MakeLog.consoleLog(e.ToString());
                    App.CallSentryMessageSend(this, e.ToString());
                }

            }
        }

        /// <summary>
        /// Strips the same sequences as StartPrintParse and passes the result straight to
        /// ServerAPIHandler.GetReceiptDetail, with no sleep and no local patterns.
        /// </summary>
        public void TestByte(string receivedData)
        {

            receivedData = Regex.Replace(receivedData, @"\u001ba", "");
            receivedData = Regex.Replace(receivedData, @"\u001b!", "");
            receivedData = Regex.Replace(receivedData, @"\u001b@", "");
            receivedData = Regex.Replace(receivedData, @"\u001b=", "");
            receivedData = Regex.Replace(receivedData, @"\u0010", "");
            receivedData = Regex.Replace(receivedData, @"\u001dV\u0001", "");
            receivedData = Regex.Replace(receivedData, @"\0", "");
            receivedData = Regex.Replace(receivedData, @"\u001dVB", "");
            receivedData = Regex.Replace(receivedData, @"\u001dV", "");
            receivedData = Regex.Replace(receivedData, @"\u001bi", "");
            receivedData = Regex.Replace(receivedData, @"\u0018", "");

            ServerAPIHandler.GetReceiptDetail(receivedData);
        }

        public void StartPrintParse(string receivedData)
        {
            // Every item waits 200 ms on the single worker, which also delays each item queued
            // behind it.
            Thread.Sleep(200);
            string withoutHex = receivedData;
            withoutHex = Regex.Replace(withoutHex, @"\u001ba", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001b!", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001b@", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001b=", "");
            withoutHex = Regex.Replace(withoutHex, @"\u0010", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001dV\u0001", "");
            withoutHex = Regex.Replace(withoutHex, @"\0", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001dVB", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001dV", "");
            withoutHex = Regex.Replace(withoutHex, @"\u001bi", "");
            withoutHex = Regex.Replace(withoutHex, @"\u0018", "");

            Console.WriteLine(withoutHex);
            bool isChange = false;
            // With no patterns, isChange stays false and the text goes to GetReceiptDetail at the
            // end.
            if (PosMain.Instance().ParsePatterns != null)
            {
                foreach (ParsePattern parsePattern in PosMain.Instance().ParsePatterns)
                {
                    try
                    {
                        string pattern = parsePattern.Patternstring;
                        // Singleline lets the dot cross line breaks, so one pattern can span the
                        // whole receipt. Count in the next check computes all matches, so a
                        // 3-second timeout is thrown there, before isChange is set, and is caught
                        // below for this pattern only.
                        MatchCollection matches = Regex.Matches(withoutHex, pattern, RegexOptions.Singleline, TimeSpan.FromMilliseconds(3000));
                        // These values are reset for each pattern. Within one pattern they carry
                        // across matches and are overwritten only by a non-empty group, so the
                        // last non-empty value wins.
                        string address = "";
                        string contact = "";
                        string deliveryFee = "";
                        string total = "";
                        string request = "";
                        string firstName = "";
                        string receiptType = "";          // 영수증종류
                        string orderStatus = "";          // 주문상태
                        string orderTime = "";
                        string ordernumber = "";          // 주문번호
                        string deliverynumber = "";       // 배달번호
                        string landAddress = "";          // 지번주소
                        string roadAddress = "";          // 도로명주소
                        // id stays 1 unless address, contact or deliveryFee is missing.
                        int id = 1;
                        if (matches != null && matches.Count > 0)
                        {
                            isChange = true;
                            foreach (Match match in matches)
                            {
                                // When a match's whole text, with spaces removed, equals one of
                                // the three names in the switch, it sets orderStatus; other
                                // matches leave orderStatus unchanged.
                                var key = match.Value.Replace(" ", "");
                                switch (key)
                                {
                                    case "요기요":
                                        orderStatus = "요기요";
                                        break;
                                    case "배달의민족":
                                        orderStatus = "배달의민족";
                                        break;
                                    case "쿠팡이츠":
                                        orderStatus = "쿠팡이츠";
                                        break;
                                }

                                if (!string.IsNullOrEmpty(match.Groups["roadAddress"].Value))
                                {
                                    roadAddress = match.Groups["roadAddress"].Value.Trim();
                                    // Only the text before the first CRLF is kept. sep cannot be 0
                                    // here, because Trim has removed any leading line break.
                                    int sep = roadAddress.IndexOf("\r\n");
                                    if (sep > 0)
                                    {
                                        roadAddress = roadAddress.Substring(0, sep);
                                    }
                                }
                                if (!string.IsNullOrEmpty(match.Groups["landAddress"].Value))
                                {
                                    landAddress = match.Groups["landAddress"].Value.Trim();
                                    int sep = landAddress.IndexOf("\r\n");
                                    if (sep > 0)
                                    {
                                        landAddress = landAddress.Substring(0, sep);
                                    }
                                }
                                if (!string.IsNullOrEmpty(match.Groups["contact"].Value))
                                {
                                    contact = match.Groups["contact"].Value.Trim();
                                }
                                if (!string.IsNullOrEmpty(match.Groups["deliveryFee"].Value))
                                {
                                    deliveryFee = match.Groups["deliveryFee"].Value.Trim();
                                }
                                if (!string.IsNullOrEmpty(match.Groups["total"].Value))
                                {
                                    total = match.Groups["total"].Value.Trim();
                                }
                                if (!string.IsNullOrEmpty(match.Groups["request"].Value))
                                {
                                    // Dashes are removed, so "--no onions--" becomes "no onions".
                                    request = match.Groups["request"].Value.Trim().Replace("-", "");
                                }
                                if (!string.IsNullOrEmpty(match.Groups["ordernumber"].Value))
                                {
                                    // A second order number pushes the earlier one into
                                    // deliverynumber: matches giving A1 and then B2 leave
                                    // ordernumber B2 and deliverynumber A1.
                                    if (!string.IsNullOrEmpty(ordernumber))
                                    {
                                        deliverynumber = ordernumber;
                                    }
                                    ordernumber = match.Groups["ordernumber"].Value.Trim();
                                }
                                // localIdx counts the accepted address captures within this match
                                // only.
                                int localIdx = 0;
                                
                                foreach (Capture addCapture in match.Groups["address"].Captures)
                                {
                                    // Blank or dash-only captures are skipped. Each accepted
                                    // capture replaces address, so the last accepted one wins.
                                    if ( !string.IsNullOrEmpty(addCapture.Value.Trim()) &&
                                        !string.IsNullOrEmpty(addCapture.Value.Trim().Replace("-", "")) )
                                    {
                                        // For the first case of the switch, the loop stops at the
                                        // second accepted capture, which keeps the first one.
                                        if (orderStatus.Equals("요기요") && localIdx == 1 )
                                        {
                                            break;
                                        }
                                        address = addCapture.Value.Trim().Replace("\n", "");
                                        localIdx++;
                                    }
                                }
                                // When no capture was accepted, roadAddress is used, then
                                // landAddress. address carries over between matches, so a value
                                // from an earlier match also counts.
                                address = address != "" ? address : (roadAddress != "" ? roadAddress : (landAddress != "" ? landAddress : ""));
                                // An address made only of dashes and spaces is cleared.
                                if ( address.Replace("-", "").Trim().Length <= 0 )
                                {
                                    address = "";
                                }
                                int tag = 0;
                                int orderCount = 0;
                                // The menuname, menuquantity and menuprice captures are read at
                                // the same index as each menu capture. If any of them has fewer
                                // captures, the indexer throws, the timeout catch below does not
                                // handle it, and the exception reaches ProcessQueue.
                                foreach (object menuCapture in match.Groups["menu"].Captures)
                                {
                                    string menuname = match.Groups["menuname"].Captures[tag].Value.Trim();
                                    string menuquantity = match.Groups["menuquantity"].Captures[tag].Value;
                                    string menuprice = match.Groups["menuprice"].Captures[tag].Value;
                                    Console.WriteLine($"- 이름: {menuname}, 수량: {menuquantity}, 가격: {menuprice}");
                                    // firstName is set while the running quantity total is still
                                    // 0.
                                    if (orderCount == 0)
                                    {
                                        firstName = menuname;
                                    }
                                    orderCount += CommonUtil.ChangeEmptytoZero(menuquantity);
                                    tag++;
                                }
                                // Quantities 2 and 1 give orderCount 3, so firstName becomes the
                                // first name followed by "외 2건". orderCount restarts at 0 for each
                                // match.
                                if (orderCount > 1)
                                {
                                    firstName = $"{firstName} 외 {orderCount - 1}건";
                                }
                                if (!string.IsNullOrEmpty(match.Groups["ordertime"].Value))
                                {
                                    orderTime = match.Groups["ordertime"].Value.Trim();
                                    DateTime parsedDate;

                                    // The current culture is tried first, then the fixed ko-KR
                                    // formats, where tt and ddd accept the Korean AM/PM and
                                    // weekday forms. If both fail, the trimmed raw text is kept.
                                    if (DateTime.TryParse(orderTime, out parsedDate))
                                    {
                                        orderTime = parsedDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        Console.WriteLine(orderTime);
                                    }
                                    else
                                    {
                                        string[] formatStrings = { "yyyy년 MM월 dd일 (ddd) tt h:mm", "yyyy년 MM월 dd일 (ddd) tt hh:mm", "yyyy.MM.dd HH:mm", "yyyy-MM-dd HH:mm:ss" };
                                        CultureInfo provider = new CultureInfo("ko-KR");

                                        DateTime parsedDateKon;
                                        if (DateTime.TryParseExact(orderTime, formatStrings, provider, DateTimeStyles.None, out parsedDateKon))
                                        {
                                            orderTime = parsedDateKon.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                    }
                                }
                            }
                            // If any of the three fields is missing, id becomes 0, except for the
                            // third case of the switch, which keeps id 1 and uses orderStatus as
                            // receiptType.
                            if ( address == "" || contact == "" || deliveryFee == "" )
                            {
                                if (orderStatus.Equals("쿠팡이츠"))
                                {
                                    id = 1;
                                    receiptType = orderStatus;
                                }
                                else
                                {
                                    id = 0;
                                }
                            }
                            // A second order number also sets receiptType to orderStatus, which is
                            // empty if no match equalled a switch case.
                            if ( deliverynumber != "" )
                            {
                                receiptType = orderStatus;
                            }
                            // Without an order time, no order is stored. The break leaves the
                            // pattern loop, so later patterns are skipped and the text goes to
                            // GetReceiptDetail.
                            if ( string.IsNullOrEmpty(orderTime) )
                            {
                                isChange = false;
                                break;
                            }
                            // A duplicate of orderTime and ordernumber is not inserted, but
                            // isChange is already true, so it does not fall back to
                            // GetReceiptDetail either.
                            if( App.OrderPage.IsDuplicatedExternOrder( orderTime, ordernumber ) == false )
                            {
                                App.OrderPage.InsertExternOrderData(id, orderTime, contact, address, request, total, firstName, deliveryFee, ordernumber, deliverynumber, receiptType);
                                isChange = true;
                            }

                            // Only the first pattern with matches is used.
                            break;
                        }
                    }
                    catch (RegexMatchTimeoutException)
                    {
                        // A timeout skips only this pattern; the loop moves on to the next one.
                        Console.WriteLine("Regex 매칭 시간이 초과되었습니다.");
                    }
                }

            }
            // Reached when no pattern matched, none are configured, every pattern timed out, or
            // the order time was empty.
            if (isChange == false)
            {
                ServerAPIHandler.GetReceiptDetail(withoutHex);
            }
        }

        /// <summary>
        /// Builds an external order from a ReceiptDetail instead of from regex matches, and returns
        /// at once when orderTime is null or empty.
        /// </summary>
        public void ParseCheck( ReceiptDetail receiptDetail )
        {
            if (string.IsNullOrEmpty(receiptDetail.orderTime))
            {
                return ;
            }
            string address = string.Empty;
            // roadAddress is preferred, then landAddress.
            address = (receiptDetail.roadAddress != "") ? receiptDetail.roadAddress : (receiptDetail.landAddress != "" ? receiptDetail.landAddress : "");

            int orderCount = 0;
            string firstName = string.Empty;
            string orderTime = string.Empty;
            int id = 0;
            // id is 1 only when both contact and address are present. Unlike StartPrintParse,
            // deliveryFee is not checked.
            if (!string.IsNullOrEmpty(receiptDetail.contact) && !string.IsNullOrEmpty(address))
            {
                id = 1;
            }
            if (!string.IsNullOrEmpty(receiptDetail.orderTime))
            {
                orderTime = receiptDetail.orderTime;
                DateTime parsedDate;

                // Normalizes the time in the same two steps as StartPrintParse: current culture
                // first, then the ko-KR formats, otherwise the raw text.
                if (DateTime.TryParse(receiptDetail.orderTime, out parsedDate))
                {
                    orderTime = parsedDate.ToString("yyyy-MM-dd HH:mm:ss");
                    Console.WriteLine(orderTime);
                }
                else
                {
                    string[] formatStrings = { "yyyy년 MM월 dd일 (ddd) tt h:mm", "yyyy년 MM월 dd일 (ddd) tt hh:mm", "yyyy.MM.dd HH:mm", "yyyy-MM-dd HH:mm:ss" };
                    CultureInfo provider = new CultureInfo("ko-KR");

                    DateTime parsedDateKon;
                    if (DateTime.TryParseExact(orderTime, formatStrings, provider, DateTimeStyles.None, out parsedDateKon))
                    {
                        orderTime = parsedDateKon.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
            }

            if (receiptDetail.receiptMenus != null)
            {
                foreach (ReceiptMenu receiptMenu in receiptDetail.receiptMenus)
                {
                    string menuname = receiptMenu.menuname;
                    string menuquantity = receiptMenu.menuquantity;
                    string menuprice = receiptMenu.menuprice;
                    Console.WriteLine($"- 이름: {menuname}, 수량: {menuquantity}, 가격: {menuprice}");
                    // firstName is set while the running total is 0, and no count suffix is
                    // appended here.
                    if (orderCount == 0)
                    {
                        firstName = menuname;
                    }
                    orderCount += CommonUtil.ChangeEmptytoZero(menuquantity);
                }
            }

            // The order is inserted unless orderTime and ordernumber match an existing order.
            // receiptType is always passed as empty.
            if (App.OrderPage.IsDuplicatedExternOrder(orderTime, receiptDetail.ordernumber) == false)
            {
                App.OrderPage.InsertExternOrderData(id, orderTime, receiptDetail.contact, address, receiptDetail.request, receiptDetail.total, firstName, receiptDetail.deliveryFee, receiptDetail.ordernumber, receiptDetail.deliverynumber, "");
            }
        }

    }
}
