using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;

namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 프린터·돈통·CAT 등록 화면의 선택 목록: 이 PC의 시리얼 포트, 통신속도(BaudRate), 명령어 종류, VAN사.
    /// 화면에서 이미 쓰는 포트를 빼므로 부를 때마다 새 목록을 돌려준다.
    /// </summary>
    public static class PrinterUtil
    {
        /// <summary>프린터·돈통 포트: 이 PC에 있는 시리얼 포트 (COM2, COM10 순)</summary>
        public static ObservableCollection<string> getPorts()
        {
            return new ObservableCollection<string>(SerialPortNames());
        }

        /// <summary>CAT(카드단말기) 포트: 이 PC에 있는 시리얼 포트</summary>
        public static ObservableCollection<string> getCATPorts()
        {
            return new ObservableCollection<string>(SerialPortNames());
        }

        /// <summary>통신속도: 2400 ~ 115200</summary>
        public static ObservableCollection<string> getBaudRates()
        {
            return new ObservableCollection<string>(
                Enum.GetValues(typeof(BaudRate)).Cast<BaudRate>().Select(rate => ((int)rate).ToString()));
        }

        /// <summary>프린터 명령어 종류: EPSON, SAM4S</summary>
        public static ObservableCollection<string> getPrinterCommands()
        {
            return new ObservableCollection<string>(Enum.GetNames(typeof(PrinterCommand)));
        }

        /// <summary>VAN사: NICE, SMARTRO</summary>
        public static ObservableCollection<string> getVANType()
        {
            return new ObservableCollection<string>(Enum.GetNames(typeof(VANType)));
        }

        // 포트 이름의 번호 순 (COM2가 COM10보다 앞)
        private static string[] SerialPortNames()
        {
            return SerialPort.GetPortNames()
                .Distinct()
                .OrderBy(name => Regex.Replace(name, @"\d+$", string.Empty))
                .ThenBy(name =>
                {
                    Match number = Regex.Match(name, @"\d+$");
                    return number.Success ? int.Parse(number.Value) : -1;
                })
                .ToArray();
        }
    }
}
