/*
 * A user control that loads its markup and then sets its Background to a transparent brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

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
