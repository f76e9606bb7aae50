/*
 * Code-behind for a golf game status list header; it only loads its XAML layout.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Table
{
    public partial class UCGolfGameStatusListHeader : UserControl
    {
        public UCGolfGameStatusListHeader()
        {
            this.InitializeComponent();
        }
    }
}
