/*
 * Code-behind for one row of the golf game status list; it only loads its XAML layout.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Table
{
    public partial class UCGolfGameStatusListItem : UserControl
    {
        public UCGolfGameStatusListItem()
        {
            this.InitializeComponent();
        }
    }
}
