/*
 * Code-behind for a WPF page that uses a RegistPageViewModel, built with ModalDialogParent, as its
 * data context, and that can be shared through one lazily created instance.
 */
using Veldevel.Common;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Pages;
using Veldevel.Views.Popups;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// Interaction logic for RegistPage.xaml
    /// </summary>
    public partial class RegistPage : Page
    {
        Window _parent = null;

        private static RegistPage _instance;

        /// <summary>
        /// Creates the shared page on the first call with the parameterless constructor, so that
        /// instance never has a parent window set.
        /// </summary>
        public static RegistPage Instance()
        {
            if (_instance == null)
            {
                _instance = new RegistPage();
            }
            return _instance;
        }
        public RegistPage()
        {
            InitializeComponent();
            DataContext = new RegistPageViewModel(ModalDialogParent);
        }

        public RegistPage(Window parent)
        {
            InitializeComponent();
            DataContext = new RegistPageViewModel(ModalDialogParent);
            _parent = parent;
        }
    }
}
