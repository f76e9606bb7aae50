/*
 * Backs an operator control-panel popup that binds to itself and always gets an owner window: the
 * given parent, or the application's main window when none is passed.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// 操作者コントロールパネル
    /// </summary>
    public partial class ControlPopup : PopupBase
    {
        public ControlPopup(System.Windows.Window parent = null)
        {
            InitializeComponent();

            this.DataContext = this;

            if (parent != null)
            {
                this.Owner = parent;
            }
            else
            {
                this.Owner = Application.Current.MainWindow;
            }

        }
    }
}
