/*
 * Hosts the print form settings tab control and swallows the Backspace key while focus is on one
 * of the three header, body or footer selector controls. Any other key, or Backspace pressed
 * elsewhere, passes through. The handler is attached in the constructor after InitializeComponent,
 * because mainTabControl exists only once the XAML is loaded.
 */
using log4net;
using Veldevel.ServerAPI;
using Veldevel.Views.Pages.Configs;
using Veldevel.Views.Popups;
using EVTELIN;
using EVTELIN.Common.Utility;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Database;
using EVTELIN.Items;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPrintFormSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPrintFormSetting : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        #region 기본루틴
        public UCPrintFormSetting()
        {
            InitializeComponent();
            this.DataContext = this;
            mainTabControl.PreviewKeyDown += mainTabControl_PreviewKeyDown;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region [영수증 양식 backspace 방지]
        private void mainTabControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // PreviewKeyDown runs before child controls see the key, so setting Handled here stops
            // Backspace from reaching them.
            if (CheckTextFocused() && e.Key == System.Windows.Input.Key.Back) e.Handled = true;
        }

        //텍스트박스 포커스 체크
        public bool CheckTextFocused()
        {
            // Checks only focus on the three selector controls themselves, not on any element
            // inside their content.
            if (rbPrintHeaderSetting.IsFocused || rbPrintBodySetting.IsFocused || rbPrintFooterSetting.IsFocused)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
