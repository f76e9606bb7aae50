/*
 * Shows a popup owned by the given window, or else by the application's main window. Clicking its
 * button calls Util.doUpdate with that owner.
 */
using System.Windows;
using EVTELIN.Common.Utility;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// Interaction logic for NeedUpdatePopup.xaml
    /// </summary>
    public partial class NeedUpdatePopup : PopupBase
    {
        public NeedUpdatePopup(Window parent = null)
        {
            InitializeComponent();
            DataContext = this;
            if (parent != null)
            {
                Owner = parent;
            }
            else
            {
                Owner = Application.Current.MainWindow;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Util.doUpdate(Owner);
        }

    }
}
