/*
 * Handles the POS data transfer settings page: each download button makes one ServerAPIHandler
 * call, and the upload button sends all local DB data. The order download reads a date range from
 * lddpw_durationdate, which Loaded fills with today as both start and end, and passes the two
 * dates to ServerAPIHandler.DownloadPOSOrder. A preview mouse handler stops the first radio button
 * from being chosen while the current sale has a sale date, and shows a warning popup instead.
 */
using log4net;
using Veldevel.Database;
using Veldevel.Database.Dao;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using EVTELIN;
using EVTELIN.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using EVTELIN.Items;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPOSUpDownSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPOSUpDownSetting : UserControl
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region [기본루틴]
        public UCPOSUpDownSetting()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets a one-day range, with start and end both today, in the "yyyy-MM-dd ~
            // yyyy-MM-dd" shape that MakeRequestUsingCondition later splits.
            lddpw_durationdate.InputText = DateTime.Now.ToString("yyyy-MM-dd") + " ~ " + DateTime.Now.ToString("yyyy-MM-dd");
        }
        #endregion

        #region [ERROR POPUP]
        public void ShowErrorPopup()
        {
            CommonPopup errorPopup = new CommonPopup("경고", "현재 개점 중인 경우\n 변경이 불가능합니다.\n 마감 후 변경해주세요.");
            // The popup is owned by the window hosting this control, so ShowDialog blocks that
            // window until the warning is closed.
            Window owner = Window.GetWindow(this);
            errorPopup.Owner = owner;
            errorPopup.ShowDialog();
        }
        #endregion

        #region [영업일임시변경]
        private void rbFirst_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A non-null, non-empty SaleDate on the current sale is taken to mean the store is
            // open. Marking the event handled in the preview stage keeps the radio button from
            // receiving the click.
            if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
            {
                e.Handled = true;
                ShowErrorPopup();
                return;
            }
        }
        #endregion

        #region [다운로드/업로드]
        private void ul_total_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DBDataDownloadAllButton();
        }

        private void ul_product_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSProduct();
        }

        private void ul_table_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSTable();
        }

        private void ul_printer_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSPrinter();
        }

        private void ul_printform_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSPrintForm();
        }

        private void ul_cat_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSCAT();
        }

        private void ul_user_down_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.DownloadPOSUser();
        }

        private void ul_order_down_Click(object sender, RoutedEventArgs e)
        {
            // The string returned by the order download is discarded here.
            MakeRequestUsingCondition();
        }

        private void ul_total_up_Click(object sender, RoutedEventArgs e)
        {
            ServerAPIHandler.UploadDBDataAll();
        }

        #region [주문다운로드]
        public string MakeRequestUsingCondition()
        {
            //양쪽 트림하고 문자열 분리해서 넘겨주기.
            string[] date = lddpw_durationdate.InputText.Replace(" ", "").Replace("-", "").Split('~');
            // Example: "yyyy-MM-dd ~ yyyy-MM-dd" loses its spaces and hyphens and becomes
            // "yyyyMMdd~yyyyMMdd", so date[0] and date[1] are the eight-digit start and end. The
            // text must contain a '~' for date[1] to exist.
            string stdate = date[0];
            string eddate = date[1];

            return ServerAPIHandler.DownloadPOSOrder(stdate, eddate);
        }
        #endregion
        #endregion
    }
}
