/*
 * Holds the current POS and merchant state in one object. Registration and personal settings come
 * from the config file, and session, version, membership and notice values come from the login
 * response. DeviceID is computed once when the object is created, from the network adapters or the
 * machine name.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace EVTELIN.Items
{
    /// <summary>
    /// 이 포스와 가맹점의 현재 정보 (Util.PosInfo). 설정(ConfigUtil)과 로그인 응답(Login_Res)으로 채운다.
    /// </summary>
    internal class PosInfo
    {
        // 등록 정보 (설정 파일)
        public string FixedCode { get; set; }
        public bool IsRegistered { get; set; }

        // 이 PC의 기기 식별자: 켜져 있는 첫 네트워크 카드의 MAC 주소
        public string DeviceID { get; } = GetDeviceID();

        // 개인 설정 (설정 파일)
        public bool IsOskAvailable { get; set; }
        /// <summary>
        /// This default is used unless the config gives a positive number; ConfigUtil leaves it in
        /// place otherwise.
        /// </summary>
        public double SessionExtensionTickMinute { get; set; } = 59; // PosMain.SESSION_EXTENSION_TICKMINUTE

        // 로그인 응답
        public string SessionID { get; set; }
        public string EncKey { get; set; }
        public string LatestVersion { get; set; }
        public string MmbsType { get; set; }
        public string TotalPosCnt { get; set; }
        public string TotalAppPosCnt { get; set; }
        public bool IsSmartOrderMerchant { get; set; }
        public string payType { get; set; }
        public string qrString { get; set; }

        // 가맹점
        public int affSeq { get; set; }
        public string affName { get; set; }
        public string affAddr { get; set; }
        public string affTelNo { get; set; }
        public string affOwName { get; set; }
        public string AffNo { get; set; }
        public string Bizno { get; set; }

        // 공지
        public string isNotice { get; set; }
        public string noticeSeq { get; set; }
        public string popContent { get; set; }

        // 멤버스: 적립금 (mmbsType "P")
        public double PointSaveRate { get; set; }
        public int MinUsePoint { get; set; }
        public int PointExpDay { get; set; }

        // 멤버스: 스탬프 (mmbsType "S")
        public string StampSaveType { get; set; }
        public string StampIssueType { get; set; }
        public int StampSaveConValue { get; set; }
        public int StampCompCnt { get; set; }

        /// <summary>
        /// Skips loopback adapters and adapters without a MAC. Sorting by Up descending puts
        /// running adapters first, so a down adapter is used only when none is up. The address is
        /// returned as hex digits without separators.
        /// </summary>
        private static string GetDeviceID()
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0)
                    .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                    .FirstOrDefault();
                if (nic != null)
                    return nic.GetPhysicalAddress().ToString();
            }
            catch (NetworkInformationException)
            {
            }
            // Fallback when no adapter qualifies or the adapter query throws
            // NetworkInformationException.
            return System.Environment.MachineName;
        }
    }
}
