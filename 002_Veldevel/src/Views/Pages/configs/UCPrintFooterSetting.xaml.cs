/*
 * Edits the footer text (Foodsourcestring) of the POS system record and drives the up and down
 * scroll buttons of the tbFoodSource text box. Loading copies the stored text into the bound
 * FoodSourceString. Saving writes it back through DaoSystem, reloads PosMain's system record,
 * uploads the system data and shows a confirmation. Scroll events on the text box keep CanScrollUp
 * and CanScrollDown current, and the buttons move its inner ScrollViewer by 26 units per click.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPrintFooterSetting.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class UCPrintFooterSetting : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }



        /// /////////////////////////////////////
        /// variables
        ///
        ///
        private bool _canScrollUp = false;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool CanScrollUp
        {
            get { return _canScrollUp; }
            set
            {
                if (_canScrollUp != value)
                {
                    _canScrollUp = value;
                    OnPropertyChanged(nameof(CanScrollUp));
                }

            }
        }

        private bool _canScrollDown = false;
        /// <summary>
        /// Unlike CanScrollUp, this setter raises PropertyChanged on every assignment.
        /// </summary>
        public bool CanScrollDown
        {
            get { return _canScrollDown; }
            set
            {
                _canScrollDown = value;
                OnPropertyChanged(nameof(CanScrollDown));

            }
        }

        private string? _foodsourcestring;
        public string? FoodSourceString
        {
            get { return _foodsourcestring; }
            set
            {
                _foodsourcestring = value;
                OnPropertyChanged(nameof(FoodSourceString));

            }
        }

        /// <summary>
        /// Set by a field initializer, so it is already available when Loaded and the save button
        /// run.
        /// </summary>
        private DaoSystem temp = SQLite.Instance().DaoSystem;
        public UCPrintFooterSetting()
        {
            InitializeComponent();
            this.DataContext = this;
            Loaded += UCPrintFooterSetting_Loaded;
        }

        private void UCPrintFooterSetting_Loaded(object sender, RoutedEventArgs e)
        {



            if (temp != null)
            {
                POSSystem possystem = temp.GetPOSSystemInfo();
                // Copies the stored footer text into the bound property so the text box shows it.
                FoodSourceString = possystem.Foodsourcestring;
            }
            // Only CanScrollUp is reset on load; CanScrollDown keeps whatever the last scroll
            // event set.
            this.CanScrollUp = false;

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //저장버튼
            if (temp != null)
            {
                // Write first, then reload PosMain's system record from the database, then upload,
                // so the in-memory copy matches what was stored.
                temp.SetPOSSystemFooter(FoodSourceString);

                PosMain.Instance().system = temp.GetPOSSystemInfo();
                ServerAPIHandler.UploadPOSSystem();
                try
                {
                    Window window = Window.GetWindow(this);
                    CommonPopup commonPopup = new CommonPopup("출력물 양식", "저장되었습니다.");
                    commonPopup.Owner = window;
                    commonPopup.ShowDialog();
                }
                catch (Exception _e)
                {
                    // The footer is already saved and uploaded at this point, so a popup failure
                    // is only logged.
                    global::EVTELIN.Common.Utility.Util.consoleLog(_e.ToString());
                };
            }


        }


        private void ReceiptList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // Button was clicked, scroll up
            var _scrollViewer = ViewHelper.GetDescendantByType(tbFoodSource, typeof(ScrollViewer)) as ScrollViewer;
            // The ScrollViewer inside the text box's template is looked up on every click. Nothing
            // happens if none is found.
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - 26);
            }
        }

        private void ReceiptList_ScrollDown(object sender, RoutedEventArgs e)
        {
            // Button was clicked, scroll down
            var _scrollViewer = ViewHelper.GetDescendantByType(tbFoodSource, typeof(ScrollViewer)) as ScrollViewer;
            // Same lookup as scrolling up, moving the offset down by 26 units.
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + 26);
            }
        }

        private void tbFoodSource_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // For example, with ViewportHeight 100 and ExtentHeight 300, ScrollableHeight is 200.
            // At offset 0, up is false and down is true. At offset 50, 150 < 300, so both are
            // true. At offset 200, 300 is not below 300, so down becomes false. With
            // ScrollableHeight 0, both are false.
            var obj = e.OriginalSource as ScrollViewer;
            {
                if (obj.ScrollableHeight > 0)
                {
                    if (obj.VerticalOffset > 0)
                    {
                        this.CanScrollUp = true;
                        if (obj.ViewportHeight + obj.VerticalOffset < obj.ExtentHeight)
                        {
                            this.CanScrollDown = true;

                        }
                        else
                        {
                            this.CanScrollDown = false;

                        }
                    }
                    else
                    {
                        this.CanScrollUp = false;
                        this.CanScrollDown = true;

                    }
                }
                else
                {
                    this.CanScrollDown = false;
                    this.CanScrollUp = false;
                }
            }
        }
    }

}
