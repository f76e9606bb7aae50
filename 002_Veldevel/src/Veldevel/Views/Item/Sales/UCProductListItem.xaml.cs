using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCProductListItem.xaml
    /// </summary>
    public partial class UCProductListItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCProductListItem()
        {
            InitializeComponent();
        }
    }
}
