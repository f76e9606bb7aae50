/*
 * Print tests check output at two levels. Jobs built through PrintCommand and ReceiptPrintHandler
 * are either compared byte for byte with sequences assembled by Bytes, or decoded back into text
 * lines by Printed and measured with Columns, where each CP949 byte is one printer column. The
 * database tests each start from PosDatabase.Fresh(). They check the print-form row order that
 * receipt code indexes into, and the receipt search queries over orders inserted by AddOrder.
 * Bmp24 builds an in-memory signature bitmap so the card-signature raster output can be predicted
 * bit by bit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVTELIN.Common.Printing;
using EVTELIN.Dto;
using EVTELIN.Items;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// Receipts, kitchen and rider sheets, drawer kick and the receipt search, up to the bytes that go to the serial port:
    /// PrintCommand / StringHandler (ESC/POS in CP949, 42 columns), the WPF-free parts of ReceiptPrintHandler that each
    /// print job goes through, the print-form rows the jobs read by index, and the receipt search's SQL.
    /// </summary>
    public class PrintTests
    {
        /// <summary>
        /// Code page 949 is used both to predict the bytes Korean text becomes and to decode
        /// printed bytes back into text, so Hangul counts as two bytes and two columns.
        /// </summary>
        private static readonly Encoding Cp949 = Encoding.GetEncoding(949);

        /// <summary>
        /// ESC @ (printer initialise) is the first thing every builder emits, so every expected
        /// sequence here begins with it.
        /// </summary>
        private static readonly byte[] Init = { 0x1B, 0x40 };
        /// <summary>
        /// ESC d 5 feeds five lines and GS V 1 cuts. ToArray appends these bytes and
        /// ToArraNotFeedCut leaves them off.
        /// </summary>
        private static readonly byte[] FeedAndCut = { 0x1B, 0x64, 0x05, 0x1D, 0x56, 0x01 };

        [Fact]
        public void ReceiptBytesAreEscPosInCp949EndingWithFeedAndCut()
        {
            var builder = new PrintCommand("EPSON");
            builder.AlignCenter();
            builder.FontDouble();
            builder.PrintLine("가A");
            builder.AlignLeft();
            builder.FontNormal();
            builder.PrintLine(null);

            // FontDouble and FontNormal each emit GS ! n followed by ESC E 0. A font change
            // therefore always resets bold unless bold is set afterwards. PrintLine(null) emits
            // only the LF.
            byte[] body = Bytes(
                Init,
                new byte[] { 0x1B, 0x61, 0x01 },                       // ESC a 1
                new byte[] { 0x1D, 0x21, 0x11, 0x1B, 0x45, 0x00 },     // GS ! 0x11, ESC E 0
                new byte[] { 0xB0, 0xA1, 0x41, 0x0A },                 // "가A" LF
                new byte[] { 0x1B, 0x61, 0x00 },
                new byte[] { 0x1D, 0x21, 0x00, 0x1B, 0x45, 0x00 },
                new byte[] { 0x0A });

            Assert.Equal(Bytes(body, FeedAndCut), builder.ToArray());
            // 돈통 열기 등: 올림·절단 없이
            Assert.Equal(body, builder.ToArraNotFeedCut());
        }

        /// <summary>
        /// GS ! n takes 0x10 for double width and 0x01 for double height. The last case shows that
        /// an unknown fontsize such as 9 falls back to 0x00 while boldflag still sets ESC E 1.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0x00, 0)]   // 보통
        [InlineData(0, 1, 0x10, 0)]   // 가로 확대: 주문서는 21칸 배치로 바꾼다
        [InlineData(0, 2, 0x01, 0)]   // 세로 확대: 42칸 배치 그대로
        [InlineData(1, 3, 0x11, 1)]   // 가로·세로 확대, 굵게
        [InlineData(1, 9, 0x00, 1)]   // 모르는 크기는 보통
        public void PrintFormFontSettingsSelectSizeAndBold(int boldflag, int fontsize, byte size, byte bold)
        {
            var builder = new PrintCommand("SAM4S");
            ReceiptPrintHandler.SettingPrintCommandFontSize(builder, boldflag, fontsize);

            Assert.Equal(Bytes(Init, new byte[] { 0x1D, 0x21, size, 0x1B, 0x45, bold }), builder.ToArraNotFeedCut());
        }

        /// <summary>
        /// Widths are in CP949 bytes. For example, "가나" is 4 columns, so padding it to 6 adds two
        /// spaces, and "1,000" padded to 8 gets three leading spaces.
        /// </summary>
        [Fact]
        public void LinesArePaddedTo42ColumnsWithKoreanTakingTwo()
        {
            Assert.Equal("가나  ", StringHandler.RightPadPrintString("가나", 6));
            Assert.Equal("   1,000", StringHandler.LeftPadPrintString(StringHandler.ToPriceString(1000), 8));
            // 확장 완성형 글자(똠)도 2칸
            Assert.Equal(10, Columns(StringHandler.RightPadPrintString("똠양꿍", 10)));
            // 칸보다 긴 글은 그대로
            Assert.Equal("가나다", StringHandler.RightPadPrintString("가나다", 4));

            // The label goes on the left and the value on the right, with spaces between them up
            // to 42 columns: 17 + 17 + 8 here.
            string line = StringHandler.CenterPadPrintString("일회용 수저, 포크", "필요해요");
            Assert.Equal(42, Columns(line));
            Assert.StartsWith("일회용 수저, 포크 ", line);
            Assert.EndsWith(" 필요해요", line);

            // 한 줄에 안 들어가면 내용은 다음 줄 오른쪽 끝에
            string wrapped = StringHandler.CenterPadPrintString("사장님 요청사항", "문 앞에 두고 벨은 누르지 말아 주세요");
            // The label takes 15 columns and the request 36, which is more than 42 together. The
            // label therefore stays alone and the request is right-aligned on a second 42-column
            // line.
            string[] parts = wrapped.Split('\n');
            Assert.Equal("사장님 요청사항", parts[0]);
            Assert.Equal(42, Columns(parts[1]));
            Assert.EndsWith("주세요", parts[1]);
        }

        // 보관용·재출력 영수증의 결제 부분 (CallEndPrint → MakeReceiptPrint(item, 2) → MakeReceiptPaymentBody)
        [Fact]
        public void StoreCopyListsTheOrdersPaymentsWithinTheLine()
        {
            // The fourth payment belongs to another order code. SettingPrintData receives it
            // anyway, so the body must filter payments by the order's own code.
            var order = new Order { Ordercode = "20240105-01-00007", Ordertotalprice = 45000 };
            var payments = new List<OrderPayment>
            {
                new OrderPayment { Ordercode = order.Ordercode, Paymenttype = 0, Paymentprice = 10000, Getprice = 20000, Paymentconfirmdate = "", Paymentconfirmno = "" },
                new OrderPayment { Ordercode = order.Ordercode, Paymenttype = 1, Paymentprice = 30000, Paymentinstallment = 3,
                                   Paymentconfirmdate = "240105120000", Paymentconfirmno = "12345678", Cardname = "신한카드", Cardno = "9410-12**-****-****" },
                new OrderPayment { Ordercode = order.Ordercode, Paymenttype = 5, Paymentstring = "식권", Paymentprice = 5000 },
                // 다른 영수증의 결제는 찍지 않는다
                new OrderPayment { Ordercode = "20240105-01-00008", Paymenttype = 0, Paymentprice = 99000, Getprice = 99000 },
            };
            var handler = new ReceiptPrintHandler();
            handler.SettingPrintData(order, null, payments, null);

            var builder = new PrintCommand("EPSON");
            handler.MakeReceiptPaymentBody(builder);
            List<string> lines = Printed(builder.ToArraNotFeedCut());

            // Most payment rows come to 41 columns, e.g. 9 + 26 + "10,000"; only the '=' rules
            // fill all 42.
            Assert.All(lines, l => Assert.True(Columns(l) <= 42, "'" + l + "' is " + Columns(l) + " columns"));
            // Cash shows received and change (20,000 − 10,000 = 10,000). The card row adds
            // approval date, card, approval number and installments ("3개월"). Type 5 is labelled
            // with its Paymentstring.
            Assert.Equal(new[]
            {
                new string('=', 42),
                "현금매출 " + new string(' ', 26) + "10,000",
                "받은금액   : " + new string(' ', 22) + "20,000",
                "거스름돈   : " + new string(' ', 22) + "10,000",
                "신용카드 " + new string(' ', 26) + "30,000",
                "승인일자   : " + new string(' ', 16) + "240105120000",
                "카드번호   : 신한카드 9410-12**-****-****",
                "승인번호   : " + new string(' ', 20) + "12345678",
                "할부개월수 : " + new string(' ', 23) + "3개월",
                "식권" + new string(' ', 32) + "5,000",
                new string('=', 42),
            }, lines);
        }

        // 고객용 영수증의 결제 부분 (CallMakeReceiptPrintOne → MakeCustomerPrint → MakeCustomerPaymentBody): 카드 서명
        [Fact]
        public void CustomerReceiptPrintsTheCardSignatureAsAnImage()
        {
            // 8x2 서명: 윗줄 왼쪽 4점, 아랫줄 오른쪽 끝 1점
            byte[] bmp = Bmp24(8, 2, (x, y) => (y == 0 && x < 4) || (y == 1 && x == 7));
            var order = new Order { Ordercode = "20240105-01-00001", Ordertotalprice = 30000 };
            var card = new OrderPayment
            {
                Ordercode = order.Ordercode, Paymenttype = 2, Paymentprice = 30000, Paymentconfirmdate = "240105120000", Paymentconfirmno = "87654321",
                Cardname = "국민", Cardno = "1234-56**", SignData = BitConverter.ToString(bmp).Replace("-", "")
            };
            var handler = new ReceiptPrintHandler();
            handler.SettingPrintData(order, null, new List<OrderPayment> { card }, null);

            // The 8x2 bitmap packs into one byte per row with the leftmost dot as the MSB. Row 0,
            // with four left dots, becomes 0xF0, and row 1, with only x = 7 dark, becomes 0x01.
            byte[] epson = handler.MakeCustomerPaymentBody(new PrintCommand("EPSON"), card).ToArraNotFeedCut();
            // GS v 0: 한 줄 1바이트, 2줄, 왼쪽 점이 최상위 비트
            Assert.True(Contains(epson, new byte[] { 0x1D, 0x76, 0x30, 0x00, 1, 0, 2, 0, 0xF0, 0x01 }));

            // SAM4S output must use the column-based ESC * image mode instead of the GS v 0
            // raster.
            byte[] sam4s = handler.MakeCustomerPaymentBody(new PrintCommand("SAM4S"), card).ToArraNotFeedCut();
            // ESC * 33: 폭 8, 열마다 세로 24점(3바이트)
            byte[] band = new byte[24];
            // In ESC * 33 each column is three bytes with the top dot in the MSB of the first
            // byte. Row 0 gives 0x80 in columns 0-3, and row 1 gives 0x40 in column 7.
            for (int x = 0; x < 4; x++) band[x * 3] = 0x80;
            band[7 * 3] = 0x40;
            // ESC 3 24 sets 24-dot line spacing around the band, and ESC 2 restores default
            // spacing after the LF.
            Assert.True(Contains(sam4s, Bytes(new byte[] { 0x1B, 0x33, 24, 0x1B, 0x2A, 33, 8, 0 }, band, new byte[] { 0x0A, 0x1B, 0x32 })));
            Assert.False(Contains(sam4s, new byte[] { 0x1D, 0x76, 0x30 }));

            // 서명이 BMP가 아니면 그림 없이 영수증은 그대로
            card.SignData = "00FF";
            List<string> lines = Printed(handler.MakeCustomerPaymentBody(new PrintCommand("EPSON"), card).ToArraNotFeedCut());
            Assert.Equal("전자서명 : ", lines[lines.Count - 2]);

            // 다른 영수증의 결제면 아무것도 찍지 않는다
            card.Ordercode = "20240105-01-00002";
            // A payment whose order code differs from the one set in SettingPrintData yields
            // nothing but the builder's initial ESC @.
            Assert.Equal(Init, handler.MakeCustomerPaymentBody(new PrintCommand("EPSON"), card).ToArraNotFeedCut());
        }

        // 배달 주문의 라이더 확인용 (PosMain.MakeRiderSheetPrint → CallMakeRiderSheetPrint → MakeRiderSheetPrint)
        [Fact]
        public void RiderSheetOfADeliveryOrder()
        {
            var menuOrder = new MenuOrder
            {
                OrderSeq = "A1234",
                OrderType = 2,
                ToTalPrice = 23000,
                ToOwner = "",
                Rider = new DeliveryInfo { SpoonFlag = 1, ToRider = "조심히 와주세요" }
            };

            byte[] data = new ReceiptPrintHandler().MakeRiderSheetPrint(menuOrder, new PrinterItem { PrinterCommand = "EPSON" }).data;

            // The order number is printed at double width and height (GS ! 0x11) right before its
            // LF.
            Assert.True(Contains(data, Bytes(new byte[] { 0x1D, 0x21, 0x11, 0x1B, 0x45, 0x00 }, Cp949.GetBytes("A1234\n"))));
            Assert.Equal(FeedAndCut, data.Skip(data.Length - FeedAndCut.Length).ToArray());
            List<string> lines = Printed(data);
            Assert.All(lines, l => Assert.True(Columns(l) <= 42, "'" + l + "' is " + Columns(l) + " columns"));
            // Each of these rows fills exactly 42 columns, e.g. 9 + 27 + "23,000" (6). The empty
            // ToOwner produces no owner-request row.
            Assert.Contains("결제금액 " + new string(' ', 27) + "23,000", lines);
            Assert.Contains("일회용 수저, 포크" + new string(' ', 17) + "필요해요", lines);
            Assert.Contains("배달원 요청사항" + new string(' ', 12) + "조심히 와주세요", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("사장님 요청사항"));

            // 라이더 정보가 없는 주문도 찍히고, 수저는 "괜찮아요"
            menuOrder.Rider = null;
            // With no DeliveryInfo the sheet still prints, and the spoon row falls back to "괜찮아요".
            Assert.Contains("일회용 수저, 포크" + new string(' ', 17) + "괜찮아요", Printed(new ReceiptPrintHandler().MakeRiderSheetPrint(menuOrder, new PrinterItem { PrinterCommand = "EPSON" }).data));
        }

        // 돈통: 프린터에 연결된 돈통(TestDrawerKick)과 돈통 포트(CashDrawerKick) 모두 ESC p 0 (2번 핀), 올림·절단 없이
        [Fact]
        public void DrawerKickOpensPinTwoWithoutFeedOrCut()
        {
            // ESC p 0 t1 t2 pulses drawer pin 2, with the last two bytes as the on and off pulse
            // times.
            byte[] kick = { 0x1B, 0x70, 0x00, 0x19, 0xFA };

            Assert.Equal(Bytes(Init, kick), ReceiptPrintHandler.TestDrawerKick(new PrinterItem { PrinterCommand = "SAM4S" }).data);
            // The drawer-port path inserts ESC = 1, which selects the printer as the target
            // device, before the same kick bytes.
            Assert.Equal(Bytes(Init, new byte[] { 0x1B, 0x3D, 0x01 }, kick), ReceiptPrintHandler.CashDrawerKick());
        }

        // 출력물 설정: 영수증·주문서 코드는 PrintformList[0..8]를 번호로 읽는다 (PosMain.PrintformList = GetPrintFormsInfoAll())
        [Fact]
        public void PrintFormRowsComeInTheOrderTheReceiptCodeReadsThem()
        {
            SQLite db = PosDatabase.Fresh();

            List<PrintForm> forms = db.DaoPrintForm.GetPrintFormsInfoAll();

            // A fresh database holds exactly nine print forms with seq 1..9 in this order. Receipt
            // code reads PrintformList by index, so inserting or reordering rows would shift every
            // meaning listed below.
            Assert.Equal(Enumerable.Range(1, 9), forms.Select(f => f.Printformseq));
            // [0] 영수증 품목, [1] 원산지, [2..5] 주문서 주문일시/테이블/품목/요청, [6] 고객영수증 출력 방식, [7] 카드전표, [8] 보관용
            Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 0, 0, 0 }, forms.Select(f => f.Printformtype));
            Assert.Equal(new[] { 0, 4, 1, 2, 0, 3, 5, 6, 7 }, forms.Select(f => f.Printformdetailtype));
            // 고객영수증은 묻지 않고 출력 (Fontsize != 0), 카드전표·보관용은 출력
            Assert.Equal(2, forms[6].Fontsize);
            Assert.Equal(1, forms[7].Useflag);
            Assert.Equal(1, forms[8].Useflag);

            // 설정 화면의 저장(UpdatePrintFormData)은 그 줄만 바꾸고 순서는 그대로
            PrintForm storeCopy = forms[8];
            // Only the store-copy row (index 8) is disabled. The following asserts check that its
            // neighbour keeps Useflag 1 and that row order survives the update.
            storeCopy.Useflag = 0;
            db.DaoPrintForm.UpdatePrintFormData(storeCopy);
            forms = db.DaoPrintForm.GetPrintFormsInfoAll();
            Assert.Equal(Enumerable.Range(1, 9), forms.Select(f => f.Printformseq));
            Assert.Equal(0, forms[8].Useflag);
            Assert.Equal(1, forms[7].Useflag);
        }

        // 영수증 조회 (UCOrder_ReceiptSearch): 하루 목록, 영수증번호·승인번호 검색, 선택한 영수증의 결제, 결제수단 합계
        [Fact]
        public void ReceiptSearchFindsAReceiptByDateNumberAndApprovalNumber()
        {
            SQLite db = PosDatabase.Fresh();
            const string saledate = "20240105";

            // 카드 30,000 + 현금 10,000
            int order = AddOrder(db, saledate + "-01-00001", 40000);
            db.DaoOrderPayment.InsertOrderPaymentData(order, saledate + "-01-00001", 1, "", 30000, 0, "11112222", "240105120000", 0, "", "",
                "00000", "점주", "신한", "9410-12**", 1, "", "CAT1", "01", "2024-01-05 12:00:00");
            db.DaoOrderPayment.InsertOrderPaymentData(order, saledate + "-01-00001", 0, "", 10000, 0, "", "", 10000, "", "",
                "00000", "점주", "", "", 1, "", "", "", "2024-01-05 12:00:00");
            // 다른 날, 같은 날 다른 영수증
            AddOrder(db, "20240104-01-00009", 5000);
            AddOrder(db, saledate + "-01-00002", 7000);

            // 하루 목록: 그날 영수증만, 최근 것부터
            var day = db.DaoOrder.GetReceiptSummaryList(saledate);
            Assert.Equal(new[] { "20240105-01-00002", "20240105-01-00001" }, day.Select(r => r.ReceiptNo));
            // Seq numbers the day list from the newest receipt, so 00002 gets 1 and 00001 gets 2.
            Assert.Equal(new[] { 1, 2 }, day.Select(r => r.Seq));

            // 영수증번호, 승인번호 (다른 날에는 없다)
            Assert.Equal(new[] { "ori:20240105-01-00001" }, db.DaoOrder.GetReceiptSummaryOrderCode(saledate + "-01-00001").Select(r => r.RowType + ":" + r.ReceiptNo));
            Assert.Equal(new[] { "ori:20240105-01-00001" }, db.DaoOrder.GetReceiptSummaryApprovenum(saledate, "11112222").Select(r => r.RowType + ":" + r.ReceiptNo));
            // Approval-number search is limited to the given sale date, so the same number under
            // 20240104 finds nothing.
            Assert.Empty(db.DaoOrder.GetReceiptSummaryApprovenum("20240104", "11112222"));

            // 선택한 영수증의 결제
            Assert.Equal(new[] { "ori:30000:1", "ori:10000:1" },
                db.DaoOrderPayment.GetOrderPaymentAllListOrdercode(saledate + "-01-00001").Select(p => p.Rowtype + ":" + p.Paymentprice + ":" + p.Status));

            // 목록의 결제수단 합계 (vw_receiptsummary)
            var sums = db.DaoReceiptSummary.GetReceiptSummarylist(saledate).ToDictionary(s => s.Ordercode);
            // The summary view splits the order's total by payment type into card and cash.
            Assert.Equal(new[] { 30000, 10000 }, new[] { sums[saledate + "-01-00001"].Cardsale, sums[saledate + "-01-00001"].Cashsale });
            Assert.False(sums.ContainsKey("20240104-01-00009"));
        }

        private static int AddOrder(SQLite db, string ordercode, int total)
        {
            // Characters from index 12 on are the running number after "yyyyMMdd-NN-". For
            // example, "20240105-01-00001" gives 1 and "20240104-01-00009" gives 9.
            int ordersort = int.Parse(ordercode.Substring(12));
            int orderseq = db.DaoOrder.InsertOrderData(1, "PS00001", ordersort, ordercode, "2024-01-05 12:00:00", "", "", "", "", total,
                "00000", "점주", 1, 0, "", 0, 0, "");
            // Each order gets one product line whose amount equals the order total.
            db.DaoOrderProduct.InsertOrderProductData(orderseq, ordercode, "C1", "P1", "아메리카노", total, 1, total, 0, 1, "", 1);
            return orderseq;
        }

        // 한 줄의 칸 수 = 프린터로 가는 CP949 바이트 수
        private static int Columns(string line)
        {
            // Korean characters, including extended ones such as 똠, take two bytes and ASCII takes
            // one, which matches the printer's column count.
            return Cp949.GetByteCount(line);
        }

        // 출력 바이트에서 명령(ESC @, ESC a n, ESC E n, ESC d n, GS ! n, GS V n)을 빼고 줄 단위 글로
        private static List<string> Printed(byte[] data)
        {
            var lines = new List<string>();
            var line = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (b == 0x1B || b == 0x1D)
                {
                    // ESC @ is two bytes and every other command is taken to be three bytes
                    // (ESC/GS, code, one argument). Input must therefore contain only the commands
                    // listed above; image commands would leave their parameters in the text.
                    i += data[i + 1] == 0x40 ? 1 : 2;
                }
                else if (b == 0x0A)
                {
                    // Only LF ends a line, so bytes after the last LF are not returned. For
                    // example, Init, then ESC a 1, then "가A" LF yields the single line "가A".
                    lines.Add(Cp949.GetString(line.ToArray()));
                    line.Clear();
                }
                else
                {
                    line.Add(b);
                }
            }
            return lines;
        }

        private static byte[] Bytes(params byte[][] parts)
        {
            // Byte arrays are joined in argument order, so expected sequences read left to right
            // as they are sent.
            return parts.SelectMany(p => p).ToArray();
        }

        private static bool Contains(byte[] data, byte[] part)
        {
            // The search tries each start offset where the part still fits. It returns false when
            // the part is longer than the data and true at once for an empty part.
            for (int i = 0; i + part.Length <= data.Length; i++)
            {
                if (data.Skip(i).Take(part.Length).SequenceEqual(part)) return true;
            }
            return false;
        }

        // 24비트 BMP (아래 줄부터), dark(x, y)인 점은 검정
        private static byte[] Bmp24(int width, int height, Func<int, int, bool> dark)
        {
            // BMP rows are padded to a multiple of four bytes. Width 8 gives 24 bytes unchanged,
            // and width 5 gives 15 rounded up to 16.
            int stride = (width * 3 + 3) / 4 * 4;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)'B'); writer.Write((byte)'M');
                // The file header holds the total size, reserved zero, and pixel data offset 54: a
                // 14-byte file header plus a 40-byte info header.
                writer.Write(54 + stride * height); writer.Write(0); writer.Write(54);
                writer.Write(40); writer.Write(width); writer.Write(height);
                writer.Write((short)1); writer.Write((short)24);
                // Compression 0 is uncompressed RGB. After it come the image size, then zero
                // resolution and palette counts.
                writer.Write(0); writer.Write(stride * height); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
                // The positive height means rows are stored bottom-up, so y runs from height - 1
                // down to 0.
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        byte c = dark(x, y) ? (byte)0 : (byte)255;
                        // Equal blue, green and red bytes make each pixel black (0) or white
                        // (255).
                        writer.Write(c); writer.Write(c); writer.Write(c);
                    }
                    for (int p = width * 3; p < stride; p++) writer.Write((byte)0);
                }
                return stream.ToArray();
            }
        }
    }
}
