/*
 * Page that binds to itself and exposes two things: a close command that steps back in the
 * navigation journal, and the current shop type read from the shared PosMain system settings.
 */
using Veldevel.Common;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Veldevel.Views.Pages
{
    public partial class MoreService : Page, INotifyPropertyChanged
    {
        private ICommand _closeCmd;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ICommand CommandClose
        {
            get { return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand)); }
        }

        public int ShopType
        {
            get
            {
                // Read live on each get. Nothing raises PropertyChanged for ShopType, so bindings
                // see only the value from their first evaluation.
                return PosMain.Instance().system.Shoptype;
            }
        }

        public MoreService()
        {
            InitializeComponent();
            this.DataContext = this;

        }

        private void CloseCommand()
        {
            NavigationService.GoBack();
        }
    }
}
