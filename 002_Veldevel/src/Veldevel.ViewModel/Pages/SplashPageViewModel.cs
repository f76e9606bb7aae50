/*
 * Empty view model for the splash page, built on ViewModelBase.
 */
namespace Veldevel.ViewModel.Pages
{
    public class SplashPageViewModel : ViewModelBase
    {
        public SplashPageViewModel()
        {

        }
    }
}
