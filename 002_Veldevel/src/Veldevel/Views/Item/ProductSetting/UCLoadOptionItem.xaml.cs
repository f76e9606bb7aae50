/*
 * Shows or hides a details panel each time the arrow area is clicked, and redraws the arrow path
 * to match the new state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// UCLoadOptionItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCLoadOptionItem : UserControl
    {
        public UCLoadOptionItem()
        {
            InitializeComponent();
        }

        private void gridArrow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The arrow shape is picked from the state before the toggle: an open panel is about
            // to close, so it gets the down shape.
            var current = detailsPanel.Visibility;
            if (current == Visibility.Visible)
            {
                Arrow.Data = Geometry.Parse("M 10 15 L 20 25 30 15"); // Down
            }
            else
            {
                Arrow.Data = Geometry.Parse("M 10 25 L 20 15 30 25"); // Up
            }
            detailsPanel.Visibility =
                current == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

        }



    }
}
