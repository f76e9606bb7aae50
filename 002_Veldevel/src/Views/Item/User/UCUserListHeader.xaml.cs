/*
 * Code-behind for the clerk list header; it only loads its XAML layout.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.User
{
    public partial class UCUserListHeader : UserControl
    {
        public UCUserListHeader()
        {
            InitializeComponent();
        }
    }
}
