using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCCategoryListItem.xaml
    /// </summary>
    public partial class UCCategoryListItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCCategoryListItem()
        {
            InitializeComponent();
        }
    }
}
