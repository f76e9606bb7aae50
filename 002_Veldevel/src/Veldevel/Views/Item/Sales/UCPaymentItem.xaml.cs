using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCPaymentItem.xaml
    /// </summary>
    public partial class UCPaymentItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCPaymentItem()
        {
            InitializeComponent();
        }
    }
}
