/*
 * Writes diagnostic text to files under the application base directory and forwards messages to a
 * log4net logger. Each file-writing call builds its file name from the current date plus the
 * current tick count, so each call normally makes a new file instead of adding to an earlier one.
 * The parse variant writes both a text copy and a byte copy into a ParseLog folder, and
 * ClearParseLog removes files from that same folder once they are more than 14 days old. The
 * static logger is the only shared state.
 */
using System.Windows;
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Media;

using System.Linq.Expressions;
using System.Windows.Input;

using System.Reflection;
using Key = System.Windows.Input.Key;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Path = System.IO.Path;
using DataTable = System.Data.DataTable;
using log4net;

namespace Veldevel.Common
{
    public static class MakeLog
    {

        private const string logfilestring = "Log";
        private const string parselogfilestring = "Log";

        public static void MakeLogString(string inputtext)
        {
            // The tick count makes the name unique per call, for example Log20240101 followed by
            // the full tick value and .txt, so AppendAllText below always writes into a fresh,
            // empty file.
            string date = "Log" + System.DateTime.Now.ToString("yyyyMMdd") + System.DateTime.Now.Ticks.ToString() + ".txt";
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\" + logfilestring + "\\";
            string fullPath = path + date;

            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists == false)
                dir.Create();

            FileInfo file = new FileInfo(fullPath);
            if (file.Exists == false)
                file.Create().Close();

            File.AppendAllText(fullPath, inputtext);
        }

        public static void MakeParseLogString(string inputtext)
        {
            string date = "Log" + System.DateTime.Now.ToString("yyyyMMdd") + System.DateTime.Now.Ticks.ToString() + ".txt";
            // Ticks is read again here, so the text and byte file names can carry different tick
            // values.
            string byteDate = "Log" + System.DateTime.Now.ToString("yyyyMMdd") + System.DateTime.Now.Ticks.ToString() + "byte.bin";

            string path = AppDomain.CurrentDomain.BaseDirectory + "\\ParseLog\\";
            string fullPath = path + date;
            var fullPathBytes = path + byteDate;

            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists == false)
                dir.Create();

            FileInfo file = new FileInfo(fullPath);
            if (file.Exists == false)
                file.Create().Close();

            File.AppendAllText(fullPath, inputtext);

            FileInfo file2 = new FileInfo(fullPathBytes);
            if (file2.Exists == false)
                file2.Create().Close();

            var bytes = new List<byte>();

            foreach (char c in inputtext)
            {
                // The cast keeps only the low eight bits of each UTF-16 char, so 'A' (0x41) gives
                // 0x41 but U+0141 also gives 0x41.
                bytes.Add((byte)c);
            }

            File.WriteAllBytes(fullPathBytes, bytes.ToArray());

        }

		/// <summary>
		/// 콘솔에 로그 내용을 출력
		/// </summary>
		/// <param name="msg"></param>
		public static void consoleLog(string msg)
        {
            Log.Debug(msg);
        }
        public static void consoleLog(Exception msg)
        {
            // The exception's message becomes the log text and the exception itself is passed
            // along so log4net can record its stack trace.
            Log.Error(msg.Message,msg);
        }

        /// <summary>
        /// 프로그램이 수행되면서 14일이 지난 로그정보를 다 지워준다.
        /// </summary>
        public static void ClearParseLog()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\ParseLog\\";

            DirectoryInfo dir;
            FileInfo[] files;

            DateTime limitTime = System.DateTime.Now.AddDays(-14.0);
            
            try
            {   
                dir = new DirectoryInfo(path);
                // GetFiles runs before the Exists check, so a missing folder throws here and the
                // empty catch ends the method quietly.
                files = dir.GetFiles();

                if (dir.Exists && dir != null && files != null)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        // A file is deleted only when its last write is more than 14 days before
                        // now; a failed delete throws out of the loop and leaves the remaining
                        // files for a later call.
                        if (files[i].LastWriteTime < limitTime)
                        {
                            files[i].Delete();
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// The logger is named after the declaring type, MakeLog.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
