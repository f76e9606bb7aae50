/*
 * Downloads the POS master data once this page loads and tells the registration view model when
 * the download is finished. Loading the page starts a one-second timer, and the first tick
 * launches a background worker. That worker hands DBDataDownloadAll, with this page's DataContext,
 * back to the UI thread. Each finished item is reported through AddQueue. Once 15 entries have
 * arrived, TimerStop empties the queue, signals done and reloads the POS system info. If the tick
 * counter reaches its limit first, the tick handler signals done instead.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ServerAPI;
using Veldevel.ViewModel.Pages;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// RegPage_PosInfoDownload.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegPage_PosInfoDownload : Page
    {
        /// <summary>
        /// Used only as a counter of reported downloads, and emptied in TimerStop.
        /// </summary>
        public BlockingCollection<string> DownloadQueue = new BlockingCollection<string>();
        DispatcherTimer _timer;
        private const int DownloadCount = 15; // DBDataDownloadAll이 큐에 넣는 내려받기 수
        private int trycount = 0;
        private const int Maxcount = 10;
        private bool started = false;
        public RegPage_PosInfoDownload()
        {
            InitializeComponent();
            _timer = new DispatcherTimer();

            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var vm = this.DataContext as RegistPageViewModel;
            // Each tick stores this page on the view model before any download begins.
            vm.pageobj = this;

            //처리를 했는데 10초동안 feedback이 없다면 통신이 실패로 Listening을 종료한다.

            if (_timer != null)
            {
                _timer.Stop();//중복을 방지하기위해 여기서 stop시키고 컨트롤러에서 다시 enable

                // The started flag keeps a repeated tick from launching a second download.
                // TimerStop and the tick limit reset it to false.
                if (started == false)
                {
                    try
                    {
                        started = true;
                        var backgroundProcess = new BackgroundWorker();
                        backgroundProcess.DoWork += (obj, te) =>
                        {
                            // Dispatcher.Invoke runs the download call on the UI thread, so the
                            // worker thread only blocks until that call returns.
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ServerAPIHandler.DBDataDownloadAll(this.DataContext);
                            }));
                        };

                        backgroundProcess.RunWorkerAsync();
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex);
                    }
                }
            }
            // trycount rises after this check. With Maxcount 10, ticks one to ten raise it from 0
            // to 10, and the eleventh tick stops the timer and sends done.
            if (trycount >= Maxcount)
            {
                _timer.Stop();
                started = false;

                vm.SendDoneCommand();

                return;
            }
            trycount++;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            App.MainViewModel.CurrentPage = new LoginPage();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            _timer.Start();
        }
        public void AddQueue(string stringvalue)
        {
            DownloadQueue.Add(stringvalue);

            if (CheckFinish() == true)
            {
                TimerStop();
            }
        }
        public bool CheckFinish()
        {
            // With DownloadCount 15, a count of 14 returns false and a count of 15 returns true.
            if (DownloadQueue.Count < DownloadCount)
                return false;
            else
                return true;
        }
        public void TimerStop()
        {
            _timer.Stop();

            started = false;
            // Draining the queue lets a later run count from zero again.
            while (DownloadQueue.Count > 0)
            {
                var c = DownloadQueue.Take();
            }

            var vm = this.DataContext as RegistPageViewModel;
            vm.SendDoneCommand();

            // The cached system info is refreshed from SQLite once the download is done.
            PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
        }

    }
}
