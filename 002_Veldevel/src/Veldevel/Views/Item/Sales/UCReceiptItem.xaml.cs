using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCReceiptItem.xaml
    /// </summary>
    public partial class UCReceiptItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCReceiptItem()
        {
            InitializeComponent();
        }
    }
}
