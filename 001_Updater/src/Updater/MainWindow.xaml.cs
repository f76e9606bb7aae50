/*
 * Downloads the installer into the temp folder and hands control to it. The static constructor
 * loads the locale messages, creates the single window and shows a notice. The window's
 * constructor starts the download through Downloader. Progress callbacks update the label and bar,
 * and the completion callback launches the installer. Success and failure both end this process.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Net;
using System.ComponentModel;
using Updater.Src;
using Updater.Properties;
using System.Resources;

namespace Updater
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow Instance { get; private set; }

        static string installerPath;
        static string installFile;

        static MainWindow()
        {
            installerPath = "https://pos-downloads.example/installer/";
            installFile = "VELDEVEL_Install.exe";

            // Must run before the window is created and before any message is shown, because the
            // notice and error paths read localeResource.
            Src.Utils.loadLocaleResource();
            Instance = new MainWindow();

            // By this point the download has already started, since creating the window began it.
            MessageBox.Show(Src.Utils.localeResource.GetString("POS_STOP_ANNOUNCE"));
        }

        private MainWindow()
        {
            InitializeComponent();
            downloadInstaller();
        }

        private void downloadInstaller()
        {
            // Must come before Download, because setCallback replaces the shared WebClient and
            // only the new client carries these handlers.
            Downloader.setCallback(installfiledownloadComplete, progressChanged);

            string currentDir = System.IO.Path.GetTempPath();
            // The target path is built by concatenation and relies on GetTempPath returning a
            // trailing separator.
            Downloader.Download(installerPath + installFile, currentDir+installFile);
        }

        public void installfiledownloadComplete(object sender, AsyncCompletedEventArgs s)
        {
            try
            {
                if (s.Cancelled)
                    throw new OperationCanceledException();
                if (s.Error != null)
                    throw s.Error;

                var proc = new Process();
                var info = new ProcessStartInfo();


                // Recomputes the same path the download wrote to.
                string currentDir = System.IO.Path.GetTempPath();

                info.FileName = currentDir + installFile;
                proc.StartInfo = info;
                proc.Start();
                // Exits at once after starting the installer, skipping the normal WPF shutdown.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Cancellation and download errors both end up here, are reported, and then the
                // app exits.
                MessageBox.Show(Src.Utils.localeResource.GetString("DOWNLOAD_ERROR") + Environment.NewLine + "상세 정보 : " + ex.Message);
                Environment.Exit(0);
            }
        }

        public void progressChanged(object sender, DownloadProgressChangedEventArgs s)
        {
            // WebClient raises progress on the context that started the download, here the UI
            // thread, so controls can be set directly.
            lbl1.Content = s.ProgressPercentage.ToString() + "%";
            ProgressBar1.Value = s.ProgressPercentage;
        }
    }
}
