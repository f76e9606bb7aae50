using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCReceiptSummaryItem.xaml
    /// </summary>
    public partial class UCReceiptSummaryItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCReceiptSummaryItem()
        {
            InitializeComponent();
        }
    }
}
