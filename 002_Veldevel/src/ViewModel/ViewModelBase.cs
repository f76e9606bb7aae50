/*
 * Base for view models that need their hosting Window and, optionally, a Page, and that share one
 * OnPropertyChanged for derived classes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public Window window { get; set; }
        public Page page { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Reads Application.Current.MainWindow, so it needs a running WPF Application. page stays
        /// null.
        /// </summary>
        public ViewModelBase()
        {
            window = Application.Current.MainWindow;
        }

        /// <summary>
        /// A null window falls back to the application's main window, and page is left null.
        /// </summary>
        public ViewModelBase(System.Windows.Window window)
        {
            if (window == null)
            {
                this.window = Application.Current.MainWindow;
            }
            else
            {
                this.window = window;
            }
            page = null;
        }
        /// <summary>
        /// Uses the same fallback for window. host is stored as given, null included.
        /// </summary>
        public ViewModelBase(System.Windows.Window window, System.Windows.Controls.Page host)
        {
            if (window == null)
            {
                this.window = Application.Current.MainWindow;
            }
            else
            {
                this.window = window;
            }
            page = host;
        }
    }
}
