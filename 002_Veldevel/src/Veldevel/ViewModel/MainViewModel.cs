/*
 * Tracks which page the main window shows. It starts on a SplashPage, and each real change to
 * CurrentPage notifies bindings.
 */
using Veldevel.Common;
using Veldevel.Views.Pages;

namespace Veldevel.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        #region System.Windows.Controls.Page CurrentPage
        private System.Windows.Controls.Page _currentPage;
        public MainPage mainPage { get; set; }
        public System.Windows.Controls.Page CurrentPage
        {
            get { return _currentPage; }
            set  {
                if (_currentPage == value) return;
                _currentPage = value;
                // Remembers the latest MainPage, which stays in mainPage after CurrentPage moves
                // to another page.
                if (_currentPage is MainPage) this.mainPage = (MainPage)_currentPage;
                OnPropertyChanged("CurrentPage"); 
            }
        }
        #endregion

        public MainViewModel(System.Windows.Window parent) : base(parent)
        {
            this.CurrentPage = new SplashPage(parent);
        }

    }
}
