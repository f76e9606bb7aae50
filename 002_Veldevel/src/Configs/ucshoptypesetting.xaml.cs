/*
 * Lets the user choose one of three shop types with radio buttons. The choice is saved to SQLite,
 * copied into PosMain's system settings and App.OrderPage, and uploaded to the server. Types 1 and
 * 2 reveal a button that opens a table or golf-table layout editor in a modal ControlPopup. When
 * the editor is cancelled, the table data is uploaded with the time the editor was opened. While
 * the current sale has a SaleDate, changes are blocked three ways: button clicks and radio
 * mouse-downs show a warning, and the control disables itself when it becomes visible.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veldevel.Database;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCShopTypeSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCShopTypeSetting : UserControl
    {
        private POSSystem _posSystemConfig;

        public POSSystem PosSystemConfig
        {
            get => _posSystemConfig;
            set
            {
                _posSystemConfig = value;
                OnPropertyChanged(nameof(PosSystemConfig));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds the moment the table editor opened, formatted as "yyyy-MM-dd HH:mm:ss". It is
        /// passed to UploadPOSTablePart when the editor is cancelled.
        /// </summary>
        public string starttime = "";
        public UCShopTypeSetting()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Refuses to open the table editor while a SaleDate is set.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
            {
                e.Handled = true;
                ShowErrorPopup();
                return;
            }
            UCTableSetting tableSetting = new UCTableSetting();
            Popups.ControlPopup cup = new Popups.ControlPopup(null);
            cup.rootGrid.Children.Add(tableSetting);
            starttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Only cancel is handled. It closes the dialog and then uploads the table data, using
            // the time the editor opened.
            tableSetting.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke((Action)(() => cup.Close()));
                ServerAPI.ServerAPIHandler.UploadPOSTablePart(starttime);
            };
            cup.ShowDialog();

        }

        /// <summary>
        /// Golf counterpart of Button_Click, with the same open-store check and the same upload on
        /// cancel.
        /// </summary>
        private void GolfTableButton_Click(object sender, RoutedEventArgs e)
        {
            if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
            {
                e.Handled = true;
                ShowErrorPopup();
                return;
            }
            UCGolfTableSetting tableSetting = new UCGolfTableSetting();
            Popups.ControlPopup cup = new Popups.ControlPopup(null);
            cup.rootGrid.Children.Add(tableSetting);
            starttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tableSetting.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke((Action)(() => cup.Close()));
                ServerAPI.ServerAPIHandler.UploadPOSTablePart(starttime);
            };
            cup.ShowDialog();

        }


        /// <summary>
        /// Maps the checked radio button to Shoptype: rbFirst gives 0, rbLast gives 1, and anything
        /// else gives 2. Both buttons are hidden first, then only the one matching 1 or 2 is shown.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            btnTable.Visibility = Visibility.Collapsed;
            btnGolfTable.Visibility = Visibility.Collapsed;
            PosSystemConfig.Shoptype = this.rbFirst.IsChecked.GetValueOrDefault() ? 0 : this.rbLast.IsChecked.GetValueOrDefault() ? 1 : 2;
            if (PosSystemConfig.Shoptype == 1)
                btnTable.Visibility = Visibility.Visible;
            if (PosSystemConfig.Shoptype == 2)
                btnGolfTable.Visibility = Visibility.Visible;
            // The value is stored in SQLite before it is mirrored into PosMain and App.OrderPage
            // and uploaded with UploadPOSSystem.
            SQLite.Instance().DaoSystem.SetPOSSystemShopType(PosSystemConfig);
            PosMain.Instance().system.Shoptype = this.rbFirst.IsChecked.GetValueOrDefault() ? 0 : this.rbLast.IsChecked.GetValueOrDefault() ? 1 : 2;
            App.OrderPage.Shoptype = PosMain.Instance().system.Shoptype;
            ServerAPI.ServerAPIHandler.UploadPOSSystem();
        }

        /// <summary>
        /// Reloads the system settings from SQLite on every Loaded event and restores the radio and
        /// button state. A Shoptype outside 0 to 2 checks no radio button and leaves both buttons
        /// hidden.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PosSystemConfig = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            btnTable.Visibility = Visibility.Collapsed;
            btnGolfTable.Visibility = Visibility.Collapsed;
            if (PosSystemConfig.Shoptype == 0)
                this.rbFirst.IsChecked = true;
            if (PosSystemConfig.Shoptype == 1) { 
                this.rbLast.IsChecked = true;

                btnTable.Visibility = Visibility.Visible;
            }
            else if (PosSystemConfig.Shoptype == 2)
            {
                this.rbGolf.IsChecked = true;
                btnGolfTable.Visibility = Visibility.Visible;
            }
            PosMain.Instance().system.Shoptype = PosSystemConfig.Shoptype;
            App.OrderPage.Shoptype = PosMain.Instance().system.Shoptype;
            this.UpdateLayout();
        }


        /// <summary>
        /// 개점 상태에서 테이블 설정 변경 시 에러 출력
        /// </summary>
        public void ShowErrorPopup()
        {
            CommonPopup c = new CommonPopup("경고", "현재 개점 중인 경우\n 변경이 불가능합니다.\n 마감 후 변경해주세요.");
            var parentWindow = Window.GetWindow(this);
            c.Owner = parentWindow;
            c.ShowDialog();
        
        }

        /// <summary>
        /// Marking the mouse-down as handled stops the click from reaching the radio button, so the
        /// shop type cannot change while the store is open.
        /// </summary>
        private void rbFirst_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
            {
                e.Handled = true;
                ShowErrorPopup();
            }

        }

   
        /// <summary>
        /// Same open-store check as the payment-method settings. On becoming visible, the control
        /// re-enables itself, then warns and disables itself if a SaleDate is set.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;

            if (newValue is bool)
            {
                var isVisible = (bool)newValue;

                this.Dispatcher.InvokeAsync(() =>
                {
                   
                    if (isVisible) { 
                        this.IsEnabled = true;
                        if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
                        {
                            ShowErrorPopup();
                            this.IsEnabled = false;
                        }
                    }
                });
            }
        }
    }
}
