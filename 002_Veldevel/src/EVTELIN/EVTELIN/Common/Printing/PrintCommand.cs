/*
 * Builds the byte stream for one printed slip. The constructor starts with a printer reset, each
 * method appends an ESC/POS command or CP949-encoded text in call order, and ToArray adds the
 * paper feed and cut at the end. ImageCommand decodes an uncompressed BMP into a black-and-white
 * dot grid through ReadBmp and sends it in the format chosen by the printer command type. Font and
 * alignment settings stay in effect on the printer until the next such call, so callers set them
 * before the lines they affect.
 */
using System;
using System.IO;

namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 영수증·주문서 한 장의 ESC/POS 명령을 쌓는 빌더 (ByteArrayBuilder 위에).
    /// 글자는 한글 코드(CP949)로 보내고, 서명 그림은 EPSON은 래스터(GS v 0), SAM4S는 비트 이미지(ESC *)로 보낸다.
    /// </summary>
    public class PrintCommand
    {
        private const byte ESC = 0x1B;
        private const byte GS = 0x1D;
        private const byte LF = 0x0A;

        private readonly ByteArrayBuilder builder = new ByteArrayBuilder();
        private readonly PrinterCommand printerCommand;

        /// <param name="printerCommand">tbl_printer의 명령어 종류 "EPSON" / "SAM4S"</param>
        public PrintCommand(string printerCommand)
        {
            PrinterCommand command;
            // Parsing ignores case, so "sam4s" selects SAM4S; null, empty or unknown names fall
            // back to EPSON.
            this.printerCommand = Enum.TryParse(printerCommand, true, out command) ? command : PrinterCommand.EPSON;

            builder.Append(new byte[] { ESC, 0x40 });   // 프린터 초기화
        }

        /// <summary>한 줄 출력 (null이면 빈 줄)</summary>
        public void PrintLine(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                builder.Append(StringHandler.PrintEncoding.GetBytes(text));
            }
            // Text containing "\n", such as CenterPadPrintString output, encodes to the same
            // line-feed byte, so it prints as two lines.
            builder.Append(LF);
        }

        public void AlignLeft()
        {
            builder.Append(new byte[] { ESC, 0x61, 0x00 });
        }

        public void AlignCenter()
        {
            builder.Append(new byte[] { ESC, 0x61, 0x01 });
        }

        // 글자 크기(GS !: 한글·영문 모두)와 굵게(ESC E)를 함께 지정
        public void FontNormal() { SetFont(0x00, false); }
        /// <summary>
        /// In the GS ! size byte the high nibble sets width and the low nibble sets height, so 0x10
        /// doubles width, 0x01 doubles height and 0x11 doubles both.
        /// </summary>
        public void FontWidth() { SetFont(0x10, false); }
        public void FontHigh() { SetFont(0x01, false); }
        public void FontDouble() { SetFont(0x11, false); }
        public void FontBold() { SetFont(0x00, true); }
        public void FontWidthBold() { SetFont(0x10, true); }
        public void FontHighBold() { SetFont(0x01, true); }
        public void FontDoubleBold() { SetFont(0x11, true); }

        /// <summary>프린터에 연결된 돈통 열기 (2번 핀, 50ms/500ms)</summary>
        public void DrawerKick()
        {
            builder.Append(new byte[] { ESC, 0x70, 0x00, 0x19, 0xFA });
        }

        /// <summary>BMP 파일(서명 등)을 흑백 점으로 출력. BMP가 아니면 InvalidDataException</summary>
        public void ImageCommand(byte[] bmp)
        {
            int width, height;
            bool[] dots = ReadBmp(bmp, out width, out height);

            // Any command type other than SAM4S, including the EPSON fallback, uses raster output.
            if (printerCommand == PrinterCommand.SAM4S)
            {
                AppendBitImage(dots, width, height);
            }
            else
            {
                AppendRaster(dots, width, height);
            }
        }

        /// <summary>용지를 올리고 자르는 명령까지 붙인 바이트</summary>
        public byte[] ToArray()
        {
            using (var result = new ByteArrayBuilder())
            {
                result.Append(builder.ToArray());
                result.Append(new byte[] { ESC, 0x64, 0x05 });  // 5줄 올림 (칼날 위치까지)
                result.Append(new byte[] { GS, 0x56, 0x01 });   // 부분 절단
                return result.ToArray();
            }
        }

        /// <summary>용지 올림·절단 없이 (돈통 열기 등)</summary>
        public byte[] ToArraNotFeedCut()
        {
            return builder.ToArray();
        }

        private void SetFont(byte size, bool bold)
        {
            // Both commands are sent on every call, so a call such as FontDouble also turns bold
            // off.
            builder.Append(new byte[] { GS, 0x21, size });
            builder.Append(new byte[] { ESC, 0x45, (byte)(bold ? 1 : 0) });
        }

        // GS v 0: 한 줄에 (width+7)/8 바이트, 왼쪽 점이 최상위 비트
        private void AppendRaster(bool[] dots, int width, int height)
        {
            // Rows are padded to whole bytes. Width 100 gives rowBytes 13, and the 4 unused bits
            // at the end of each row stay 0 (white).
            int rowBytes = (width + 7) / 8;
            // Bytes per row and height are sent as 16-bit values, low byte first.
            builder.Append(new byte[] { GS, 0x76, 0x30, 0x00, (byte)(rowBytes % 256), (byte)(rowBytes / 256), (byte)(height % 256), (byte)(height / 256) });

            byte[] data = new byte[rowBytes * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (dots[y * width + x])
                    {
                        // For example, x = 9 sets bit 0x40 of byte 1 in its row.
                        data[y * rowBytes + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            builder.Append(data);
        }

        // ESC * 33: 24점 높이 띠마다 세로 3바이트씩, 띠 사이 간격 없이 (ESC 3 24), 끝나면 기본 줄간격 (ESC 2)
        private void AppendBitImage(bool[] dots, int width, int height)
        {
            builder.Append(new byte[] { ESC, 0x33, 24 });
            // Height is covered in 24-dot bands. Height 50 gives bands starting at 0, 24 and 48,
            // and the last band has only rows 48 and 49; rows past the image stay white.
            for (int top = 0; top < height; top += 24)
            {
                // Mode 33 is 24-dot double density, and the dot count per band is the image width
                // sent as a low and a high byte.
                builder.Append(new byte[] { ESC, 0x2A, 33, (byte)(width % 256), (byte)(width / 256) });

                byte[] band = new byte[width * 3];
                for (int x = 0; x < width; x++)
                {
                    for (int k = 0; k < 24; k++)
                    {
                        int y = top + k;
                        if (y < height && dots[y * width + x])
                        {
                            // Each column takes 3 bytes, top dot first; k = 10 goes to byte x*3+1
                            // with mask 0x20.
                            band[x * 3 + k / 8] |= (byte)(0x80 >> (k % 8));
                        }
                    }
                }
                builder.Append(band);
                builder.Append(LF);
            }
            builder.Append(new byte[] { ESC, 0x32 });
        }

        // 압축 없는 BMP(1/4/8/24/32비트)를 위에서 아래, 왼쪽에서 오른쪽 순서의 점(true = 검정)으로
        private static bool[] ReadBmp(byte[] bmp, out int width, out int height)
        {
            // 54 bytes is the 14-byte file header plus the 40-byte info header, the minimum needed
            // to read the fields below.
            if (bmp == null || bmp.Length < 54 || bmp[0] != 'B' || bmp[1] != 'M')
            {
                throw new InvalidDataException("BMP 데이터가 아닙니다.");
            }

            int dataOffset = BitConverter.ToInt32(bmp, 10);
            int headerSize = BitConverter.ToInt32(bmp, 14);
            width = BitConverter.ToInt32(bmp, 18);
            int rawHeight = BitConverter.ToInt32(bmp, 22);
            int bitCount = BitConverter.ToInt16(bmp, 28);
            int compression = BitConverter.ToInt32(bmp, 30);
            int colorsUsed = BitConverter.ToInt32(bmp, 46);

            // A negative height marks a top-down BMP. A positive one stores rows bottom-up, which
            // the row calculation below reverses.
            bool topDown = rawHeight < 0;
            height = Math.Abs(rawHeight);

            // Bitfields compression (3) is accepted only for 32-bit images, where pixels are still
            // read as blue, green and red bytes.
            if (width <= 0 || height == 0 || !(compression == 0 || (compression == 3 && bitCount == 32))
                || (bitCount != 1 && bitCount != 4 && bitCount != 8 && bitCount != 24 && bitCount != 32))
            {
                throw new InvalidDataException("지원하지 않는 BMP 형식입니다.");
            }

            // 팔레트 색마다 검정인지
            bool[] paletteDark = null;
            if (bitCount <= 8)
            {
                // With colorsUsed 0 the palette has 2^bitCount entries, e.g. 256 for 8-bit.
                // Entries are 4 bytes (blue, green, red, reserved) right after the info header.
                int count = colorsUsed > 0 ? colorsUsed : 1 << bitCount;
                paletteDark = new bool[count];
                int paletteOffset = 14 + headerSize;
                for (int i = 0; i < count; i++)
                {
                    int p = paletteOffset + i * 4;
                    paletteDark[i] = IsDark(bmp[p + 2], bmp[p + 1], bmp[p]);
                }
            }

            // Rows are padded to 4 bytes. Width 100 at 24 bits gives (2400+31)/32*4 = 300 bytes,
            // and at 1 bit it gives 16.
            int stride = (width * bitCount + 31) / 32 * 4;
            // The long cast keeps the size check from overflowing int for large dimensions.
            if (dataOffset + (long)stride * height > bmp.Length)
            {
                throw new InvalidDataException("BMP 데이터가 잘렸습니다.");
            }

            bool[] dots = new bool[width * height];
            for (int y = 0; y < height; y++)
            {
                // In a bottom-up file, output row 0 comes from the last stored row.
                int row = dataOffset + (topDown ? y : height - 1 - y) * stride;
                for (int x = 0; x < width; x++)
                {
                    bool dark;
                    switch (bitCount)
                    {
                        case 1:
                            // In 1- and 4-bit rows the leftmost pixel is in the high bits of each
                            // byte.
                            dark = paletteDark[(bmp[row + x / 8] >> (7 - x % 8)) & 0x01];
                            break;
                        case 4:
                            dark = paletteDark[(bmp[row + x / 2] >> (x % 2 == 0 ? 4 : 0)) & 0x0F];
                            break;
                        case 8:
                            dark = paletteDark[bmp[row + x]];
                            break;
                        default:
                            int p = row + x * (bitCount / 8);
                            dark = IsDark(bmp[p + 2], bmp[p + 1], bmp[p]);
                            break;
                    }
                    dots[y * width + x] = dark;
                }
            }
            return dots;
        }

        private static bool IsDark(byte r, byte g, byte b)
        {
            // Weighted brightness 0..255 (0.299 R + 0.587 G + 0.114 B). Gray 128,128,128 gives 128
            // and prints white, while 127,127,127 gives 127 and prints black.
            return (r * 299 + g * 587 + b * 114) / 1000 < 128;
        }
    }
}
