/*
 * Fills the sales summary boxes for the sale that is open now and for the last finished sale.
 * UCPOSOpenSummarySetting runs on both Initialized and Loaded. It empties every box first, so a
 * repeated run leaves no stale text. The current-sale boxes are filled only when the app is loaded
 * and an open sale is present. The last-sale boxes are filled from the newest finished sale in
 * SQLite.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCSalesSummary.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSalesSummary : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCSalesSummary()
        {
            InitializeComponent();
            // The control binds to itself, so its own properties serve as the binding source.
            this.DataContext = this;
            this.Loaded += UCSalesSummary_Loaded;
        }

        private void UCSalesSummary_Loaded(object sender, RoutedEventArgs e)
        {
            UCPOSOpenSummarySetting();
        }

        private void UCSalesSummary_Initialized(object sender, EventArgs e)
        {
            UCPOSOpenSummarySetting();
        }

        public void UCPOSOpenSummarySetting()
        {
            DateTime nowTime = DateTime.Now;

            ltbNowOpenSaleDate.InputText = "";
            ltbNowOpenTime.InputText = "";
            ltbNowOpenUser.InputText = "";
            ltbNowOpenOperation.InputText = "";

            ltbLastOpenSaleDate.InputText = "";
            ltbLastOpenTime.InputText = "";
            ltbLastOpenUser.InputText = "";
            ltbLastOpenOperation.InputText = "";

            ltbLastCloseUser.InputText = "";
            ltbLastCloseTime.InputText = "";

            if (App.isLoaded && PosMain.Instance()._currentPosSale != null && PosMain.Instance().Saledate != null)
            {
                // An open sale is recognised by a nonzero SaleSeq or a non-empty Saledate. If
                // either holds, Add_date is parsed as the opening time.
                if (PosMain.Instance()._currentPosSale.SaleSeq != 0 || PosMain.Instance().Saledate != "")
                {
                    string addDateString = PosMain.Instance()._currentPosSale.Add_date;
                    TimeSpan operationTime = nowTime.Subtract(DateTime.Parse(addDateString));

                    ltbNowOpenSaleDate.InputText = CommonUtil.MakeDateTimeString(PosMain.Instance()._currentPosSale.SaleDate);
                    ltbNowOpenTime.InputText = PosMain.Instance()._currentPosSale.Add_date;
                    ltbNowOpenUser.InputText = PosMain.Instance()._currentPosSale.StartUsername + "(" + PosMain.Instance()._currentPosSale.StartUserid + ")";
                    // Whole days are folded into hours. An elapsed time of 1 day, 3 hours and 20
                    // minutes shows as 27시간 20분.
                    ltbNowOpenOperation.InputText = string.Format("{0}시간 {1}분", operationTime.Days * 24 + operationTime.Hours, operationTime.Minutes);

                }
            }

            // A null result or an empty list leaves the last-sale boxes empty.
            PosSale lastFinPosSale = SQLite.Instance().DaoPosSale.LastFinishedPosSaleInfo()?.FirstOrDefault();
            if(lastFinPosSale != null)
            {
                string addDateString = lastFinPosSale.Add_date;
                // For a finished sale, the run time is measured from Add_date to EndDate rather
                // than to the present.
                TimeSpan operationTime = DateTime.Parse(lastFinPosSale.EndDate).Subtract(DateTime.Parse(addDateString));

                ltbLastOpenSaleDate.InputText = CommonUtil.MakeDateTimeString(lastFinPosSale.SaleDate);
                ltbLastOpenTime.InputText = lastFinPosSale.Add_date;
                ltbLastOpenUser.InputText = lastFinPosSale.StartUsername + "(" + lastFinPosSale.StartUserid + ")";

                ltbLastOpenOperation.InputText = string.Format("{0}시간 {1}분", operationTime.Days * 24 + operationTime.Hours, operationTime.Minutes);

                ltbLastCloseUser.InputText = lastFinPosSale.EndUsername + "(" + lastFinPosSale.EndUserid + ")";
                ltbLastCloseTime.InputText = lastFinPosSale.EndDate;
            }

        }
    }
}
