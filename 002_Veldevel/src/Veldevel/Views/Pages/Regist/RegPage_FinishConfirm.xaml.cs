/*
 * Confirmation page that ends registration. Its button takes the RegistPageViewModel from the
 * DataContext, runs four upload calls on it in a fixed order, and then makes a new login page the
 * main window's page.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Pages;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages.Regist
{
    /// <summary>
    /// RegPage_FinishConfirm.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegPage_FinishConfirm : Page
    {
        public RegPage_FinishConfirm()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a RegistPageViewModel; the as-cast gives null for any other
            // type.
            RegistPageViewModel viewModel = this.DataContext as RegistPageViewModel;
            viewModel.UploadSystemCommand();
            viewModel.UploadStoreCodeCommand();
            viewModel.UploadTableCommand();
            viewModel.UploadPrintFormCommand();

            // Navigation runs once the four calls have returned, and nothing here looks at their
            // outcome.
            App.MainViewModel.CurrentPage = new LoginPage();
        }
    }
}
