/*
 * Collects an amount of extra practice minutes and hands it to the caller. Each minute button adds
 * its value to PracticeTime, clear resets it to 0, and the bound display follows through change
 * notification. The request button reports the total through SaveClicked, or through CancelClicked
 * when the total is 0.
 */
namespace Veldevel.Views.Popups
{
    using Veldevel.Common;
    using Veldevel.Database.Model;
    using Veldevel.Views.Pages;
    using Veldevel.Views.UserControls;
    using System;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// UCOrder_GolfTimeAddPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_GolfTimeAddPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Carries the accumulated minutes to SaveClicked listeners.
        /// </summary>
        public class AddTimeEventArgs : EventArgs
        {
            public int AddTime { get; }

            public AddTimeEventArgs(int addTime)
            {
                this.AddTime = addTime;
            }
        }
        public event EventHandler<AddTimeEventArgs> SaveClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _PracticeTime;
        public int PracticeTime
        {
            get
            {
                return this._PracticeTime;
            }
            set
            {
                this._PracticeTime = value;
                this.OnPropertyChanged("PracticeTime");
            }
        }

        public UCOrder_GolfTimeAddPopup()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A zero total is reported as a cancel, so SaveClicked never carries 0. For example,
        /// clicking 30, 5 and 1 then requesting raises SaveClicked with AddTime 36.
        /// </summary>
        public void btnRequest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(this.PracticeTime == 0)
            {
                this.CancelClicked?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                this.SaveClicked?.Invoke(this, new AddTimeEventArgs(this.PracticeTime));
            }
        }

        private void btnmin1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The add buttons accumulate; repeated clicks keep adding, for example 10 twice gives
            // 20.
            this.PracticeTime = this.PracticeTime + 1;
        }
        private void btnmin5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PracticeTime = this.PracticeTime + 5;
        }
        private void btnmin10_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PracticeTime = this.PracticeTime + 10;
        }
        private void btnmin30_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PracticeTime = this.PracticeTime + 30;
        }
        private void btnmin60_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PracticeTime = this.PracticeTime + 60;
        }
        /// <summary>
        /// Clear only resets the total; no event is raised.
        /// </summary>
        private void btnClear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PracticeTime = 0;
        }
    }
}
