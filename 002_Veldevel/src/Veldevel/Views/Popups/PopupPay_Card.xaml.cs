/*
 * Shows a card-payment waiting popup with a fixed prompt and a countdown that closes it with a
 * false DialogResult when time runs out or Cancel is pressed. init starts a one-second
 * DispatcherTimer when the maximum is positive, and each tick advances Progress and recomputes
 * RemainSecond as MaxProgress minus Progress. The timeout path and the cancel path both stop the
 * timer, unsubscribe the tick handler and clear the field before closing. Every property setter
 * raises OnPropertyChanged so the bound progress bar and countdown text follow along.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EVTELIN.Common.Utility;
using Veldevel.Properties;
using Veldevel.Database;
using Veldevel.Common;


namespace Veldevel.Views.Popups
{
    /// <summary>
    /// PopupPay_Card.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupPay_Card : PopupBase
    {
        private int _maxProgress;
        private int _progress;
        private int _remainSecond;
        private DispatcherTimer _timer;

        public int MaxProgress
        {
            get { return _maxProgress; }
            set
            {
                _maxProgress = value;
                OnPropertyChanged("MaxProgress");
            }
        }
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }
        public int RemainSecond
        {
            get { return _remainSecond; }
            set
            {
                _remainSecond = value;
                OnPropertyChanged("RemainSecond");
            }
        }

        public string MessageText
        {
            get
            {
                return "IC 카드를 꽂아주세요\nIC가 없을 경우 카드를 긁어주세요";
            }
        }

        /// <summary>
        /// 대기창 생성자
        /// </summary>
        public PopupPay_Card()
        {
            InitializeComponent();
            this.DataContext = this;
            init();
        }

        /// <summary>
        /// 대기창 생성자
        /// </summary>
        /// <param name="maxValue">프로그래스 바 최대치</param>
        public PopupPay_Card(Window parent, int maxValue = 60)
        {

            InitializeComponent();
            this.DataContext = this;

            // With no parent given, the application's main window, cast to PosMain, becomes the
            // owner.
            if (parent == null)
                this.Owner = (Window)(PosMain)Application.Current.MainWindow;
            else this.Owner = parent;
            

            init(maxValue);
        }

        /// <summary>
        /// The parameterless constructor gets the default 100 seconds here, the other constructor
        /// 60 unless told otherwise. A MaxProgress of zero or less starts no timer, so the popup
        /// then stays open until Cancel is pressed.
        /// </summary>
        private void init(int maxValue = 100)
        {
            this.MaxProgress = maxValue;

            if (this.MaxProgress > 0)
            {
                this._timer = new DispatcherTimer();
                this._timer.Interval = TimeSpan.FromSeconds(1);
                this._timer.Tick += Timer_Tick;
                this._timer.Start();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The null check drops a tick that arrives after the timer has been cleared by either
            // closing path.
            if (this._timer != null)
            {
                // Example with MaxProgress 60: the first tick gives Progress 1 and RemainSecond
                // 59, and the sixtieth gives 60 and 0 and closes the popup.
                this.Progress = this.Progress + 1;
                this.RemainSecond = this.MaxProgress - this.Progress;

                if (this.Progress == this.MaxProgress)
                {
                    this._timer.Stop();
                    this._timer.Tick -= Timer_Tick;

                    this._timer = null;


                    // Setting DialogResult closes the popup, which in WPF requires that it was
                    // shown with ShowDialog.
                    DialogResult = false;
                }
            }
        }
        private void Button_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this._timer != null)
            {
                this._timer.Stop();
                this._timer.Tick -= Timer_Tick;

                this._timer = null;
            }
            DialogResult = false;
        }
    }
}
