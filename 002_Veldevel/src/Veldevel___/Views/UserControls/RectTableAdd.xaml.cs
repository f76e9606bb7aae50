using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Veldevel.Faces.Environment;
using Veldevel.Faces.Table;
using Veldevel.Models.DB;
using Veldevel.Process;

namespace Veldevel.Views.UserControls
{
    public partial class RectTableAdd : UserControl
    {
        public RectTableAdd()
        {
            InitializeComponent();
            this.Background = new SolidColorBrush(Colors.Transparent);
        }
    }
}
