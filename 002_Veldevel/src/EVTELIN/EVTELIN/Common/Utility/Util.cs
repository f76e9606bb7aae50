/*
 * Static helpers shared across the application. They format dates, phone numbers and amounts for
 * display, and build the user agent string and a time-based encrypted app ID. They turn JSON
 * "cause" payloads into message suffixes, and they shut the program down for updates or logout
 * through the main PosMain window. init must run before UserAgent or DateTypeList are read, since
 * both stay null until then. The public static fields and properties are process-wide mutable
 * state that nothing here synchronizes.
 */
using log4net;
using Veldevel;
using Veldevel.Globalization;
using Veldevel.Views.Popups;
using Newtonsoft.Json;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common.DllApi;
using EVTELIN.Common.Printing;
using EVTELIN.Items;
using Sentry;
using System;
using System.Collections.Generic;
using System.Deployment.Application;
using System.Diagnostics;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;

namespace EVTELIN.Common.Utility
{
    internal class Util
    {
        /// <summary>
        /// One logger keyed to this class; both consoleLog overloads write through it.
        /// </summary>
        private static ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        public static bool isRestarted = false;

        public static string TempPrice = "";

        public static string installmentTemp = "";

        public static bool justLogon = true;

        public static List<DateTypeItem> DateTypeList;

        public static string UserAgent { get; private set; }

        internal static PosInfo PosInfo { get; set; }
        internal static string SESSIONID { get; set; }

        public static PrintManager printManager = new PrintManager();

        public static void init()
        {
            ConfigUtil.LoadPersonalizationPosSettings();
            // Each entry's DateTypeString matches one of the patterns ConvertToDateString picks by
            // length: 8, 6 and 4 characters.
            DateTypeList = new List<DateTypeItem>
            {
                new DateTypeItem
                {
                    DateType = "D",
                    Value = Message.CAPTION_DATETYPE_D,
                    DateTypeString = "yyyyMMdd"
                },
                new DateTypeItem
                {
                    DateType = "M",
                    Value = Message.CAPTION_DATETYPE_M,
                    DateTypeString = "yyyyMM"
                },
                new DateTypeItem
                {
                    DateType = "Y",
                    Value = Message.CAPTION_DATETYPE_Y,
                    DateTypeString = "yyyy"
                }
            };
            // Calls getVersion, so the reported version has any leading "0." already stripped.
            UserAgent = string.Format("vendor.example veldevel_pc/{0} (windows/{1}) PC", getVersion(), Environment.OSVersion.Platform.ToString() + Environment.OSVersion.Version.ToString());
        }

        public static string getAppID()
        {
            // The quoted letters M, O, D, N and P are literal separators between the date and time
            // fields, giving a 2-digit seconds value at the end; the plain string is then passed
            // to EncUtill for RSA encryption.
            string appidPlain = System.DateTime.Now.ToString("yyyy'M'MM'O'dd'D'HH'N'mm'P'ss");
            return EncUtill.getRSAEncStringByChilkat(appidPlain);
        }

