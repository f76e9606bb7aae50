using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCReceiptProductItem.xaml
    /// </summary>
    public partial class UCReceiptProductItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCReceiptProductItem()
        {
            InitializeComponent();
        }
    }
}
