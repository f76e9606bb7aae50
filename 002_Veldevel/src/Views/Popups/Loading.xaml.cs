/*
 * Keeps one shared loading window reachable through Instance, which creates it on demand. show and
 * showDialog act on the shared instance, whichever object they are called on. close clears the
 * shared reference so the next Instance call builds a new window.
 */
using System.Windows;

namespace Veldevel.Views.Popups
{

    public partial class Loading
    {
        static Loading _instance;
        
        public static Loading Instance()
        {
            if (_instance == null)
            {
                _instance = new Loading();
            }
            return _instance;
        }
        public Loading()
        {
            
            InitializeComponent();
        }

        public void close()
        {
            Close();
            // Cleared after closing because a closed WPF window cannot be shown again.
            _instance = null;
        }

        public void show(Window parent)
        {
            Instance().Owner = parent;
            Instance().Show();
        }

        public void showDialog(Window parent)
        {
            Instance().Owner = parent;
            Instance().ShowDialog();
        }
    }         
}
