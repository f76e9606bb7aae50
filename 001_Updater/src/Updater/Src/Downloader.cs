/*
 * Holds two static helpers. Utils picks Korean or English message resources from the current UI
 * culture. Downloader wraps one shared WebClient for a single asynchronous file download. Callers
 * register callbacks first and then call Download, and results arrive only through those
 * callbacks.
 */
using System;
using System.Text;
using System.Net;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows;
using Updater.Src;
using System.ComponentModel;

namespace Updater.Src
{
    class Utils
    {
        public static System.Resources.ResourceManager localeResource { get; private set; }
        public static void loadLocaleResource()
        {
            var curUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only the exact name ko-KR selects Korean; every other culture gets English.
            if (curUICulture.Name.Equals("ko-KR"))
            {
                localeResource = Updater.LocaleResources.KorMessages.ResourceManager;
            }
            else
            {
                localeResource = Updater.LocaleResources.EngMessages.ResourceManager;
            }

        }
    }


    class Downloader
    {
        private static WebClient webClient = new WebClient();


        public static void setCallback(AsyncCompletedEventHandler downloadCompleteHandler, DownloadProgressChangedEventHandler progHandler)
        {
            // Replaces the client, so handlers attached to an earlier client no longer fire.
            webClient = new WebClient();

            webClient.DownloadProgressChanged += progHandler.Invoke;
            webClient.DownloadFileCompleted += downloadCompleteHandler.Invoke;

        }
        public static void Download(string url, string fileName)
        {
            try
            {
                // Only errors thrown while starting the download reach the catch below, such as a
                // malformed URL. Network failures arrive later in the completion handler's Error.
                webClient.DownloadFileAsync(new Uri(url), fileName); //파일 다운 받는 곳
            }
            catch(Exception e)
            {
                MessageBox.Show(Utils.localeResource.GetString("DOWNLOAD_ERROR") + Environment.NewLine + "상세 정보 : " + e.Message);
                Environment.Exit(0);
            }
        }
        public static void shutDown()
        {
            webClient.Dispose();
        }
    }
}
