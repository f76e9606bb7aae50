using System.Windows.Controls;


namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCKeepOrderItem.xaml
    /// </summary>
    public partial class UCKeepOrderItem : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements stay null until this runs.
        /// </summary>
        public UCKeepOrderItem()
        {
            InitializeComponent();
        }
    }
}
