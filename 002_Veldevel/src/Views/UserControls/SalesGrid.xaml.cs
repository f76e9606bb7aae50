/*
 * A Grid whose row and column definitions are built from strings set on Rows and Cols. Each change
 * callback splits its string on commas and spaces and appends one definition per token: a whole
 * number becomes a pixel size, "auto" becomes Auto, and anything else becomes one star.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// SalesGrid.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SalesGrid : System.Windows.Controls.Grid
    {
        public string Rows
        {
            get { return (string)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string, which the callback treats as "add nothing".
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
        DependencyProperty.Register("Rows", typeof(string), typeof(SalesGrid),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(RowsValueChanged)));

        public string Cols
        {
            get { return (string)GetValue(ColsProperty); }
            set { SetValue(ColsProperty, value); }
        }

        public static readonly DependencyProperty ColsProperty =
            DependencyProperty.Register("Cols", typeof(string), typeof(SalesGrid),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(ColsValueChanged)));

        /// <summary>
        /// Appends without clearing, so setting Rows again adds more rows after the existing ones.
        /// Example: "40, auto, *" gives rows of 40 pixels, Auto and 1*, while "2*" also gives 1*
        /// because it is neither a number nor "auto".
        /// </summary>
        private static void RowsValueChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((obj as SalesGrid) == null || string.IsNullOrEmpty(e.NewValue.ToString()))
                return;

            SalesGrid grd = obj as SalesGrid;

            // Both separators are used and empty entries are dropped, so "40,  auto" yields
            // exactly two tokens.
            string[] arrRows = grd.Rows.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string strRow in arrRows)
            {
                RowDefinition rDefinition = new RowDefinition();

                int iHeight = 0;
                // The text is trimmed for the number test, while the "auto" test is not
                // case-sensitive.
                if (Int32.TryParse(strRow.Trim(), out iHeight))
                    rDefinition.Height = new GridLength(iHeight);
                else if (strRow.ToLower() == "auto")
                    rDefinition.Height = GridLength.Auto;
                else
                    rDefinition.Height = new GridLength(1, GridUnitType.Star);

                grd.RowDefinitions.Add(rDefinition);
            }
        }
        /// <summary>
        /// Same parsing as RowsValueChanged, but for columns. Each setting of Cols likewise appends
        /// to any existing columns.
        /// </summary>
        private static void ColsValueChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((obj as SalesGrid) == null || string.IsNullOrEmpty(e.NewValue.ToString()))
                return;

            SalesGrid grd = obj as SalesGrid;

            string[] strCols = grd.Cols.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string sCol in strCols)
            {
                ColumnDefinition cDefinition = new ColumnDefinition();

                int iWidth = 0;
                if (Int32.TryParse(sCol.Trim(), out iWidth))
                    cDefinition.Width = new GridLength(iWidth);
                else if (sCol.ToLower() == "auto")
                    cDefinition.Width = GridLength.Auto;
                else
                    cDefinition.Width = new GridLength(1, GridUnitType.Star);

                grd.ColumnDefinitions.Add(cDefinition);
            }
        }
        public SalesGrid()
        {
            InitializeComponent();
        }
    }
}
