/*
 * Builds receipts, kitchen order sheets, rider sheets, card slips and closing-sales reports as
 * printer command bytes, and sends them to serial printers or to the cash drawer port. Callers
 * load the shared order context with SettingPrintData. A Call… method then picks printers from
 * PosMain's printer list by their flags, a Make… method fills a PrintCommand from the context, and
 * Serial_Write sends the bytes in slices with timed flushes. The order-sheet, end, reprint and
 * single-receipt Call… methods finish with ClearPrintData. When a port cannot be opened, the job
 * goes into a retry dictionary that a one-second timer drains, and after eight retries an external
 * handle tool is run against the port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using Veldevel.Database;
using EVTELIN.Common;
using EVTELIN.Common.Printing;
using EVTELIN.Common.Utility;
using EVTELIN.Dto;
using EVTELIN.Items;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using System.Windows;
using Veldevel.Globalization;
using static EVTELIN.Common.Printing.StringHandler;
using Veldevel.Views.Item.SalesConditions.DesignModel;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
using System.ComponentModel;

namespace Veldevel.Common
{
    /// <summary>
    /// Holds one print context at a time in its public properties. Instances are not tied to a
    /// printer, so one handler prints the same context to several printers in turn.
    /// </summary>
    public class ReceiptPrintHandler
    {
        public bool isNeedCashDrawerOpen { get; set; }
        /// <summary>
        /// Shared print context read by the Make… builders and set together by SettingPrintData.
        /// The builders check tableInfo, OrderMenu and order in different orders of precedence, so
        /// which of them are set decides what each sheet shows.
        /// </summary>
        public Order order { get; set; }
        public List<OrderPayment> OrderPaymentitems { get; set; }
        public List<OrderPrintRow> OrderPrintRowitems { get; set; }
        public TableInfo tableInfo { get; set; }
        public MenuOrder OrderMenu { get; set; }

        /// <summary>
        /// Bytes written since the last flush. Every Serial_Write and CashDrawerSerialWrite running
        /// on this instance shares it, including background retries, and each flush resets it to 0.
        /// </summary>
        protected int BytesWrittenSinceLastFlush { get; set; } = 0;
        /// <summary>
        /// Its signature matches ElapsedEventHandler, so one delegate can be called directly after
        /// a large write and can also be hooked to the flush timer.
        /// </summary>
        protected delegate void Flush(Object sender, ElapsedEventArgs e);
        /// <summary>
        /// Guards TimerStart so that timer_Elapsed is attached only once while the retry timer
        /// runs. timer_Elapsed clears it when the queue empties.
        /// </summary>
        public bool istimerstart { get; set; } = false;
        /// <summary>
        /// Pending retry jobs, each mapped to how many retries have run for it. PrintJob has no
        /// equality of its own, so keys compare by reference; DoPrintJob and RemovePrintJob find
        /// jobs by matching the same byte array and PrinterItem instances.
        /// </summary>
        private readonly Dictionary<PrintJob, int> PrintJobs = new Dictionary<PrintJob, int>();
        /// <summary>
        /// Retry timer. TimerStart sets its interval to 1000 ms each time it starts it.
        /// </summary>
        private readonly Timer timer = new Timer();

        /// <summary>
        /// Pause in milliseconds after the handle tool runs, before the last retry write for a job.
        /// </summary>
        private readonly int _interval = 100;
        /// <summary>
        /// Largest slice passed to one BinaryWriter.Write call. A 32000-byte job goes out as 15000,
        /// 15000 and 2000 bytes.
        /// </summary>
        protected readonly int _maxBytesPerWrite = 15000;

        public ReceiptPrintHandler() { 
        }

        /// <summary>
        /// Stores the context that the Make… builders read. The lists are kept by reference, so
        /// anything the caller changes in them before printing shows on paper. menuOrder defaults
        /// to null, and with it the delivery, notification-number and request sections are left
        /// out.
        /// </summary>
        public void SettingPrintData(Order ordervalue, TableInfo table, List<OrderPayment> orderpaymentitems, List<OrderPrintRow> orderprintrowitems, MenuOrder menuOrder = null) {
            this.order = ordervalue;
            this.tableInfo = table;
            this.OrderPaymentitems = orderpaymentitems;
            this.OrderPrintRowitems = orderprintrowitems;
            this.OrderMenu = menuOrder;
        }

        /// <summary>
        /// Resets the context after a print run so the next job cannot pick up the previous order.
        /// With everything null, the header and bodies print only their fixed lines and zero
        /// totals.
        /// </summary>
        public void ClearPrintData()
        {
            this.order = null;
            this.tableInfo = null;
            this.OrderPaymentitems = null;
            this.OrderPrintRowitems = null;
            this.OrderMenu = null;
        }

        /// <summary>
        /// Opens the cash drawer. With isSerial, one kick goes to the drawer's own port from system
        /// settings, however many printers exist. Otherwise every printer with UseFlag gets a kick;
        /// when needdrawerflag is true the kick also needs system.Cashdrawerflag == 1, and when it
        /// is false the kick is sent without that check.
        /// </summary>
        public void CallCashDrawerKick(bool needdrawerflag, bool isSerial = false)
        {
            if (isSerial)
            {
                // 돈통 포트로 한 번만 연다 (등록된 프린터 수와 무관)
                byte[] bytes = CashDrawerKick();
                CashDrawerSerialWrite(bytes);
                return;
            }
            foreach (PrinterItem item in PosMain.Instance().PrinterList)
            {
                if (item.UseFlag)
                {
                    if (needdrawerflag)
                    {
                        // A null system skips the kick instead of throwing.
                        if (PosMain.Instance().system != null && PosMain.Instance().system.Cashdrawerflag == 1)
                        {
                            Prints prints = TestDrawerKick(item);
                            // A busy printer port here falls into Serial_Write's retry queue, so
                            // the timer may send the kick later.
                            Serial_Write(prints.data, item);
                        }
                    }
                    else
                    {
                        Prints prints = TestDrawerKick(item);
                        Serial_Write(prints.data, item);
                    }
                }
            }
        }

        // Cash Drawer open
        public static byte[] CashDrawerKick()
        {
            // Raw bytes sent straight to the drawer port. They do not depend on any printer's
            // command set, unlike TestDrawerKick.
            var builder = new ByteArrayBuilder();
            builder.Append(new byte[] { 0x1B, 0x40 });              // printer initialization
            builder.Append(new byte[] { 0x1B, 0x3d, 0x01 });
            builder.Append(new byte[] { 0x1b, 0x70, 0x00, 0x19, 0xfa });  // cash drawer open command

            return builder.ToArray();
        }

        /// <summary>
        /// Writes bytes to the drawer port named in system settings, with the same slice-and-flush
        /// scheme as Serial_Write but without the retry queue: a failed open is only logged.
        /// Cashdrawerbaudrate must parse as an int; otherwise int.Parse throws and the outer catch
        /// logs the error.
        /// </summary>
        public void CashDrawerSerialWrite(byte[] bytes)
        {
            try
            {
                // Try cash drawer open by serialport
                using (var port = new SerialPort())
                {
                    // A null system throws NullReferenceException here, and the outer catch logs
                    // it.
                    port.PortName = PosMain.Instance().system.Cashdrawerport;
                    port.BaudRate = int.Parse(PosMain.Instance().system.Cashdrawerbaudrate);
                    port.Parity = Parity.None;
                    port.StopBits = StopBits.One;
                    port.DataBits = 8;
                    port.Handshake = Handshake.None;
                    port.RtsEnable = true;
                    port.DtrEnable = true;

                    // Only UnauthorizedAccessException is caught here, and execution continues.
                    // With the port still closed, reading BaseStream below throws, and the inner
                    // catch logs that and closes the port. Any other open failure goes to the
                    // outer catch.
                    try
                    {
                        MakeLog.consoleLog("@@@ Try open serialport : " + port.PortName);
                        port.Open();
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MakeLog.consoleLog("@@@ Serialport open failed : " + ex.Message);
                    }

                    // Write Operation
                    try
                    {
                        // Writer wraps the port's stream; disposing it at the end of this block
                        // also disposes that stream.
                        using (var Writer = new BinaryWriter(port.BaseStream))
                        {
                            //start a flush timer if we need to(sending less than 200 bytes)
                            using (Timer FlushTimer = new Timer(50))
                            {
                                // Resets the byte counter, stops any pending timed flush and
                                // flushes the writer. It runs either inline, once 200 bytes have
                                // built up, or from FlushTimer 50 ms after the last write.
                                Flush FlushMe = delegate (Object s, ElapsedEventArgs e)
                                {
                                    this.BytesWrittenSinceLastFlush = 0;
                                    FlushTimer.Stop();
                                    Writer.Flush();
                                };
                                FlushTimer.Elapsed += new ElapsedEventHandler(FlushMe);
                                // One-shot: the timer fires at most once per Start.
                                FlushTimer.AutoReset = false;

                                int i = 0, remaining = bytes.Length, writeSize;
                                bool alreadyFlushed = false;
                                while (remaining > 0)
                                {
                                    writeSize = Math.Min(this._maxBytesPerWrite, remaining);
                                    Writer.Write(bytes, i, writeSize);
                                    // Example: a 150-byte job makes one write, the counter reaches
                                    // 150 and there is no inline flush, so FlushTimer flushes 50
                                    // ms later. A 1000-byte job passes 200 on its only write and
                                    // is flushed at once.
                                    this.BytesWrittenSinceLastFlush += writeSize;

                                    //flush!!! this takes care of our buffer overflow issue
                                    if (this.BytesWrittenSinceLastFlush >= 200)
                                    {
                                        alreadyFlushed = true;
                                        if (FlushMe != null)
                                        {
                                            FlushMe(null, null);
                                        }
                                    }

                                    i += writeSize;
                                    remaining -= writeSize;
                                }

                                //start a timer to flush the last out if we arent already flushing
                                if (!alreadyFlushed)
                                {
                                    // Only jobs that never reached 200 bytes get here. The 500 ms
                                    // wait below keeps the writer and the timer alive long enough
                                    // for that 50 ms flush.
                                    FlushTimer?.Start();
                                }

                                // 일정 시간이 지나면 serialport 리소스 해제
                                TaskUtil.Delay(500).Wait();
                            }

                            if (port != null)
                            {
                                port.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (port != null)
                        {
                            port.Close();
                        }
                        MakeLog.consoleLog(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a drawer kick in the printer's own command set. It converts with ToArraNotFeedCut
        /// rather than the ToArray used by the sheet builders.
        /// </summary>
        public static Prints TestDrawerKick(PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);
            builder.DrawerKick();
            var prints = new Prints { format = PrintFormat.TEST, data = builder.ToArraNotFeedCut() };
            return prints;
        }

        /// <summary>
        /// Prints the rider confirmation sheet on every printer that has both PrintReceipt and
        /// UseFlag set; a null order does nothing. An exception thrown inside the loop ends it and
        /// is logged, so printers after that one get nothing. The shared context is not read or
        /// cleared.
        /// </summary>
        public void CallMakeRiderSheetPrint(MenuOrder menuOrder)
        {
            if (menuOrder == null)
            {
                return;
            }

            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintReceipt && item.UseFlag )
                    {
                        CallMakeRiderSheetPrintEach(menuOrder, item);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        public void CallMakeRiderSheetPrintEach(MenuOrder menuOrder, PrinterItem printerItem)
        {
            Prints prints = MakeRiderSheetPrint(menuOrder, printerItem);
            Serial_Write(prints.data, printerItem);
        }

        /// <summary>
        /// Wraps the sheet bytes in a Prints tagged RIDERSHEET. Serial_Write receives only the
        /// data, so the tag does not affect sending.
        /// </summary>
        public Prints MakeRiderSheetPrint(MenuOrder menuOrder, PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            MakeRiderSheet(menuOrder, builder);
            var prints = new Prints { format = PrintFormat.RIDERSHEET, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Lays out the rider sheet: title, order number in double size, total price, then the
        /// requests. The owner request block prints only when ToOwner is non-empty. The spoon line
        /// always prints and shows the first answer only when Rider is set and SpoonFlag is 1. The
        /// rider request block needs a non-empty Rider.ToRider.
        /// </summary>
        public static PrintCommand MakeRiderSheet(MenuOrder menuOrder, PrintCommand builder)
        {
            // It reads only menuOrder and never the shared context, which lets it work as a static
            // method.
            builder.PrintLine("");
            builder.AlignCenter();
            builder.FontHigh();
            builder.PrintLine("라이더 확인용");
            builder.AlignLeft();
            builder.FontNormal();
            builder.PrintLine("==========================================");
            builder.PrintLine("주문번호");
            builder.FontDouble();
            builder.PrintLine(menuOrder.OrderSeq);
            builder.FontNormal();
            builder.PrintLine("==========================================");
            builder.PrintLine("");
            builder.PrintLine("결제금액 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(menuOrder.ToTalPrice), 33));
            builder.PrintLine("");
            builder.PrintLine("==========================================");
            builder.AlignCenter();
            builder.PrintLine("<<요청사항 정보>>");
            builder.AlignLeft();
            builder.PrintLine("------------------------------------------");
            builder.AlignLeft();
            if (menuOrder.ToOwner != null && menuOrder.ToOwner != "")
            {
                builder.PrintLine(StringHandler.CenterPadPrintString("사장님 요청사항", menuOrder.ToOwner));
                builder.PrintLine("------------------------------------------");
            }
            builder.PrintLine(StringHandler.CenterPadPrintString("일회용 수저, 포크",menuOrder.Rider != null && menuOrder.Rider.SpoonFlag == 1 ? "필요해요" : "괜찮아요"));
            builder.PrintLine("------------------------------------------");
            if (menuOrder.Rider != null && menuOrder.Rider.ToRider != null && menuOrder.Rider.ToRider != "")
            {
                builder.PrintLine("");
                builder.AlignCenter();
                builder.PrintLine("<<라이더 요청사항>>");
                builder.AlignLeft();
                builder.PrintLine("==========================================");
                builder.PrintLine(StringHandler.CenterPadPrintString("배달원 요청사항", menuOrder.Rider.ToRider));
                builder.PrintLine("------------------------------------------");
            }
            return builder;
        }

        /// <summary>
        /// Prints the order-customer sheet on each receipt printer. type picks the header label in
        /// MakeReceiptHeader: 0, 1 or 2, with no label for any other value. The context is left in
        /// place; CallMakeEvdanorOrderPrintReceiptWithDataSave clears it afterwards.
        /// </summary>
        public void CallMakeOrderCustomerPrint(int type)
        {
            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintReceipt && item.UseFlag)
                    {
                        CallMakeOrderCustomerPrintEach(item, type);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        public void CallMakeOrderCustomerPrintEach(PrinterItem printerItem, int type)
        {
            Prints prints = MakeOrderCustomerPrint(printerItem, type);
            Serial_Write(prints.data, printerItem);
        }

        public Prints MakeOrderCustomerPrint(PrinterItem printerItem, int type)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            MakeOrderCustomerSheet(builder, type);
            var prints = new Prints { format = PrintFormat.ORDERCUSTOMER, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Assembles the header, the product list, the payments, the delivery address and the
        /// footer, in that order. Products come from OrderPrintRowitems only, unlike
        /// MakeReceiptProductBody, which can also list tableInfo rows.
        /// </summary>
        public PrintCommand MakeOrderCustomerSheet(PrintCommand builder, int type)
        {
            MakeReceiptHeader(builder, type);
            MakeOrderCustomerProductBody(builder);
            MakeReceiptPaymentBody(builder);
            MakeAddressBody(builder);
            MakeReceiptFooter(builder);
            return builder;
        }

        /// <summary>
        /// Prints the closing report on the first printer with UseFlag set and then returns, so
        /// only one copy is made even with several printers. PrintReceipt is not checked. A null or
        /// empty printer list shows MESSAGE_PRINTERNOTEXIST, and a list with no usable printer
        /// shows MESSAGE_PRINTERNOUSE.
        /// </summary>
        public void CallMakeCloseSheetPrint(CloseSaleViewModel closeSaleViewModel)
        {
            try
            {
                var printerlists = PosMain.Instance().PrinterList;
                if (printerlists == null || printerlists.Count == 0)
                {
                    (Application.Current.MainWindow as PosMain).showErrorPopup(Message.MESSAGE_PRINTERNOTEXIST,"");
                }
                else
                {
                    foreach (PrinterItem item in PosMain.Instance().PrinterList)
                    {
                        if (item.UseFlag)
                        {
                            CallMakeCloseSheetPrintEach(closeSaleViewModel, item);
                            return;
                        }
                    }

                    (Application.Current.MainWindow as PosMain).showErrorPopup(Message.MESSAGE_PRINTERNOUSE, "");
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        public void CallMakeCloseSheetPrintEach(CloseSaleViewModel closeSaleViewModel, PrinterItem printerItem)
        {
            Prints prints = MakeCloseSheetPrint(closeSaleViewModel, printerItem);
            Serial_Write(prints.data, printerItem);
        }

        public Prints MakeCloseSheetPrint(CloseSaleViewModel closeSaleViewModel, PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);
            MakeCloseSheet(closeSaleViewModel, builder);
            var prints = new Prints { format = PrintFormat.CLOSESHEET, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Prints the kitchen order sheet on every printer with PrintOrderSheet and UseFlag set.
        /// rePrint swaps in the reprint title. The context is cleared even when printing failed,
        /// because ClearPrintData comes after the try block.
        /// </summary>
        public void CallMakeOrderSheetPrint(bool rePrint)
        {
            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintOrderSheet && item.UseFlag)
                    {
                        CallMakeOrderSheetPrintEach(rePrint, item);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

            this.ClearPrintData();
        }
        
        /// <summary>
        /// Renders the closing report from three lists of CloseItemModel, each row printed as a
        /// 22-column name and a 20-column amount, 42 in all. Sale date and start time come from
        /// PosMain's current sale, so that must be set. Entries with a null or empty name are
        /// skipped.
        /// </summary>
        public static PrintCommand MakeCloseSheet(CloseSaleViewModel closeSaleViewModel, PrintCommand builder)
        {
            builder.PrintLine("==========================================");
            builder.AlignCenter();
            builder.PrintLine("마감 정산내역");
            builder.PrintLine("영업일 : " + PosMain.Instance()._currentPosSale.SaleDate);
            builder.PrintLine("영업시작 시간 : " + PosMain.Instance()._currentPosSale.StartDate);
            builder.AlignLeft();
            builder.PrintLine("==========================================");

            // 1-1. 매출 요약 data
            foreach (CloseItemModel item in closeSaleViewModel.CloseSaleSummaryList)
            {
                // The rule comes before the row named 순 매출액, so that row and the rows after it sit
                // below a line.
                if (item.ItemName == "순 매출액")
                {
                    builder.PrintLine("------------------------------------------");
                }

                if (item.ItemName != null && item.ItemName != "")
                {
                    builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 22) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.ItemPrice), 20));
                }
            }
            builder.PrintLine("==========================================");
            builder.PrintLine(" ");

            builder.AlignCenter();
            builder.PrintLine("결제수단별 매출내역");
            builder.AlignLeft();
            builder.PrintLine("==========================================");
            //       1-2. 결제수단별 매출 data
            foreach (CloseItemModel item in closeSaleViewModel.ClosePaymentSaleList)
            {
                if (item.ItemName != null && item.ItemName != "")
                {
                    builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 22) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.ItemPrice), 20));
                }
            }
            builder.PrintLine("------------------------------------------");
            foreach (CloseItemModel item in closeSaleViewModel.ClosePaymentSaleTotalList)
            {
                if (item.ItemName != null && item.ItemName != "")
                {
                    builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 22) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.ItemPrice), 20));
                }
            }
            builder.PrintLine("==========================================");
            builder.PrintLine(" ");

            builder.AlignCenter();
            builder.PrintLine("할인 매출내역");
            builder.AlignLeft();
            builder.PrintLine("==========================================");

            //       1-3. 할인 매출 data
            if (closeSaleViewModel.CloseDiscountSummaryList.Count > 0)
            {
                // Runs only when there is at least one discount entry. With none, the heading and
                // its rule are followed by a blank line and no closing rule. A rule goes before
                // the row named 총 할인액.
                foreach (CloseItemModel item in closeSaleViewModel.CloseDiscountSummaryList)
                {
                    if (item.ItemName == "총 할인액")
                    {
                        builder.PrintLine("------------------------------------------");
                    }

                    if (item.ItemName != null && item.ItemName != "")
                    {
                        builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 22) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.ItemPrice), 20));
                    }
                }
                builder.PrintLine("==========================================");
            }
            builder.PrintLine(" ");
            return builder;
        }

        public void CallMakeOrderSheetPrintEach(bool reprintflag, PrinterItem printerItem)
        {
            Prints prints = MakeOrderSheetPrint(reprintflag, printerItem);
            Serial_Write(prints.data, printerItem);
        }

        /// <summary>
        /// Header first, then body, both read from the shared context. The caller clears that
        /// context only after every printer has been served.
        /// </summary>
        public Prints MakeOrderSheetPrint(bool reprintflag, PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);
            MakeOrderSheetHeader(builder, reprintflag);
            MakeOrderSheetBody(builder);

            var prints = new Prints { format = PrintFormat.ORDERSHEET, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Writes the kitchen sheet title, then a location and time block. The reprint title takes
        /// priority, then the delivery title when OrderMenu says so, then the plain title. The
        /// block comes from the first of OrderMenu, tableInfo or order that is set; with none set,
        /// only the title prints. PrintformList entries 3 and 2 set the fonts of the location lines
        /// and the time lines.
        /// </summary>
        public PrintCommand MakeOrderSheetHeader(PrintCommand builder,bool reprintflag)
        {
            builder.FontNormal();
            builder.AlignCenter();

            if (reprintflag)
            {
                builder.PrintLine("주방 주문서(재출력)");
            }
            else
            {
                if (OrderMenu != null && OrderMenu.IsDelivery)
                {
                    builder.PrintLine("주방 주문서(배달)");
                }
                else
                {
                    builder.PrintLine("주방 주문서");
                }
            }

            builder.PrintLine(null);
            builder.AlignLeft();
            if (OrderMenu != null)
            {
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[3].Boldflag, PosMain.Instance().PrintformList[3].Fontsize);
                builder.PrintLine("==========================================");
                builder.PrintLine("알림번호 : " + OrderMenu.PickupNumber);
                builder.AlignCenter();
                if (OrderMenu.IsDelivery)
                {
                    builder.PrintLine("배달");
                }
                // For a non-delivery menu order, section and table come from order, so order must
                // be set along with OrderMenu.
                if (!OrderMenu.IsDelivery) { 
                    if (order.Sectionname != "" && order.Sectionname != null)
                    {
                        builder.PrintLine("구역 : " + order.Sectionname);
                    }
                }
                if (!OrderMenu.IsDelivery)
                {
                    if (order.Tablename != "" && order.Tablename != null)
                    {
                        builder.PrintLine("테이블 : " + order.Tablename);
                    }
                }
                builder.AlignLeft();
                builder.FontNormal();
                builder.PrintLine("==========================================");
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[2].Boldflag, PosMain.Instance().PrintformList[2].Fontsize);
                builder.PrintLine("주문일시 : " + OrderMenu.OrderTime);
                builder.PrintLine("출력일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                builder.FontNormal();
            }
            else if (tableInfo != null)
            {
                builder.PrintLine("==========================================");
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[3].Boldflag, PosMain.Instance().PrintformList[3].Fontsize);
                builder.AlignCenter();
                if (tableInfo.SectionName != "" && tableInfo.SectionName != null)
                {
                    builder.PrintLine("구역 : " + tableInfo.SectionName);
                }

                if (tableInfo.TableName != "" && tableInfo.TableName != null)
                {
                    builder.PrintLine("테이블 : " + tableInfo.TableName);
                }
                 
                builder.AlignLeft();
                builder.FontNormal();
                builder.PrintLine("==========================================");
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[2].Boldflag, PosMain.Instance().PrintformList[2].Fontsize);
                // tableInfo has no full timestamp. The line joins today's date, tableInfo.OccuTime
                // and the current clock's seconds.
                builder.PrintLine("주문일시 : " + DateTime.Now.ToString("yyyy-MM-dd") + " " + tableInfo.OccuTime + ":" + DateTime.Now.ToString("ss"));
                builder.PrintLine("출력일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                builder.FontNormal();
            }
            else if (order != null)
            {
                builder.PrintLine("==========================================");
                builder.AlignCenter();
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[3].Boldflag, PosMain.Instance().PrintformList[3].Fontsize);
                if (order.Sectionname != "" && order.Sectionname != null)
                {
                    builder.PrintLine("구역 : " + order.Sectionname);
                }

                if (order.Tablename != "" && order.Tablename != null)
                {
                    builder.PrintLine("테이블 : " + order.Tablename);
                }
                builder.AlignLeft();
                builder.FontNormal();
                builder.PrintLine("==========================================");
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[2].Boldflag, PosMain.Instance().PrintformList[2].Fontsize);
                builder.PrintLine("주문일시 : " + order.Orderdate);
                builder.PrintLine("출력일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                builder.FontNormal();
            }

            return builder;
        }

        /// <summary>
        /// Lists the kitchen items. The total count adds each tableInfo.SalesList Quantity or,
        /// without tableInfo, the Rowcount of each Typeflag 1 row. For rows main×2, option, main×1
        /// the header reads 총 3개. PrintformList[4] sets the item font, and its size picks the
        /// layout.
        /// </summary>
        public PrintCommand MakeOrderSheetBody(PrintCommand builder)
        {
            int totalcnt = 0;
            if (tableInfo != null)
            {
                if (tableInfo.SalesList.Count > 0)
                {
                    foreach (OrderMenuModel menu in tableInfo.SalesList)
                    {
                        totalcnt += menu.Quantity;
                    }
                }
            }
            else 
            {
                if (this.OrderPrintRowitems != null)
                {
                    foreach (OrderPrintRow item in this.OrderPrintRowitems)
                    {
                        if (item.Typeflag == 1)
                        {
                            totalcnt += item.Rowcount;
                        }
                    }
                }
            }

            builder.PrintLine("==========================================");
            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[4].Boldflag, PosMain.Instance().PrintformList[4].Fontsize);
            builder.PrintLine("주문내역 : " + StringHandler.LeftPadPrintString(string.Format("총 {0}개", totalcnt), 31));
            builder.FontNormal();
            builder.PrintLine("------------------------------------------");
            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[4].Boldflag, PosMain.Instance().PrintformList[4].Fontsize);
            // Sizes 0 and 2 map to FontNormal or FontHigh (or their bold forms) in
            // SettingPrintCommandFontSize and keep the full 30+12 header. Sizes 1 and 3 map to the
            // FontWidth or FontDouble forms and get the narrower 16+6 header.
            if (PosMain.Instance().PrintformList[4].Fontsize == 0 || PosMain.Instance().PrintformList[4].Fontsize == 2)
            {
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "품명"), 30) + StringHandler.LeftPadPrintString(string.Format("{0}", "수량"), 12));
            }
            else
            {
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "품명"), 16) + StringHandler.LeftPadPrintString(string.Format("{0}", "수량"), 6));
            }
            builder.FontNormal();
            builder.PrintLine("------------------------------------------");

            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[4].Boldflag, PosMain.Instance().PrintformList[4].Fontsize);
            if (tableInfo != null)
            {
                if (tableInfo.SalesList.Count > 0)
                {
                    foreach (OrderMenuModel menu in tableInfo.SalesList)
                    {
                        if (PosMain.Instance().PrintformList[4].Fontsize == 0 || PosMain.Instance().PrintformList[4].Fontsize == 2)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(menu.ItemName, 30) + StringHandler.LeftPadPrintString(menu.Quantity.ToString(), 12));
                        }
                        else
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(menu.ItemName, 20));
                            builder.PrintLine(StringHandler.LeftPadPrintString(ToPriceString(menu.Quantity), 20));
                        }

                        // Options come from ToOrderMenuModel and print under the item as └ lines
                        // with their names only.
                        foreach (OrderMenuModel optionMenu in menu.ToOrderMenuModel())
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString("└ " + optionMenu.ItemName, 30));
                        }

                        // A per-item request switches to the PrintformList[5] font for one line,
                        // then back to the item font so the next item keeps its style.
                        if (menu.MenuRequest != null && menu.MenuRequest != "")
                        {
                            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[5].Boldflag, PosMain.Instance().PrintformList[5].Fontsize);
                            builder.PrintLine("*요청 : " + StringHandler.RightPadPrintString(menu.MenuRequest, 40));
                            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[4].Boldflag, PosMain.Instance().PrintformList[4].Fontsize);
                        }

                    }
                }
            }
            else
            {
                if (OrderPrintRowitems != null)
                {
                    // Typeflag 1 is an item row with a count, 0 an option row printed with └, and
                    // 2 a free-text line in the request font. Rows with any other flag are
                    // skipped.
                    foreach (OrderPrintRow item in OrderPrintRowitems)
                    {
                        if (item.Typeflag == 1)
                        {
                            if (PosMain.Instance().PrintformList[4].Fontsize == 0 || PosMain.Instance().PrintformList[4].Fontsize == 2)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 30) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 12));
                            }
                            else
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 20));
                                // In the narrow layouts the count goes on its own line, formatted
                                // by ToPriceString and left-padded to 20.
                                builder.PrintLine(StringHandler.LeftPadPrintString(ToPriceString(item.Rowcount), 20));
                            }
                        }
                        else if (item.Typeflag == 0)
                        {
                            if (PosMain.Instance().PrintformList[4].Fontsize == 0 || PosMain.Instance().PrintformList[4].Fontsize == 2)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 40));
                            }
                            else
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 19));
                            }
                        }
                        else if (item.Typeflag == 2)
                        {
                            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[5].Boldflag, PosMain.Instance().PrintformList[5].Fontsize);
                            builder.PrintLine(item.Rowname);
                            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[4].Boldflag, PosMain.Instance().PrintformList[4].Fontsize);
                        }
                    }
                }
            }

            return builder;
        }

        /// <summary>
        /// Sends one customer receipt for orderPayment when isprint is true. When it is false
        /// nothing is sent, but CallMakeReceiptPrintOne still clears the context.
        /// </summary>
        public void CallMakePrintOneEach(OrderPayment orderPayment, PrinterItem printerItem, bool isprint)
        {
            if (isprint) { 
                Prints prints = MakeCustomerPrint(orderPayment, printerItem);
                Serial_Write(prints.data, printerItem);
            }
        }

        /// <summary>
        /// Prints the card slip for one payment on every receipt printer. The order and payment are
        /// passed in, so the shared context is neither read nor cleared.
        /// </summary>
        public void CallMakeVANPaymentPrint(Order orderdata,OrderPayment orderPayment)
        {
            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintReceipt && item.UseFlag)
                    {
                        CallMakeVANPaymentPrintEach(orderdata, orderPayment, item);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        public void CallMakeVANPaymentPrintEach(Order orderdata, OrderPayment orderPayment, PrinterItem printerItem)
        {
            Prints prints = MakeVANPaymentPrint(orderdata, orderPayment, printerItem);
            Serial_Write(prints.data, printerItem);
        }

        public Prints MakeVANPaymentPrint(Order orderdata,OrderPayment orderPayment, PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            MakeVANPaymentBody(orderdata,orderPayment, builder);
            var prints = new Prints { format = PrintFormat.RECEIPT, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Builds a card slip from the passed order and payment alone. If their Ordercode values
        /// differ, the builder comes back unchanged and the caller sends it with no slip lines.
        /// Business details come from PosMain's system settings and print only when non-empty.
        /// </summary>
        public static PrintCommand MakeVANPaymentBody(Order orderdata, OrderPayment orderPayment, PrintCommand builder)
        {
            if (orderdata.Ordercode != orderPayment.Ordercode)
            {
                return builder;
            }
            if (PosMain.Instance().system.Businessnamestring != null && PosMain.Instance().system.Businessnamestring != "")
            {
                builder.FontBold();
                builder.AlignCenter();
                builder.FontDouble();
                builder.PrintLine(PosMain.Instance().system.Businessnamestring);
                builder.PrintLine(null);
                builder.PrintLine(null);
                builder.FontNormal();
                builder.AlignLeft();
            }

            builder.FontBold();
            builder.AlignCenter();
            builder.FontDouble();
            builder.PrintLine("(신용카드 전표)");
            builder.PrintLine(null);
            builder.PrintLine(null);
            builder.FontNormal();
            builder.AlignLeft();


            if (PosMain.Instance().system.Businessnostring != null && PosMain.Instance().system.Businessnostring != "")
            {
                builder.PrintLine("사업자번호 : " + PosMain.Instance().system.Businessnostring);
            }

            if (PosMain.Instance().system.Businessownerstring != null && PosMain.Instance().system.Businessownerstring != "")
            {
                builder.PrintLine("대표자명 : " + PosMain.Instance().system.Businessownerstring);
            }

            if (PosMain.Instance().system.Businesstelnostring != null && PosMain.Instance().system.Businesstelnostring != "")
            {
                builder.PrintLine("전화번호 : " + PosMain.Instance().system.Businesstelnostring);
            }

            if (PosMain.Instance().system.Businessaddressstring != null && PosMain.Instance().system.Businessaddressstring != "")
            {
                builder.PrintLine("주소 : " + PosMain.Instance().system.Businessaddressstring);
            }

            builder.PrintLine("영수증번호 : " + orderdata.Ordercode);
            builder.PrintLine("매출일 : " + orderdata.Orderdate);
            builder.PrintLine("==========================================");

            // Cash (type 0) prints only once Paymentconfirmdate is set, and received money and
            // change appear only for order Status 1 or 3. Change is Getprice minus Paymentprice:
            // 50000 received for 43000 prints 7000.
            if (orderPayment.Paymenttype == 0)
            {
                if (orderPayment.Paymentconfirmdate != null && orderPayment.Paymentconfirmdate != "")
                {
                    builder.PrintLine("현금매출 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                    if (orderdata.Status == 1 || orderdata.Status == 3)
                    {
                        builder.PrintLine("받은금액    " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice), 29));
                        builder.PrintLine("거스름돈    " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice - orderPayment.Paymentprice), 29));
                    }
                    builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate, 28));
                    builder.PrintLine("확인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Cardno, 28));
                    builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.Trim(), 28));
                }
            }
            else if (orderPayment.Paymenttype == 1 || orderPayment.Paymenttype == 2)
            {
                // Types 1 and 2 share the card layout. Cardname, Cardno, Paymentconfirmno and
                // Paymentconfirmdate are read through ToString, so a null in any of them throws
                // out to the Call… catch.
                builder.PrintLine("신용카드 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                // Installment 0 prints the 일시불 label. Any other count prints the number padded to
                // 24 with the 개월 suffix, so 3 appears as 3개월 at the right edge.
                if (orderPayment.Paymentinstallment == 0)
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                }
                else
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                }

                // SignData is a hex string turned into bytes two characters at a time: "1AFF"
                // gives {0x1A, 0xFF}. An odd last character is dropped by the Length / 2 count.
                // Bad hex throws FormatException, which is swallowed, so the slip keeps its
                // signature heading but has no image.
                if (orderPayment.SignData != null && !string.IsNullOrEmpty(orderPayment.SignData))
                {
                    builder.PrintLine("------------------------------------------");
                    builder.PrintLine("전자서명 : ");
                    try
                    {
                        byte[] bmpbyte = Enumerable.Range(0, orderPayment.SignData.Length / 2)
                         .Select(i => Convert.ToByte(orderPayment.SignData.Substring(i * 2, 2), 16))
                         .ToArray();

                        builder.ImageCommand(bmpbyte);
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }
            else if (orderPayment.Paymenttype == 3)
            {
                // Type 3 uses the card layout without a signature image.
                builder.PrintLine("신용카드(임의등록)" + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 23));
                builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                if (orderPayment.Paymentinstallment == 0)
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                }
                else
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                }
            }
            else if (orderPayment.Paymenttype == 6)
            {
                // Type 6 puts the approval number and installment on one line, takes the merchant
                // number from Util.PosInfo, and reformats the approval time with
                // Util.ConvertToDateString.
                builder.PrintLine("모든페이 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));

                string inst = "일시불";
                if (orderPayment.Paymentinstallment != 0)
                {
                    inst = orderPayment.Paymentinstallment.ToString() + "개월";
                }

                builder.PrintLine("승인번호   : " + orderPayment.Paymentconfirmno + " / " + inst);
                builder.PrintLine("가맹점번호 : " + Util.PosInfo.Bizno);                
                builder.PrintLine("승인일시   : " + Util.ConvertToDateString(orderPayment.Paymentconfirmdate, "yyyy-MM-dd HH:mm:ss"));
            }
            
            // The closing amount repeats this one payment's Paymentprice, not the order total.
            builder.PrintLine("==========================================");
            builder.PrintLine("판매금액 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
            builder.PrintLine("==========================================");

            return builder;
        }

        /// <summary>
        /// Customer copy for a single payment: header with type 0, product list, that payment only,
        /// then the footer. It reads the shared context, so SettingPrintData must come first, and
        /// order must be set whenever a payment is given.
        /// </summary>
        public Prints MakeCustomerPrint(OrderPayment orderPayment, PrinterItem printerItem)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);
            
            MakeReceiptHeader(builder,0);
            MakeReceiptProductBody(builder);
            MakeCustomerPaymentBody(builder, orderPayment);
            MakeReceiptFooter(builder);
            var prints = new Prints { format = PrintFormat.RECEIPT, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Runs once payment is done, and only when at least one payment has type 1 to 4. Each
        /// receipt printer then gets a type 2 receipt when PrintformList[8] is enabled. When
        /// PrintformList[7] is enabled, it also gets one slip per type 1–4 payment whose confirm
        /// date and number are not empty strings. Cash-only orders print nothing here. The context
        /// is cleared afterwards, also after an exception.
        /// </summary>
        public void CallEndPrint()
        {
            try
            {
                if (OrderPaymentitems != null)
                {
                    if (OrderPaymentitems.Any(item => item.Paymenttype == 1 || item.Paymenttype == 2 || item.Paymenttype == 3 || item.Paymenttype == 4))
                    {
                        foreach (PrinterItem item in PosMain.Instance().PrinterList)
                        {
                            if (item.PrintReceipt && item.UseFlag)
                            {
                                if (PosMain.Instance().PrintformList[8].Useflag == 1)
                                {
                                    Prints prints = MakeReceiptPrint(item, 2);
                                    Serial_Write(prints.data, item);
                                }

                                if (PosMain.Instance().PrintformList[7].Useflag == 1)
                                {
                                    foreach (var item2 in OrderPaymentitems)
                                    {
                                        if (item2.Paymenttype == 1 || item2.Paymenttype == 2 || item2.Paymenttype == 3 || item2.Paymenttype == 4)
                                        {
                                            if (item2.Paymentconfirmdate != "" && item2.Paymentconfirmno != "")
                                            {
                                                CallMakeVANPaymentPrintEach(this.order, item2, item);
                                            }
                                        }
                                    }
                                }  
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            this.ClearPrintData();

        }

        /// <summary>
        /// Payment lines for one payment, used by MakeCustomerPrint. A null payment, or one from
        /// another order, adds nothing, not even separators. The per-type layouts match
        /// MakeReceiptPaymentBody, including type 5, which uses Paymentstring as its label. Unlike
        /// the slip, cash always shows received money and change here.
        /// </summary>
        public PrintCommand MakeCustomerPaymentBody(PrintCommand builder, OrderPayment orderPayment)
        {
            

            if (orderPayment == null)
            {
                return builder;
            }
            if (order.Ordercode != orderPayment.Ordercode)
            {
                return builder;
            }

            builder.PrintLine("==========================================");
            if (orderPayment.Paymenttype == 0)
            {
                builder.PrintLine("현금매출 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                builder.PrintLine("받은금액   : " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice), 28));
                builder.PrintLine("거스름돈   : " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice - orderPayment.Paymentprice), 28));


                if (orderPayment.Paymentconfirmdate != null && orderPayment.Paymentconfirmdate != "")
                {
                    builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate, 28));
                    builder.PrintLine("확인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Cardno, 28));
                    builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.Trim(), 28));
                }
            }
            else if (orderPayment.Paymenttype == 1 || orderPayment.Paymenttype == 2)
            {
                builder.PrintLine("신용카드 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                if (orderPayment.Paymentinstallment == 0)
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                }
                else
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                }

                if (orderPayment.SignData != null && !string.IsNullOrEmpty(orderPayment.SignData))
                {
                    builder.PrintLine("------------------------------------------");
                    builder.PrintLine("전자서명 : ");
                    try
                    {
                        byte[] bmpbyte = Enumerable.Range(0, orderPayment.SignData.Length / 2)
                              .Select(i => Convert.ToByte(orderPayment.SignData.Substring(i * 2, 2), 16))
                              .ToArray();

                        builder.ImageCommand(bmpbyte);
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }
            else if(orderPayment.Paymenttype == 5)
            {
                builder.PrintLine(StringHandler.RightPadPrintString(orderPayment.Paymentstring, 21) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 20));
            }
            else if (orderPayment.Paymenttype == 3)
            {
                builder.PrintLine("신용카드(임의등록)" + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 23));
                builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                if (orderPayment.Paymentinstallment == 0)
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                }
                else
                {
                    builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                }
            }
            else if (orderPayment.Paymenttype == 6)
            {
                builder.PrintLine("모든페이 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));

                string inst = "일시불";
                if (orderPayment.Paymentinstallment != 0)
                {
                    inst = orderPayment.Paymentinstallment.ToString() + "개월";
                }
                builder.PrintLine("승인번호   : " + orderPayment.Paymentconfirmno.ToString()+ " / " + inst);
                builder.PrintLine("가맹점번호 : " + Util.PosInfo.Bizno);                
                builder.PrintLine("승인일시   : " + Util.ConvertToDateString(orderPayment.Paymentconfirmdate, "yyyy-MM-dd HH:mm:ss"));
            }
            builder.PrintLine("==========================================");

            return builder;
        }

        /// <summary>
        /// Passes each payment to App.OrderPage.CallMakeOrderPayMentRow, then prints the
        /// order-customer sheet with the type 2 label and clears the context. The payment loop is
        /// outside the try, so an exception there skips printing and leaves the context set.
        /// </summary>
        public void CallMakeEvdanorOrderPrintReceiptWithDataSave()
        {
            if (OrderPaymentitems != null)
            {
                foreach (var item in OrderPaymentitems)
                {
                    App.OrderPage.CallMakeOrderPayMentRow(item);
                }
            }
            try
            {
                // Type 2 selects the third header label in MakeReceiptHeader.
                CallMakeOrderCustomerPrint(2);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            this.ClearPrintData();

        }

        /// <summary>
        /// Sends a short fixed test page straight to one printer, without the UseFlag or
        /// PrintReceipt checks the Call… methods make.
        /// </summary>
        public void MakeTestPrint(PrinterItem printerItem) {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            builder.PrintLine("==========================================");
            builder.PrintLine("프린터 테스트 1 2 3 4 5 6");
            builder.PrintLine("==========================================");
            builder.PrintLine(null);
            builder.PrintLine(null);
            builder.PrintLine(null);

            var prints = new Prints { format = PrintFormat.TEST, data = builder.ToArray() };

            Serial_Write(prints.data, printerItem);
        }

        /// <summary>
        /// Reprints on every receipt printer, then clears the context. type picks the header label,
        /// showproduct false replaces the item list with totals only, and rePrint adds the reprint
        /// mark under the header.
        /// </summary>
        public void CallMakeRePrintReceipt(int type, bool showproduct = true, bool rePrint = false)
        {
            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintReceipt && item.UseFlag)
                    {
                        CallMakeRePrintReceiptEach(item, type, showproduct, rePrint);
                    }
                }

            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            this.ClearPrintData();
        }

        /// <summary>
        /// Decides how many copies each printer gets. With no payment list, or with zero or one
        /// payment, or with type 2, it prints one reprint. With several payments and type 0, it
        /// prints one full receipt per payment, all from the same shared context. With type 1, it
        /// prints one slip per card payment (types 1–4) that has a confirm date and number. Other
        /// types then print nothing.
        /// </summary>
        public void CallMakeRePrintReceiptEach(PrinterItem printerItem, int type, bool showproduct, bool rePrint = false)
        {

            if (this.OrderPaymentitems == null)
            {
                Prints prints = MakeReceiptRePrint(printerItem, type, showproduct, rePrint);
                Serial_Write(prints.data, printerItem);
            }
            else {
                if (this.OrderPaymentitems.Count > 1 && type != 2)
                {
                    foreach (var item in this.OrderPaymentitems)
                    {
                        if (type == 0)
                        {
                            Prints prints = MakeReceiptRePrint(printerItem, type, showproduct, rePrint);
                            Serial_Write(prints.data, printerItem);
                        }
                        else if (type == 1)
                        {
                            if (item.Paymenttype == 1 || item.Paymenttype == 2 || item.Paymenttype == 3 || item.Paymenttype == 4)
                            {
                                if (item.Paymentconfirmdate != "" && item.Paymentconfirmno != "")
                                {
                                    CallMakeVANPaymentPrintEach(this.order, item, printerItem);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Prints prints = MakeReceiptRePrint(printerItem, type, showproduct, rePrint);
                    Serial_Write(prints.data, printerItem);
                }
            }
        }

        /// <summary>
        /// Type 1 skips the product and totals section, leaving the header, payments and footer.
        /// Without showproduct, only the supplied value, VAT and total print.
        /// </summary>
        public Prints MakeReceiptRePrint(PrinterItem printerItem, int type, bool showproduct, bool rePrint = false)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            MakeReceiptHeader(builder, type);
            if (rePrint)
            {
                // Left-padded to 41 so the mark sits at the right end, under the copy label.
                builder.PrintLine(StringHandler.LeftPadPrintString("(재출력)", 41));
            }
            if (type != 1)
            {
                if (showproduct)
                {
                    MakeReprintReceiptProductBody(builder);
                }
                else {
                    // Total source: tableInfo.TotalPrice with every character except digits and
                    // '-' removed ("12,000원" becomes "12000"). order.Ordertotalprice overrides it
                    // when order is set, and "0" is used when neither is set. An empty stripped
                    // string makes int.Parse throw, and the Call… catch logs it.
                    string Ordertotalpricestring = "0";
                    if (this.tableInfo != null)
                    {
                        Ordertotalpricestring = Regex.Replace(this.tableInfo.TotalPrice, @"[^0-9-]", "");
                    }
                    if (this.order != null)
                    {
                        Ordertotalpricestring = this.order.Ordertotalprice.ToString();
                    }

                    // VAT is the total divided by 11 with integer truncation, and the supplied
                    // value is the rest. 11000 gives 1000 and 10000, 10000 gives 909 and 9091, and
                    // -11000 gives -1000 and -10000.
                    int vatprice = int.Parse(Ordertotalpricestring) / 11;
                    int suppliedval = int.Parse(Ordertotalpricestring) - vatprice;

                    builder.PrintLine("==========================================");
                    builder.PrintLine("공 급 가 액" + StringHandler.writeLine(string.Format("{0:n0}", suppliedval), 30));
                    builder.PrintLine("부   가  세" + StringHandler.writeLine(string.Format("{0:n0}", vatprice), 30));
                    builder.PrintLine("==========================================");
                    builder.PrintLine("합       계" + StringHandler.writeLine(string.Format("{0:n0}", int.Parse(Ordertotalpricestring)), 30));
                }
            }
            MakeReceiptPaymentBody(builder);
            MakeReceiptFooter(builder);
            
            

            var prints = new Prints { format = PrintFormat.RECEIPT, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Reprint item list. It prefers OrderPrintRowitems and falls back to tableInfo.SalesList,
        /// the reverse of MakeReceiptProductBody. Unlike that method, it ignores
        /// PrintformList[0].Useflag and always lists the items.
        /// </summary>
        public PrintCommand MakeReprintReceiptProductBody(PrintCommand builder)
        {
            string Ordertotalpricestring = "0";
            if (this.tableInfo != null)
            {
                Ordertotalpricestring = Regex.Replace(this.tableInfo.TotalPrice, @"[^0-9-]", "");
            }
            if (this.order != null)
            {
                Ordertotalpricestring = this.order.Ordertotalprice.ToString();
            }

            // Same VAT split as MakeReceiptRePrint: the total divided by 11 with truncation, and
            // the remainder as the supplied value.
            int vatprice = int.Parse(Ordertotalpricestring) / 11;
            int suppliedval = int.Parse(Ordertotalpricestring) - vatprice;



            builder.PrintLine("==========================================");
            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
            if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
            {
                builder.PrintLine("품명                 단가   수량     금액");
            }
            else
            {
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "품명"), 20));
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "단가"), 7) + StringHandler.LeftPadPrintString(string.Format("{0}", "수량"), 5) + StringHandler.LeftPadPrintString(string.Format("{0}", "금액"), 8));
            }
            builder.FontNormal();
            builder.PrintLine("------------------------------------------");

            if (this.OrderPrintRowitems != null)
            {
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
                foreach (OrderPrintRow item in this.OrderPrintRowitems)
                {
                    if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                    {
                        if (item.Typeflag == 1)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 18) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 7) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 9));
                        }
                        else if (item.Typeflag == 0)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 17) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                        }
                    }
                    else
                    {
                        if (item.Typeflag == 1)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 5) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 8));
                        }
                        else if (item.Typeflag == 0)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                        }
                    }
                }

            }
            else if (tableInfo != null)
            {
                if (tableInfo.SalesList != null)
                {
                    foreach (OrderMenuModel item in tableInfo.SalesList)
                    {
                        // Entries whose Remark is 선결제 are left out of the list, but the total
                        // still comes from TotalPrice or from order.
                        if (item.Remark == "선결제")
                        {
                            continue;
                        }

                        if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 18) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Cost), 7) + StringHandler.LeftPadPrintString(item.Quantity.ToString(), 7) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Price), 9));
                        }
                        else
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Cost), 7) + StringHandler.LeftPadPrintString(item.Quantity.ToString(), 5) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Price), 8));
                        }

                        foreach (OrderMenuModel optionMenu in item.ToOrderMenuModel())
                        {
                            if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + optionMenu.ItemName, 17) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(optionMenu.Cost), 7));
                            }
                            else {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + optionMenu.ItemName, 20));
                                builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(optionMenu.Cost), 7));
                            }
                        }
                    }
                }
            }
            builder.FontNormal();
            if (OrderMenu != null)
            {
                // For deliveries the fee is shown on its own line, and the subtotal is the total
                // minus the fee: a total of 23000 with a 3000 fee prints 20000 and 3000. For a
                // negative total the fee is negated too, so -23000 prints -20000 and -3000.
                int riderfee = 0;
                if (OrderMenu.Rider != null)
                {
                    riderfee = OrderMenu.Rider.RiderFee;
                }

                if (int.Parse(Ordertotalpricestring) < 0)
                {
                    riderfee *= -1;
                }

                if (OrderMenu.IsDelivery)
                {
                    builder.PrintLine("------------------------------------------");
                    builder.PrintLine("소       계" + StringHandler.writeLine(string.Format("{0:n0}", (int.Parse(Ordertotalpricestring) - riderfee)), 30));
                    builder.PrintLine("배   달  비" + StringHandler.writeLine(string.Format("{0:n0}", riderfee), 30));
                }
            }
            builder.PrintLine("------------------------------------------");
            builder.PrintLine("공 급 가 액" + StringHandler.writeLine(string.Format("{0:n0}", suppliedval), 30));
            builder.PrintLine("부   가  세" + StringHandler.writeLine(string.Format("{0:n0}", vatprice), 30));
            builder.PrintLine("==========================================");
            builder.PrintLine("합       계" + StringHandler.writeLine(string.Format("{0:n0}", int.Parse(Ordertotalpricestring)), 30));


            return builder;
        }

        
        /// <summary>
        /// Prints a single-payment customer receipt on every receipt printer, then clears the
        /// context whether or not isprint let anything print.
        /// </summary>
        public void CallMakeReceiptPrintOne(OrderPayment orderPayment, bool isprint)
        {
            try
            {
                foreach (PrinterItem item in PosMain.Instance().PrinterList)
                {
                    if (item.PrintReceipt && item.UseFlag)
                    {
                        CallMakePrintOneEach(orderPayment, item, isprint);
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

            this.ClearPrintData();
        }
        
        /// <summary>
        /// Standard receipt: header for the given type, product list, every payment of the order,
        /// then the footer. CallEndPrint uses it with type 2.
        /// </summary>
        public Prints MakeReceiptPrint(PrinterItem printerItem, int type)
        {
            var builder = new PrintCommand(printerItem.PrinterCommand);

            MakeReceiptHeader(builder, type);
            MakeReceiptProductBody(builder);
            MakeReceiptPaymentBody(builder);
            MakeReceiptFooter(builder);

            var prints = new Prints { format = PrintFormat.RECEIPT, data = builder.ToArray() };
            return prints;
        }

        /// <summary>
        /// Business name in double size when set, the copy label for type 0, 1 or 2, and business
        /// details from system settings. Then one location and time block, taken from OrderMenu
        /// first, then from tableInfo when system.Shoptype is 1, then from order.
        /// </summary>
        public PrintCommand MakeReceiptHeader(PrintCommand builder, int type)
        {
            if (PosMain.Instance().system.Businessnamestring != null && PosMain.Instance().system.Businessnamestring != "")
            {
                builder.AlignCenter();
                builder.FontDouble();
                builder.PrintLine(PosMain.Instance().system.Businessnamestring);
            }

            // The blank line, the label and the two blank lines after it print in FontBold;
            // FontNormal then resets the style for the details.
            builder.FontBold();
            builder.AlignLeft();

            builder.PrintLine(null);
            if (type == 0)
            {
                builder.PrintLine(StringHandler.LeftPadPrintString(string.Format("{0}", "(고객용)"), 41));
            }
            else if (type == 1)
            {
                builder.PrintLine(StringHandler.LeftPadPrintString(string.Format("{0}", "(신용카드전표)"), 41));
            }
            else if (type == 2)
            {
                builder.PrintLine(StringHandler.LeftPadPrintString(string.Format("{0}", "(보관용)"), 41));
            }
            builder.PrintLine(null);
            builder.PrintLine(null);
            builder.FontNormal();
            builder.AlignLeft();

            if (PosMain.Instance().system.Businessnostring != null && PosMain.Instance().system.Businessnostring != "")
            {
                builder.PrintLine("사업자번호 : " + PosMain.Instance().system.Businessnostring);
            }

            if (PosMain.Instance().system.Businessownerstring != null && PosMain.Instance().system.Businessownerstring != "")
            {
                builder.PrintLine("대표자명 : " + PosMain.Instance().system.Businessownerstring);
            }

            if (PosMain.Instance().system.Businesstelnostring != null && PosMain.Instance().system.Businesstelnostring != "")
            {
                builder.PrintLine("전화번호 : " + PosMain.Instance().system.Businesstelnostring);
            }

            if (PosMain.Instance().system.Businessaddressstring != null && PosMain.Instance().system.Businessaddressstring != "")
            {
                builder.PrintLine("주소 : " + PosMain.Instance().system.Businessaddressstring);
            }

            if (OrderMenu != null)
            {
                if (OrderMenu.IsDelivery)
                {
                    builder.PrintLine("==========================================");
                    builder.PrintLine("알림번호 : " + OrderMenu.PickupNumber);
                    builder.AlignCenter();
                    builder.PrintLine("배달");
                    builder.AlignLeft();
                }
                builder.PrintLine("==========================================");
                builder.PrintLine("주문일시 : " + OrderMenu.OrderTime);
                builder.PrintLine("출력일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // Non-delivery menu orders take section and table from order, so order must be set
                // here.
                if (!OrderMenu.IsDelivery)
                {
                    builder.PrintLine("==========================================");
                    builder.AlignCenter();
                    if (order.Sectionname != "" && order.Sectionname != null)
                    {
                        builder.PrintLine("구역 : " + order.Sectionname);
                    }

                    if (order.Tablename != "" && order.Tablename != null)
                    {
                        builder.PrintLine("테이블 : " + order.Tablename);
                    }

                    builder.AlignLeft();
                }
            }
            else if (PosMain.Instance().system.Shoptype == 1 && tableInfo != null)
            {
                builder.PrintLine("==========================================");
                builder.AlignCenter();
                // A blank tableInfo section or table name falls back to order's, so order must be
                // set in that case.
                if (tableInfo.SectionName == "" || tableInfo.SectionName == null)
                {
                    builder.PrintLine("구역 : " + order.Sectionname);
                }
                else {
                    builder.PrintLine("구역 : " + tableInfo.SectionName);

                }

                if (tableInfo.TableName == "" || tableInfo.TableName == null)
                {
                    builder.PrintLine("테이블 : " + order.Tablename);
                }
                else {


                    builder.PrintLine("테이블 : " + tableInfo.TableName);
                }

                builder.AlignLeft();
            }
            else if (order != null)
            {
                builder.PrintLine("==========================================");
                // Only this branch prints the receipt number and sale date. The section block
                // needs a section name, and the table line inside it also needs a table name.
                builder.PrintLine("영수증번호 : " + order.Ordercode);
                builder.PrintLine("매출일 : " + order.Orderdate);
                if (order.Sectionname != "" && order.Sectionname != null)
                {
                    builder.PrintLine("==========================================");
                    builder.AlignCenter();
                    builder.PrintLine("구역 : " + order.Sectionname);
                    if (order.Tablename != "" && order.Tablename != null)
                    {
                        builder.PrintLine("테이블 : " + order.Tablename);
                    }
                    builder.AlignLeft();
                }
            }
            return builder;
        }

        /// <summary>
        /// Receipt item list and totals. Items print only when PrintformList[0].Useflag is 1: from
        /// tableInfo.SalesList when it has entries, otherwise from OrderPrintRowitems. The supplied
        /// value, VAT and total print either way. isMinus carries the total's sign over to the
        /// delivery fee.
        /// </summary>
        public PrintCommand MakeReceiptProductBody(PrintCommand builder)
        {
            string Ordertotalpricestring = "0";

            if (this.tableInfo != null)
            {
                Ordertotalpricestring = Regex.Replace(this.tableInfo.TotalPrice, @"[^0-9-]", "");
            }
            if (this.order != null)
            {
                Ordertotalpricestring = this.order.Ordertotalprice.ToString();
            }

            // Same VAT split as MakeReceiptRePrint: the total divided by 11 with truncation, and
            // the remainder as the supplied value.
            int vatprice = int.Parse(Ordertotalpricestring) / 11;
            int suppliedval = int.Parse(Ordertotalpricestring) - vatprice;

            bool isMinus = false;
            if(int.Parse(Ordertotalpricestring) < 0)
            {
                isMinus = true;
            }

            builder.PrintLine("==========================================");
            if (PosMain.Instance().PrintformList[0].Useflag == 1)
            {
                builder.FontNormal();
                // FontNormal first clears any earlier style before the form's size and weight are
                // applied.
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
                if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                {
                    builder.PrintLine("품명                 단가   수량     금액");
                }
                else
                {
                    builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "품명"), 20));
                    builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "단가"), 7) +
                        StringHandler.LeftPadPrintString(string.Format("{0}", "수량"), 5) + StringHandler.LeftPadPrintString(string.Format("{0}", "금액"), 8));
                }
                builder.FontNormal();
                builder.PrintLine("------------------------------------------");
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
                if (tableInfo != null && tableInfo.SalesList.Count > 0)
                {

                    foreach (OrderMenuModel item in tableInfo.SalesList)
                    {
                        if (item.Remark == "선결제")
                        {
                            continue;
                        }

                        // Wide layout: name 18, unit cost 7, quantity 7, amount 9. Options use 17
                        // + 7 with the └ prefix. The narrow layout puts the name on its own line.
                        if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 18) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Cost), 7) + StringHandler.LeftPadPrintString(item.Quantity.ToString(), 7) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Price), 9));
                        }
                        else {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.ItemName, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Cost), 7) + StringHandler.LeftPadPrintString(item.Quantity.ToString(), 5) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Price), 8));
                        }


                        foreach (OrderMenuModel optionMenu in item.ToOrderMenuModel())
                        {
                            if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + optionMenu.ItemName, 17) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(optionMenu.Cost), 7));
                            }
                            else {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + optionMenu.ItemName, 20));
                                builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(optionMenu.Cost), 7));
                            }
                        }
                    }
                }
                else if (OrderPrintRowitems != null)
                {
                    foreach (OrderPrintRow item in this.OrderPrintRowitems)
                    {
                        if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                        {
                            if (item.Typeflag == 1)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 18) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 7) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 9));
                            }
                            else if (item.Typeflag == 0)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 17) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                            }
                        }
                        else
                        {
                            if (item.Typeflag == 1)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 20));
                                builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 5) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 8));
                            }
                            else if (item.Typeflag == 0)
                            {
                                builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 20));
                                builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                            }
                        }
                    }
                }
            }
            // The delivery split and the totals print in the normal font, whatever
            // PrintformList[0] set for the rows.
            builder.FontNormal();
            if (OrderMenu != null)
            {
                int riderfee = 0;
                if (OrderMenu.Rider != null)
                {
                    riderfee = OrderMenu.Rider.RiderFee;
                }
                if (isMinus)
                {
                    riderfee *= -1;
                }
                if (OrderMenu.IsDelivery)
                {
                    // The rule above the delivery lines follows the item-list switch, so it is
                    // left out when items are hidden.
                    if (PosMain.Instance().PrintformList[0].Useflag == 1)
                    {
                        builder.PrintLine("------------------------------------------");
                    }
                    builder.PrintLine("소       계" + StringHandler.writeLine(string.Format("{0:n0}", (int.Parse(Ordertotalpricestring) - riderfee)), 30));
                    builder.PrintLine("배   달  비" + StringHandler.writeLine(string.Format("{0:n0}", riderfee), 30));
                }
            }
            if (PosMain.Instance().PrintformList[0].Useflag == 1)
            {
                builder.PrintLine("------------------------------------------");
            }
            builder.PrintLine("공 급 가 액" + StringHandler.writeLine(string.Format("{0:n0}", suppliedval), 30));
            builder.PrintLine("부   가  세" + StringHandler.writeLine(string.Format("{0:n0}", vatprice), 30));
            builder.PrintLine("==========================================");
            builder.PrintLine("합       계" + StringHandler.writeLine(string.Format("{0:n0}", int.Parse(Ordertotalpricestring)), 30));


            return builder;
        }

        /// <summary>
        /// Order-customer product list, built from OrderPrintRowitems only. Without rows, only the
        /// headings, rules and totals print. The totals and the delivery split work as in
        /// MakeReceiptProductBody.
        /// </summary>
        public PrintCommand MakeOrderCustomerProductBody(PrintCommand builder)
        {
            string Ordertotalpricestring = "0";

            if (this.tableInfo != null)
            {
                Ordertotalpricestring = Regex.Replace(this.tableInfo.TotalPrice, @"[^0-9-]", "");
            }
            if (this.order != null)
            {
                Ordertotalpricestring = this.order.Ordertotalprice.ToString();
            }

            // Same VAT split as MakeReceiptRePrint: the total divided by 11 with truncation, and
            // the remainder as the supplied value.
            int vatprice = int.Parse(Ordertotalpricestring) / 11;
            int suppliedval = int.Parse(Ordertotalpricestring) - vatprice;

            bool isMinus = false;
            if (int.Parse(Ordertotalpricestring) < 0)
            {
                isMinus = true;
            }

            builder.PrintLine("==========================================");
            SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
            if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
            {
                builder.PrintLine("품명                 단가   수량     금액");
            }
            else
            {
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "품명"), 20));
                builder.PrintLine(StringHandler.RightPadPrintString(string.Format("{0}", "단가"), 7) +
                    StringHandler.LeftPadPrintString(string.Format("{0}", "수량"), 5) + StringHandler.LeftPadPrintString(string.Format("{0}", "금액"), 8));
            }
            builder.FontNormal();
            builder.PrintLine("------------------------------------------");

            if (this.OrderPrintRowitems != null)
            {
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[0].Boldflag, PosMain.Instance().PrintformList[0].Fontsize);
                foreach (OrderPrintRow item in this.OrderPrintRowitems)
                {
                    if (PosMain.Instance().PrintformList[0].Fontsize == 0 || PosMain.Instance().PrintformList[0].Fontsize == 2)
                    {
                        if (item.Typeflag == 1)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 18) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 7) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 9));
                        }
                        else if (item.Typeflag == 0)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 17) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                        }
                    }
                    else
                    {
                        if (item.Typeflag == 1)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString(item.Rowname, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7) + StringHandler.LeftPadPrintString(item.Rowcount.ToString(), 5) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(item.Rowprice), 8));
                        }
                        else if (item.Typeflag == 0)
                        {
                            builder.PrintLine(StringHandler.RightPadPrintString("└ " + item.Rowname, 20));
                            builder.PrintLine(StringHandler.RightPadPrintString(CommonUtil.PricetoCostText(item.Rowcost), 7));
                        }
                    }
                }
            }
            builder.FontNormal();
            if (OrderMenu != null)
            {
                int riderfee = 0;
                if (OrderMenu.Rider != null)
                {
                    riderfee = OrderMenu.Rider.RiderFee;
                }
                if (isMinus)
                {
                    riderfee *= -1;
                }
                if (OrderMenu.IsDelivery)
                {
                    builder.PrintLine("------------------------------------------");
                    builder.PrintLine("소       계" + StringHandler.writeLine(string.Format("{0:n0}", (int.Parse(Ordertotalpricestring) - riderfee)), 30));
                    builder.PrintLine("배   달  비" + StringHandler.writeLine(string.Format("{0:n0}", riderfee), 30));
                }
            }
            builder.PrintLine("------------------------------------------");
            builder.PrintLine("공 급 가 액" + StringHandler.writeLine(string.Format("{0:n0}", suppliedval), 30));
            builder.PrintLine("부   가  세" + StringHandler.writeLine(string.Format("{0:n0}", vatprice), 30));
            builder.PrintLine("==========================================");
            builder.PrintLine("합       계" + StringHandler.writeLine(string.Format("{0:n0}", int.Parse(Ordertotalpricestring)), 30));


            return builder;
        }

        /// <summary>
        /// Prints, between separators, every payment in OrderPaymentitems whose Ordercode matches
        /// order. order must be set whenever the list is. A null list adds nothing, and an empty
        /// list adds only the two separators.
        /// </summary>
        public PrintCommand MakeReceiptPaymentBody(PrintCommand builder)
        {
            if (OrderPaymentitems != null)
            {
                builder.PrintLine("==========================================");
                foreach (OrderPayment orderPayment in OrderPaymentitems)
                {
                    if (order.Ordercode != orderPayment.Ordercode)
                    {
                        continue;
                    }

                    if (orderPayment.Paymenttype == 0)
                    {
                        builder.PrintLine("현금매출 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                        builder.PrintLine("받은금액   : " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice), 28));
                        builder.PrintLine("거스름돈   : " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Getprice - orderPayment.Paymentprice), 28));

                        

                        if (orderPayment.Paymentconfirmdate != null && orderPayment.Paymentconfirmdate != "")
                        {
                            builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate, 28));
                            builder.PrintLine("확인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Cardno, 28));
                            builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.Trim(), 28));
                        }
                    }
                    else if (orderPayment.Paymenttype == 1 || orderPayment.Paymenttype == 2)
                    {
                        builder.PrintLine("신용카드 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));
                        builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                        builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                        builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                        if (orderPayment.Paymentinstallment == 0)
                        {
                            builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                        }
                        else
                        {
                            builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                        }


                        if (orderPayment.SignData != null && !string.IsNullOrEmpty(orderPayment.SignData))
                        {
                            builder.PrintLine("------------------------------------------");
                            builder.PrintLine("전자서명 : ");
                            try
                            {
                                byte[] bmpbyte = Enumerable.Range(0, orderPayment.SignData.Length / 2)
                                                  .Select(i => Convert.ToByte(orderPayment.SignData.Substring(i * 2, 2), 16))
                                                  .ToArray();

                                builder.ImageCommand(bmpbyte);
                            }
                            catch (Exception)
                            {
                                
                            }
                        }
                    }
                    else if(orderPayment.Paymenttype == 5)
                    {
                        builder.PrintLine(StringHandler.RightPadPrintString(orderPayment.Paymentstring, 21) + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 20));
                    }
                    else if (orderPayment.Paymenttype == 3)
                    {
                        builder.PrintLine("신용카드(임의등록)" + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 23));
                        builder.PrintLine("승인일자   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmdate.ToString(), 28));
                        builder.PrintLine("카드번호   : " + StringHandler.RightPadPrintString(orderPayment.Cardname.ToString(), 8) + StringHandler.LeftPadPrintString(orderPayment.Cardno.ToString(), 20));
                        builder.PrintLine("승인번호   : " + StringHandler.LeftPadPrintString(orderPayment.Paymentconfirmno.ToString(), 28));
                        if (orderPayment.Paymentinstallment == 0)
                        {
                            builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(string.Format("{0}", "일시불"), 28));
                        }
                        else
                        {
                            builder.PrintLine("할부개월수 : " + StringHandler.LeftPadPrintString(orderPayment.Paymentinstallment.ToString(), 24) + "개월");
                        }
                    }
                    else if (orderPayment.Paymenttype == 6)
                    {
                        builder.PrintLine("모든페이 " + StringHandler.LeftPadPrintString(CommonUtil.PricetoCostText(orderPayment.Paymentprice), 32));

                        string inst = "일시불";
                        if (orderPayment.Paymentinstallment != 0)
                        {
                            inst = orderPayment.Paymentinstallment.ToString() + "개월";
                        }
                        // This layout adds a blank line before the approval line, which the slip
                        // and single-payment layouts do not.
                        builder.PrintLine("");
                        builder.PrintLine("승인번호   : " + orderPayment.Paymentconfirmno.ToString() + " / " + inst);
                        builder.PrintLine("가맹점번호 : " + Util.PosInfo.Bizno);                        
                        builder.PrintLine("승인일시   : " + Util.ConvertToDateString(orderPayment.Paymentconfirmdate, "yyyy-MM-dd HH:mm:ss"));
                    }
                }
                builder.PrintLine("==========================================");
            }
            return builder;
        }

        /// <summary>
        /// Delivery address block, printed only for delivery orders that have a Rider: address,
        /// phone, then the rider request when it is non-empty. A null OrderMenu or a non-delivery
        /// order adds nothing.
        /// </summary>
        public PrintCommand MakeAddressBody(PrintCommand builder) {
            if (OrderMenu == null)
            {
                return builder;
            }

            if (OrderMenu.IsDelivery && OrderMenu.Rider != null)
            {
                builder.AlignCenter();
                builder.PrintLine("<<배달지 정보>>");
                builder.AlignLeft();
                builder.PrintLine("==========================================");
                builder.PrintLine("받으실 주소");
                builder.PrintLine(OrderMenu.Rider.Address);
                builder.PrintLine("------------------------------------------");
                builder.PrintLine("휴대폰 번호 : " + StringHandler.LeftPadPrintString(OrderMenu.Rider.Phone, 28));
                builder.PrintLine("==========================================");

                if (OrderMenu.Rider != null && OrderMenu.Rider.ToRider != null && OrderMenu.Rider.ToRider != "")
                {
                    builder.AlignCenter();
                    builder.PrintLine("<<라이더 요청사항>>");
                    builder.AlignLeft();
                    builder.PrintLine("==========================================");
                    builder.PrintLine(StringHandler.CenterPadPrintString("배달원 요청사항", OrderMenu.Rider.ToRider));
                    builder.PrintLine("------------------------------------------");
                }
            }

            

            return builder;
        }

        /// <summary>
        /// Request block first, then the food-origin text. With OrderMenu, deliveries always get
        /// the request block with the spoon line, and other orders get it only when ToOwner is set.
        /// Without OrderMenu, a non-empty order.Deliveryrequest fills the owner-request line. The
        /// origin block needs system.Foodsourcestring and PrintformList[1].Useflag == 1.
        /// </summary>
        public PrintCommand MakeReceiptFooter(PrintCommand builder)
        {
            if (OrderMenu != null)
            {
                if (OrderMenu.IsDelivery)
                {
                    var rider = OrderMenu.Rider;
                    builder.AlignCenter();
                    builder.FontNormal();
                    builder.PrintLine("<<요청사항 정보>>");
                    builder.AlignLeft();
                    builder.FontNormal();
                    builder.PrintLine("------------------------------------------");
                    if (this.OrderMenu.ToOwner != "" && this.OrderMenu.ToOwner != null)
                    {
                        builder.PrintLine(StringHandler.CenterPadPrintString("사장님 요청사항", this.OrderMenu.ToOwner));
                        builder.FontNormal();
                        builder.PrintLine("------------------------------------------");
                    }
                    builder.PrintLine(StringHandler.CenterPadPrintString("일회용 수저, 포크", rider != null && rider.SpoonFlag == 1 ? "필요해요" : "괜찮아요"));
                    builder.FontNormal();
                    builder.PrintLine("==========================================");
                }
                else {
                    if (this.OrderMenu.ToOwner != "" && this.OrderMenu.ToOwner != null)
                    {
                        builder.AlignCenter();
                        builder.PrintLine("<<요청사항 정보>>");
                        builder.AlignLeft();
                        builder.FontNormal();
                        builder.PrintLine("------------------------------------------");
                        builder.PrintLine(StringHandler.CenterPadPrintString("사장님 요청사항", this.OrderMenu.ToOwner));
                        builder.FontNormal();
                        builder.PrintLine("==========================================");
                    }
                }
            }
            else if (this.order != null) {
                if (!string.IsNullOrEmpty(this.order.Deliveryrequest))
                {
                    builder.AlignCenter();
                    builder.FontNormal();
                    builder.PrintLine("<<요청사항 정보>>");
                    builder.AlignLeft();
                    builder.FontNormal();
                    builder.PrintLine("------------------------------------------");
                    builder.PrintLine(StringHandler.CenterPadPrintString("사장님 요청사항", this.order.Deliveryrequest));
                    builder.FontNormal();
                    builder.PrintLine("==========================================");
                }
            }
            // 원산지 내용출력에 체크풀려있을경우 미출력
            if (PosMain.Instance().system.Foodsourcestring != null && PosMain.Instance().system.Foodsourcestring != "" && PosMain.Instance().PrintformList[1].Useflag == 1)
            {
                SettingPrintCommandFontSize(builder, PosMain.Instance().PrintformList[1].Boldflag, PosMain.Instance().PrintformList[1].Fontsize);
                builder.PrintLine("원산지 정보");
                builder.PrintLine(PosMain.Instance().system.Foodsourcestring);
                builder.FontNormal();
            }

            return builder;
        }

        /// <summary>
        /// Minimal send path. It opens the printer port with 500 ms read and write timeouts and
        /// writes all bytes in one call, with no flush timer, retry or queue. Any failure is only
        /// logged. Parity, stop bits and handshake keep their SerialPort defaults.
        /// </summary>
        public static void CallSerialFuction(Prints prints, PrinterItem printerItem)
        {
            try
            {
                var port = new SerialPort
                {
                    PortName = printerItem.PrinterPort,
                    BaudRate = Convert.ToInt32(printerItem.BaudRate),
                    ReadTimeout = 500,
                    WriteTimeout = 500
                };

                port.Open();

                var DATA = prints.data;
                port.Write(DATA, 0, DATA.Length);
                port.Close();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Main send path for printers. An UnauthorizedAccessException from Open, raised among
        /// other cases when another handle holds the port, gets one immediate second try; a second
        /// failure hands the job to DoPrintJob and returns. Once the port is open, any queued retry
        /// for these exact bytes and this printer is removed, and the data goes out with the same
        /// slice-and-flush scheme as CashDrawerSerialWrite.
        /// </summary>
        public void Serial_Write(byte[] bytes, PrinterItem printerItem)
        {
            try
            {
                using (var port = new SerialPort())
                {
                    port.PortName = printerItem.PrinterPort;
                    // A BaudRate that Convert.ToInt32 cannot parse throws; the outer catch logs it
                    // and no retry is queued.
                    port.BaudRate = Convert.ToInt32(printerItem.BaudRate);
                    port.Parity = Parity.None;
                    port.StopBits = StopBits.One;
                    port.DataBits = 8;
                    port.Handshake = Handshake.None;
                    port.RtsEnable = true;
                    port.DtrEnable = true;

                    try
                    {
                        MakeLog.consoleLog("@@@ Try open serialport : " + port.PortName);
                        port.Open();
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MakeLog.consoleLog("@@@ Serialport open failed : " + ex.Message);
                        try
                        {
                            port.Open();
                        }
                        catch (UnauthorizedAccessException ex1)
                        {
                            // On a first failure DoPrintJob queues the job. If this write was
                            // itself a retry, DoPrintJob instead counts another attempt and starts
                            // a new background write.
                            DoPrintJob(bytes, printerItem);
                            MakeLog.consoleLog("@@@ Serialport open failed again : " + ex1.Message);
                            return;
                        }
                    }

                    // Write Operation
                    try
                    {
                        using (var Writer = new BinaryWriter(port.BaseStream))
                        {
                            //start a flush timer if we need to(sending less than 200 bytes)
                            using (Timer FlushTimer = new Timer(50))
                            {
                                Flush FlushMe = delegate (Object s, ElapsedEventArgs e)
                                {
                                    this.BytesWrittenSinceLastFlush = 0;
                                    FlushTimer.Stop();
                                    Writer.Flush();
                                };
                                FlushTimer.Elapsed += new ElapsedEventHandler(FlushMe);
                                FlushTimer.AutoReset = false;

                                int i = 0, remaining = bytes.Length, writeSize;
                                bool alreadyFlushed = false;

                                // Removal happens after a successful open and before writing, so a
                                // later write error does not queue the job again.
                                RemovePrintJob(bytes, printerItem);
                                while (remaining > 0)
                                {
                                    writeSize = Math.Min(_maxBytesPerWrite, remaining);
                                    Writer.Write(bytes, i, writeSize);
                                    this.BytesWrittenSinceLastFlush += writeSize;

                                    //flush!!! this takes care of our buffer overflow issue
                                    if (this.BytesWrittenSinceLastFlush >= 200)
                                    {
                                        alreadyFlushed = true;
                                        if (FlushMe != null)
                                        {
                                            FlushMe(null, null);
                                        }
                                    }

                                    i += writeSize;
                                    remaining -= writeSize;
                                }

                                //start a timer to flush the last out if we arent already flushing
                                if (!alreadyFlushed)
                                {
                                    FlushTimer?.Start();
                                }

                                // 일정 시간이 지나면 serialport 리소스 해제
                                TaskUtil.Delay(500).Wait();
                            }

                            if (port != null)
                            {
                                port.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (port != null)
                        {
                            port.Close();
                        }
                        MakeLog.consoleLog(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// Turns a print-form entry's Boldflag and Fontsize into one font command and returns the
        /// same builder. Sizes outside 0–3 fall back to the plain normal or bold command. The
        /// layout branches elsewhere treat 0 and 2 as full width and 1 and 3 as narrow.
        /// </summary>
        public static PrintCommand SettingPrintCommandFontSize(PrintCommand print,int boldflag,int fontsize) {

            if (boldflag == 1)
            {
                switch (fontsize)
                {
                    case 0:
                        print.FontBold();
                        break;
                    case 1:
                        print.FontWidthBold();
                        break;
                    case 2:
                        print.FontHighBold();
                        break;
                    case 3:
                        print.FontDoubleBold();
                        break;
                    default:
                        print.FontBold();
                        break;
                }
            }
            else
            {
                switch (fontsize)
                {
                    case 0:
                        print.FontNormal();
                        break;
                    case 1:
                        print.FontWidth();
                        break;
                    case 2:
                        print.FontHigh();
                        break;
                    case 3:
                        print.FontDouble();
                        break;
                    default:
                        print.FontNormal();
                        break;
                }
            }
            return print;
        }

        /// <summary>
        /// Reads HKLM\HARDWARE\DEVICEMAP\SERIALCOMM into a map from each value's data, the port
        /// name such as COM3, to its value name, the device name. A duplicate port name throws in
        /// Add and is logged, and the first entry stays. A missing SERIALCOMM key gives an empty
        /// map; HARDWARE and DEVICEMAP are opened without null checks.
        /// </summary>
        public static Dictionary<string, string> GetSerialComm()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            var HardWareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE");
            var DeviceMapKey = HardWareKey.OpenSubKey(@"DEVICEMAP");
            var SERIALCOMM = DeviceMapKey.OpenSubKey(@"SERIALCOMM");
            var ValueNames = SERIALCOMM?.GetValueNames();
            if (ValueNames != null)
            {
                foreach (var valueName in ValueNames)
                {
                    try
                    {
                        // Keyed by port name so that DoPrintJob can look up a printer's
                        // PrinterPort directly.
                        result.Add((string) SERIALCOMM.GetValue(valueName), valueName);
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fields parsed from the handle tool's -a output. ToString is used only for the log.
        /// </summary>
        private struct HandleResult
        {
            public string fileName;
            public string pid;
            public string type;
            public string hexKey;
            public string deviceName;

            public override string ToString()
            {
                return "fileName: " + fileName + ", pid: " + pid + ", type: " + type + ", hexKey: " + hexKey + ", deviceName: " + deviceName;
            }
        }

        /// <summary>
        /// Runs the handle executable from the app's Handle folder twice. The first run gets -a and
        /// the device name and searches open handles. Each non-empty output line is matched for an
        /// .exe name, pid:, type: and a key: name pair, and later matches overwrite earlier ones.
        /// The second run gets -c with that key, -p with that pid, and -y, and its output is
        /// logged. Major version 10 with build 22000 or later uses handle5.exe.
        /// </summary>
        private static void HandleExec(object targetPort)
        {
            MakeLog.consoleLog(string.Format("@@@ Handle Execute -a Start !!! {0}", targetPort));
            string fileName = "handle.exe";

            var osInfo = Environment.OSVersion;
            if (osInfo.Version.Major == 10 && osInfo.Version.Build >= 22000)
            {
                fileName = "handle5.exe";
            }

            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Handle\\" + fileName;
            process.StartInfo.Arguments = string.Format("-a {0}", targetPort);
            process.StartInfo.Verb = "runas";
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.Start();

            HandleResult result = new HandleResult();
            while (!process.StandardOutput.EndOfStream)
            {
                var line = process.StandardOutput.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    // Alternatives in order: a token ending in .exe or .EXE, a pid: value, a type:
                    // value, and any word followed by ': ' and a token. Each match is trimmed
                    // before it is sorted into a field.
                    string strPtn = @"([^\s]+(?=\.(exe|EXE))\.\2)|(pid: \S*)|(type: \S*)|(\w*: \S*)";
                    foreach (Match m in Regex.Matches(line, strPtn))
                    {
                        var item = m.Value.Trim();
                        if (item.StartsWith("pid:"))
                        {
                            result.pid = item.Replace("pid:", "").Trim();
                        }
                        else if (item.StartsWith("type:"))
                        {
                            result.type = item.Replace("type:", "").Trim();
                        }
                        else if (item.Contains(":"))
                        {
                            // Only the parts before and after the first colon are kept, so a
                            // device name containing more colons is cut at the second one.
                            var items = item.Split(':');
                            if (items.Length > 1)
                            {
                                result.hexKey = items[0].Trim();
                                result.deviceName = items[1].Trim();
                            }
                        }
                        else
                        {
                            result.fileName = item;
                        }
                    }
                }
            }

            process.WaitForExit();

            MakeLog.consoleLog(string.Format("@@@ HandleResult : {0}", result));
            MakeLog.consoleLog("");

            MakeLog.consoleLog("@@@ Handle Execute -c Start !!!");

            process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Handle\\" + fileName;
            // With no matching line, hexKey and pid stay null and the arguments become "-c  -p
            // -y".
            process.StartInfo.Arguments = "-c " + result.hexKey + " -p " + result.pid + " -y";
            process.StartInfo.Verb = "runas";
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.Start();

            while (!process.StandardOutput.EndOfStream)
            {
                var line = process.StandardOutput.ReadLine();
                MakeLog.consoleLog("@@@ " + line);
            }
            // After its output has ended, the second run is given at most 500 ms to exit.
            process.WaitForExit(500);
        }

        /// <summary>
        /// Starts the one-second retry tick once. istimerstart keeps a second call from attaching
        /// timer_Elapsed twice.
        /// </summary>
        public void TimerStart()
        {
            if (this.timer != null && !this.istimerstart)
            {
                this.istimerstart = true;
                this.timer.Interval = 1000;
                this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                this.timer.Start();
            }
        }

        /// <summary>
        /// Each tick retries every queued job through DoPrintJob under the PrintJobs lock. It works
        /// from a copied key list because DoPrintJob may remove entries. When the queue is empty,
        /// removing a new delegate for the same method detaches the handler from TimerStart, and
        /// the timer stops, so the next AddPrintJob starts it again.
        /// </summary>
        public void timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            lock (this.PrintJobs)
            {
            if (this.PrintJobs.Count > 0)
            {
                foreach (PrintJob job in this.PrintJobs.Keys.ToList())
                {
                    DoPrintJob(job.printdata, job.printitem);
                }
            }
            else
            {
                if (PrintJobs.Count == 0 && this.timer != null && this.istimerstart)
                {
                    this.timer.Elapsed -= new ElapsedEventHandler(this.timer_Elapsed);
                    this.timer.Stop();
                    this.istimerstart = false;
                }
            }
            }
        }

        /// <summary>
        /// Pairs the bytes with the printer to retry on, and serves as a dictionary key compared by
        /// reference.
        /// </summary>
        public class PrintJob
        {
            public byte[] printdata { get; set; }
            public PrinterItem printitem { get; set; }

            public PrintJob(byte[] printdata, PrinterItem printitem)
            {
                this.printdata = printdata;
                this.printitem = printitem;
            }
        }

        /// <summary>
        /// Queues a job with retry count 0 and starts the timer if it is not running. The lock is
        /// reentrant, so calling this from DoPrintJob while it holds the lock does not block.
        /// </summary>
        public void AddPrintJob(byte[] prints, PrinterItem item)
        {
            PrintJob printJob = new PrintJob(prints, item);

            lock (this.PrintJobs)
            {
                if (!this.PrintJobs.ContainsKey(printJob))
                {
                    this.PrintJobs.Add(printJob, 0);
                }

                TimerStart();
            }
        }

        /// <summary>
        /// One retry step for a job, matched on the same byte array and PrinterItem references;
        /// unknown jobs are queued through AddPrintJob. A known job below 8 retries gets its count
        /// raised and a background Serial_Write. At 8, the port's device name is looked up through
        /// GetSerialComm, HandleExec runs, the thread waits 100 ms, a last background write starts,
        /// and the job is dropped. If the port is missing from the registry map, the method returns
        /// and the job stays at 8, so each tick repeats the lookup.
        /// </summary>
        public void DoPrintJob(byte[] prints, PrinterItem item)
        {
            lock (this.PrintJobs)
            {
            bool isAdded = false;
            foreach (PrintJob job in this.PrintJobs.Keys)
            {
                if (job.printdata == prints && job.printitem == item)
                {
                    if (this.PrintJobs[job] == 8)
                    {
                        isAdded = true;

                        var serial = GetSerialComm();
                        string targetSerial = item.PrinterPort;
                        serial.TryGetValue(targetSerial, out string targetPort);
                        if (string.IsNullOrEmpty(targetPort)) return;
                        HandleExec(targetPort);

                        // HandleExec and this sleep run while PrintJobs is locked, so AddPrintJob,
                        // RemovePrintJob and other ticks wait until they finish.
                        Thread.Sleep(this._interval);

                        try
                        {
                            BackgroundWorker worker = new BackgroundWorker();
                            worker.DoWork += (obj, e) => {
                                // The lambda captures job, so the write uses the job's stored
                                // bytes and printer even after the job is removed below.
                                Serial_Write(job.printdata, job.printitem);
                            };
                            worker.RunWorkerAsync();
                        }
                        catch (Exception ex)
                        {
                            MakeLog.consoleLog(ex.ToString());
                        }
                        
                        if (this.PrintJobs.ContainsKey(job))
                        {
                            // Removal happens under the lock before the last background write can
                            // get to DoPrintJob. If that write then fails to open, the job is not
                            // found, so it is queued again at count 0 and the cycle starts over.
                            this.PrintJobs.Remove(job);
                        }
                    }
                    else
                    {
                        isAdded = true;
                        // The count rises on timer ticks and also on each failed background write
                        // that comes back here from Serial_Write, so 8 can be reached in fewer
                        // than 8 ticks.
                        this.PrintJobs[job]++;
                        try
                        {
                            BackgroundWorker worker = new BackgroundWorker();
                            worker.DoWork += (obj, e) => {
                                Serial_Write(job.printdata, job.printitem);
                            };
                            worker.RunWorkerAsync();
                        }
                        catch (Exception ex)
                        {
                            MakeLog.consoleLog(ex.ToString());
                        }
                        
                    }
                    // Stops at the first match, so the dictionary is not enumerated further after
                    // being changed.
                    break;
                }
            }

            if (!isAdded)
            {
                AddPrintJob(prints, item);
            }
            }
        }

        /// <summary>
        /// Drops the queued job for these exact bytes and this printer, if there is one;
        /// Serial_Write calls it once the port opens. Breaking right after Remove ends the
        /// enumeration before the changed dictionary is read again.
        /// </summary>
        public void RemovePrintJob(byte[] prints, PrinterItem item)
        {
            lock (this.PrintJobs)
            {
                if (this.PrintJobs.Count > 0)
                {
                    foreach (PrintJob job in this.PrintJobs.Keys)
                    {
                        if (job.printdata == prints && job.printitem == item)
                        {
                            this.PrintJobs.Remove(job);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads PosMain's printer list from SQLite.Instance().DaoPrinter, replacing the cached
        /// list. It then sends prints.data to every printer with UseFlag set, but only while
        /// system.Cashdrawerflag is 1; PrintReceipt is not checked.
        /// </summary>
        public void CallAddPrints(Prints prints)
        {
            PosMain.Instance().PrinterList = SQLite.Instance().DaoPrinter.GetPrinterListData(null);
            foreach (PrinterItem item in PosMain.Instance().PrinterList)
            {
                if (item.UseFlag)
                {
                    if (PosMain.Instance().system != null && PosMain.Instance().system.Cashdrawerflag == 1)
                    {
                        Serial_Write(prints.data, item);
                    }
                }
            }
        }
    }
}
