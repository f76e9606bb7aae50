using EVTELIN.Items;
using System.Configuration;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 포스 설정 읽기/쓰기. 프로그램 설정 파일(Veldevel.exe.config)의 appSettings에 CONFIG_KEY 이름으로 둔다.
    /// </summary>
    internal static class ConfigUtil
    {
        /// <summary>설정값. 없으면 빈 문자열</summary>
        public static string LoadConfig(CONFIG_KEY key)
        {
            return ConfigurationManager.AppSettings[key.ToString()] ?? string.Empty;
        }

        public static void SaveConfig(CONFIG_KEY key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            if (settings[key.ToString()] == null)
                settings.Add(key.ToString(), value);
            else
                settings[key.ToString()].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>이 포스의 개인 설정(화상 키패드, 세션 연장 주기)을 Util.PosInfo에 싣는다. PosInfo가 없으면 만든다.</summary>
        public static void LoadPersonalizationPosSettings()
        {
            if (Util.PosInfo == null)
                Util.PosInfo = new PosInfo();

            Util.PosInfo.IsOskAvailable = LoadConfig(CONFIG_KEY.oskAvailable) == "Y";

            if (double.TryParse(LoadConfig(CONFIG_KEY.sessionExtensionTickMinute), out double tickMinute) && tickMinute > 0)
                Util.PosInfo.SessionExtensionTickMinute = tickMinute;
        }
    }
}
