/*
 * Lets only one copy of the updater run at a time by taking a named mutex on startup. A later
 * launch that finds the mutex already created shuts itself down, while the first one shows the
 * main window.
 */
using System;
using System.Windows;
using System.Threading;

namespace Updater
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held in a field for the app's lifetime so the mutex stays owned and is not collected
        /// while the first instance runs.
        /// </summary>
        Mutex _mutex;
        public App()
        {
            this.Startup += new StartupEventHandler(App_StartUp);
        }

        private void App_StartUp(object sender, StartupEventArgs e)
        {
            const string appName = "SelleBexPOSUpdater";
            bool createdNew;

            try
            {
                // Requests initial ownership; createdNew is false when another process already
                // created a mutex with this name.
                _mutex = new Mutex(true, appName, out createdNew);

                if (!createdNew)
                {
                    // app is already running! Exiting the application
                    Application.Current.Shutdown();
                    return;
                }
                else
                {
                    // Reading Instance runs MainWindow's static constructor, which builds the
                    // window and starts the download.
                    Updater.MainWindow.Instance.Show();
                }
            }
            catch(Exception ex)
            {
                // Any failure while taking the mutex ends the app.
                Console.WriteLine(ex);
                Application.Current.Shutdown();
                return;
            }


        }
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            Application.Current.Shutdown();
        }
    }
    
}
