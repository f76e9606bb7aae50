/*
 * Start page of the registration flow; its constructor builds the page from the XAML markup.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// RegPage_StartPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegPage_StartPage : Page
    {
        public RegPage_StartPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
          
        }
    }
}