        public static string getVersion()
        {
            string version;
            try
            {
                // CurrentDeployment throws when the application was not ClickOnce-deployed, and
                // the catch falls back to the assembly version.
                version = ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            } catch(Exception)
            {
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            
            if (version.StartsWith("0."))
            {
                version = version.Substring(2);
            }
            return version;
        }

        public static void doUpdate(Window parent = null)
        {
            try
            {
                // KillProgram is reached only if Process.Start did not throw, so a failed launch
                // shows a popup and keeps the program running.
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Updater.exe");
                ((PosMain)Application.Current.MainWindow).KillProgram();
            }
            catch (Exception e)
            {
                CommonPopup.ShowFail(e.Message, parent, null);
            }
        }

        public static void consoleLog(string msg)
        {
            Log.Debug(msg);
        }

        public static void consoleLog(Exception msg)
        {
            Log.Error(msg.Message, msg);
        }

        /// <summary>
        /// yyyyMMddHHmm 형식의 문자열을 받아서 yyyy.MM.dd HH:mm 형식의 문자열 반환
        /// </summary>
        /// <param name="source">yyyyMMddHHmm 형식의 날짜 문자열</param>
        public static string ConvertToDateString(string source)
        {
            // Strings of any other length come back unchanged; a 12-character string that is not a
            // valid date makes ParseExact throw FormatException.
            if(source.Length != 12)
            {
                return source;
            }
            return DateTime.ParseExact(source, "yyyyMMddHHmm", null).ToString("yyyy.MM.dd HH:mm");
        }

        public static string ConvertToDateString(string source, String formatString)
        {
            // A value containing ':', '.' or '-' is returned unchanged without being parsed.
            if (!String.IsNullOrEmpty(source) && source.ContainsAny(":", ".", "-"))
            {
                return source;
            }
            String pattern;
            // The pattern is chosen by length alone, e.g. 14 characters parse as date plus seconds
            // and 6 as year and month; an unlisted length returns the input as is.
            if (source.Length == 14)
            {
                pattern = "yyyyMMddHHmmss";
            }
            else if (source.Length == 12)
            {
                pattern = "yyyyMMddHHmm";
            }
            else if (source.Length == 8)
            {
                pattern = "yyyyMMdd";
            }
            else if (source.Length == 6)
            {
                pattern = "yyyyMM";
            }
            else if (source.Length == 4)
            {
                pattern = "yyyy";
            }
            else
            {
                return source;
            }
            return DateTime.ParseExact(source, pattern, null).ToString(formatString);
        }

        public static string GetTelNoFormattedString(string inputString)
        {
            // With 10 digits, "0123456789" becomes "012-345-6789"; the second index is 7 because
            // the first dash has already shifted the string. With 11 digits, "01234567890" becomes
            // "012-3456-7890".
            if (inputString.Length == 10)
            {
                inputString = inputString.Insert(3, "-");
                inputString = inputString.Insert(7, "-");
            }
            else if (inputString.Length == 11)
            {
                inputString = inputString.Insert(3, "-");
                inputString = inputString.Insert(8, "-");
            }
            return inputString;
        }

        public static string InsertComma(string inputText)
        {
            long largeNumberString;
            if (long.TryParse(inputText, out largeNumberString))
            {
                // The n0 format adds the current culture's group separators with no decimals, e.g.
                // "1234567" gives "1,234,567" under a comma-grouping culture; non-numeric or
                // out-of-range text is returned unchanged.
                return String.Format("{0:n0}", largeNumberString);
            }
            return inputText;
        }

        /// <summary>
        /// 초단위까지 출력시 Date-String을 반환하는 메서드
        /// </summary>
        /// <returns></returns>
        public static string getCurrentDateStringForPrint()
        {
            return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// 승인일시 출력용 문자열을 반환하는 메서드
        /// 현재 일시를 출력형식으로 반환함
        /// </summary>
        /// <param name="dateString"></param>
        /// <returns></returns>
        public static string getDateStringForPrint(string dateString)
        {
            return getCurrentDateStringForPrint();
        }

        public static string removeComma(string value)
        {
            string[] tempArr = null;
            string result = null;

            // Split always yields at least one element, so the result is a string even for empty
            // input, e.g. "1,234" gives "1234".
            tempArr = value.Split(',');

            for (int i = 0; i < tempArr.Length; i++)
            {
                result += tempArr[i];
            }
            return result;
        }

        public static int checkDateValidation(DateTime startDate,DateTime endDate, int selectmode)
        {
            if (startDate > endDate)
            {
                return 1;
            }

            else if (selectmode == 0 && endDate.AddDays(-31) > startDate)
            {
                // Only selectmode 0 enforces the 31-day limit; a range that is exactly 31 days
                // long still returns 0.
                return 2;
            }

            return 0;
        }

        public static string getInstallmentCaptionString(string installment)
        {
            string caption = Message.CAPTION_PAYINFULL;
            // Any other value is shown as a month count, e.g. "03" gives "3" followed by the
            // month-count caption.
            if(!"00".Equals(installment) && !"0".Equals(installment))
            {
                int month;
                int.TryParse(installment, out month);
                caption = month.ToString() + Message.CAPTION_MONTHCOUNT;
            }
            return caption;
        }

        public static void RestartForLogout()
        {
            // The DLL listener is stopped before the main window is killed.
            DllHandler.Instance.StopListeningDll();
            ((PosMain)Application.Current.MainWindow).KillProgram();
        }

        public static void RestartForLogout(bool dummy)
        {
            RestartForLogout();
        }

        /// <summary>
        /// 이메일 문자열이 올바른 형식인지 체크하는 메서드
        /// </summary>
        /// <param name="email">이메일 문자열</param>
        /// <returns>올바른 형식이면 true, 아니면 false</returns>
        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static bool parseCauseData(string causeStr, out string code, out string msg)
        {
            if (causeStr == null || causeStr == "")
            {
                code = "";
                msg = "";
                return false;
            }
            // Malformed JSON makes the deserializer throw, and that exception is not caught here;
            // the literal text "null" yields null and takes the false branch.
            Cause causeRes = JsonConvert.DeserializeObject<Cause>(causeStr);
            if (causeRes != null)
            {
                code = causeRes.code;
                msg = causeRes.message;
                return true;
            }
            else
            {
                code = "";
                msg = "";
                return false;
            }
        }

        public static string getCauseMsgStr(string code, string msg)
        {
            if (code != null && msg != null)
            {
                // For example code "E01" and msg "Failed" give "\nFailed(E01)", which is meant to
                // be appended below a popup message.
                return "\n" + msg + "(" + code + ")";
            }else
            {
                return "";
            }
        }

        public static string parseCauseMsg(string causeStr)
        {
            if (parseCauseData(causeStr, out string code, out string msg))
            {
                return getCauseMsgStr(code, msg);
            }
            else
            {
                return "";
            }
        }
    }
}
