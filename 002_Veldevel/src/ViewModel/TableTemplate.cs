/*
 * Picks the WPF template for a table cell from its TableType: Set uses tableSet, Order uses
 * tableOrder, and Empty or any other value uses tableAdd. The three templates are supplied through
 * the properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.ViewModel
{
    public class TableTemplate : DataTemplateSelector
    {
        public DataTemplate tableAdd { get; set; }
        public DataTemplate tableSet { get; set; }
        public DataTemplate tableOrder { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var info = item as TableInfo;
            switch (info.TableType)
            {
                case TableType.Set:
                    return tableSet;
                case TableType.Order:
                    return tableOrder;
                default:
                    return tableAdd;
            }
        }
    }
}
