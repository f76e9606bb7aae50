/*
 * Code-behind for a popup that is its own DataContext, so its XAML can bind to PayOrderSeq, a
 * string any caller may set.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Properties;
using Veldevel.ViewModel;
using EVTELIN.Common.Utility;
using System.Windows;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// PopupPayOrder_TableSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PopupPayOrder_TableSetting : PopupBase
    {
        public string PayOrderSeq { get; set; }
        public PopupPayOrder_TableSetting()
        {
            InitializeComponent();
            this.DataContext = this;

        }
    }
}
