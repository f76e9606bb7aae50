/*
 * Final step page of the numbered registration chain. When it loads, keyboard focus goes into the
 * name input. Its button swaps the main view model's current page for a new login page.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// pageStep5.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageStep5 : Page
    {
        public PageStep5()
        {
            InitializeComponent();

            // Focus is set on Loaded rather than in the constructor because the input box is not
            // yet shown while InitializeComponent runs.
            this.Loaded += PageStep5_Loaded;
        }

        private void PageStep5_Loaded(object sender, RoutedEventArgs e)
        {
            ltb_PosName.tbInput.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            App.MainViewModel.CurrentPage = new LoginPage();
        }
    }
}
