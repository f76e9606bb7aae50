/*
 * Builds a fixed test slip with PrintCommand that shows the port, speed and command type being
 * tried, plus sample Korean, Latin and digit text. It writes the slip straight to the serial port
 * and waits for the output buffer to empty before closing. Any failure, from a missing port to a
 * write timeout, is only logged, so the caller gets no result.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using Veldevel.Common;

namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 프린터 설정 화면의 테스트 출력: 저장 전의 포트·속도·명령어로 시험 영수증을 시리얼 포트에 바로 쓴다.
    /// </summary>
    public class PrintManager
    {
        // 시리얼 버퍼가 다 나갈 때까지 기다리는 최대 시간
        private const int WriteWaitMilliseconds = 3000;

        public void PrintDataTest(string port, int baudrate, string printerCommand)
        {
            var builder = new PrintCommand(printerCommand);
            builder.AlignCenter();
            builder.FontDouble();
            builder.PrintLine("프린터 테스트");
            builder.FontNormal();
            builder.AlignLeft();
            builder.PrintLine("==========================================");
            // A label padded to 20 columns and a value right-aligned in 22 make up the 42-column
            // line width.
            builder.PrintLine(StringHandler.RightPadPrintString("포트", 20) + StringHandler.LeftPadPrintString(port, 22));
            builder.PrintLine(StringHandler.RightPadPrintString("통신속도", 20) + StringHandler.LeftPadPrintString(baudrate.ToString(), 22));
            builder.PrintLine(StringHandler.RightPadPrintString("명령어", 20) + StringHandler.LeftPadPrintString(printerCommand, 22));
            builder.PrintLine("------------------------------------------");
            builder.PrintLine("가나다라마바사 ABCDEFG 1 2 3 4 5 6 7 8 9 0");
            builder.PrintLine("==========================================");
            builder.PrintLine("출력일시 : " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            // ToArray appends the paper feed and partial cut after the slip.
            var prints = new Prints { format = PrintFormat.TEST, data = builder.ToArray() };

            try
            {
                // The port is opened at the chosen speed with 8 data bits, no parity and one stop
                // bit, without handshaking.
                using (var serial = new SerialPort(port, baudrate, Parity.None, 8, StopBits.One))
                {
                    serial.Handshake = Handshake.None;
                    serial.RtsEnable = true;
                    serial.DtrEnable = true;
                    serial.WriteTimeout = WriteWaitMilliseconds;

                    MakeLog.consoleLog("@@@ Test print : " + port + " " + baudrate + " " + printerCommand);
                    serial.Open();
                    serial.Write(prints.data, 0, prints.data.Length);

                    // 닫기 전에 보낼 바이트가 다 나가기를 기다린다
                    var watch = Stopwatch.StartNew();
                    // Polls every 20 ms and gives up after 3 seconds, so a stalled printer still
                    // lets the port close.
                    while (serial.BytesToWrite > 0 && watch.ElapsedMilliseconds < WriteWaitMilliseconds)
                    {
                        Thread.Sleep(20);
                    }
                    serial.Close();
                }
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog("@@@ Test print failed : " + ex.Message);
            }
        }
    }
}
