/*
 * A Grid whose rows and columns are declared as text instead of nested definition elements.
 * Setting the string dependency property Rows or Cols runs a static change callback that splits
 * the text on commas and spaces and appends one row or column definition per token. Each token
 * gives a fixed size if it is an integer, automatic sizing if it reads "auto", or otherwise one
 * star share. Definitions are added to those already in the grid.
 */
using System.Windows;
using System.Windows.Controls;




namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Interaction logic for UCMenuCategory.xaml
    /// </summary>
    public partial class UCMenuCategory : Grid
    {
        public UCMenuCategory()
        {
            InitializeComponent();
        }
        public string Rows
        {
            get { return (string)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public string Cols
        {
            get { return (string)GetValue(ColsProperty); }
            set { SetValue(ColsProperty, value); }
        }

        /// <summary>
        /// The default empty string adds no rows, because the callback returns early on empty
        /// values.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows",
                typeof(string), typeof(UCMenuCategory),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(RowsValueChanged)));

        public static readonly DependencyProperty ColsProperty =
            DependencyProperty.Register("Cols", 
                typeof(string), typeof(UCMenuCategory), 
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(ColsValueChanged)));

        private static void RowsValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if ((obj as UCMenuCategory) == null) return;
            // An empty new value leaves the grid unchanged and adds nothing.
            if (string.IsNullOrEmpty(e.NewValue.ToString())) return;
            UCMenuCategory panel = (obj as UCMenuCategory);

            // RemoveEmptyEntries drops gaps, so "40,, auto" yields the two tokens "40" and "auto".
            var rows = panel.Rows.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string row in rows)
            {

                RowDefinition rowDefinition = new RowDefinition();
                // The token "40" becomes a fixed height of 40 device-independent pixels.
                if (int.TryParse(row.Trim(), out int i))
                {
                    rowDefinition.Height = new GridLength(i);
                }
                else if (row.ToLower() == "auto")
                {
                    rowDefinition.Height = GridLength.Auto;
                }
                else
                {
                    // Any other token, including "*" or "2*", gets a single star share. For
                    // example, "40, auto, 2*" produces 40, Auto and 1*.
                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                }

                panel.RowDefinitions.Add(rowDefinition);
            }
        }

        private static void ColsValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

            if ((obj as UCMenuCategory) == null) return;
            if (string.IsNullOrEmpty(e.NewValue.ToString())) return;
            UCMenuCategory panel = (obj as UCMenuCategory);

            // Columns are parsed by the same rules as rows: integer means fixed width, "auto" in
            // any case means Auto, and anything else means one star.
            var cols = panel.Cols.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string col in cols)
            {

                ColumnDefinition columnDefinition = new ColumnDefinition();
                if (int.TryParse(col.Trim(), out int i))
                {
                    columnDefinition.Width = new GridLength(i);
                }
                else if (col.ToLower() == "auto")
                {
                    columnDefinition.Width = GridLength.Auto;
                }
                else
                {
                    columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                }

                panel.ColumnDefinitions.Add(columnDefinition);
            }
        }
    }
}
