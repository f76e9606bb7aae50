using System.Windows;
using System.Windows.Controls;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// UCOptionListSoldoutItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOptionListSoldoutItem : UserControl
    {
        public UCOptionListSoldoutItem()
        {
            // This loads the XAML, and named elements are null before the call.
            InitializeComponent();
        }
    }
}
