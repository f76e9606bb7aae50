/*
 * Exposes the settings of a labeled date picker as dependency properties and keeps InputText as
 * the picked date in yyyy-MM-dd form. The control sets itself as its own DataContext so that its
 * XAML binds to these properties. When the inner Dp_Date picker's selection changes, the handler
 * reformats the new date into InputText, and a cleared selection leaves the last text in place.
 * Focus entering and leaving the inner text box toggles IsFocusChanged, which is announced through
 * INotifyPropertyChanged rather than as a dependency property.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// Interaction logic for LabelDatePicker.xaml
    /// </summary>
    public partial class LabelDatePicker : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelDatePicker), new PropertyMetadata(""));
        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelDatePicker), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelDatePicker), new PropertyMetadata(14));
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelDatePicker), new PropertyMetadata(10));
        /// <summary>
        /// Together with the header size and gap, the defaults are 14 for the header font, 10 for
        /// the gap and 20 for the input text; all are ints, so fractional sizes cannot be set
        /// through them.
        /// </summary>
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelDatePicker), new PropertyMetadata(20));
        /// <summary>
        /// The metadata has no default value, so the font is null until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelDatePicker), new PropertyMetadata());
        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelDatePicker), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelDatePicker), new PropertyMetadata(FontWeights.Normal));
        /// <summary>
        /// The default is today's date as yyyy-MM-dd, but it is evaluated once when the class's
        /// static fields initialize, so every instance created later in the same run starts with
        /// that same date string.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(LabelDatePicker), new PropertyMetadata(DateTime.Now.ToString("yyyy-MM-dd")));
        /// <summary>
        /// Both content alignments default to centered.
        /// </summary>
        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelDatePicker), new PropertyMetadata(HorizontalAlignment.Center));
        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelDatePicker), new PropertyMetadata(VerticalAlignment.Center));

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }
        public SolidColorBrush HeaderColor
        {
            get { return (SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }
        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }
        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }
        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }
        public FontWeight InputTextWeight
        {
            get { return (FontWeight)GetValue(InputTextWeightProperty); }
            set { SetValue(InputTextWeightProperty, value); }
        }
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }
        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }
        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }

        public LabelDatePicker()
        {
            InitializeComponent();

            // Pointing DataContext at the control itself lets the XAML bindings reach the
            // dependency properties above; it also replaces any DataContext the control would
            // otherwise inherit from its parent, for its children as well.
            this.DataContext = this;
        }
        // ================================
        // NOTIFY & INVOKE AN EVENT 
        // ================================
        private bool _focusChanged;
        /// <summary>
        /// This is a plain CLR property, so change notification comes only from the explicit
        /// OnPropertyChanged call in the setter, and it is raised on every set, even when the value
        /// is unchanged.
        /// </summary>
        public bool IsFocusChanged
        {
            get { return _focusChanged; }
            set
            {
                _focusChanged = value;
                OnPropertyChanged("IsFocusChanged");
            }
        }
        /// <summary>
        /// Sets IsFocusChanged to true; TextBox_LostFocus sets it back to false, so it reads true
        /// between a GotFocus and the next LostFocus.
        /// </summary>
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            IsFocusChanged = true;
        }
        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            IsFocusChanged = false;
        }
        public void SetInputFocus()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property; the null check skips the call when
        /// nothing has subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private void DatePicker_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void DatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void Dp_Date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection arrives as a null SelectedDate, and returning early keeps the
            // previous InputText instead of blanking it.
            if (!this.Dp_Date.SelectedDate.HasValue)
                return;
            // The nullable date is turned into text with the current culture's format and then
            // parsed back under the same culture, so only the fixed format on the next line
            // decides what reaches InputText.
            var date = DateTime.Parse(this.Dp_Date.SelectedDate.ToString());
            // Uses a zero-padded year-month-day form that matches the default value, so the text
            // set here does not depend on the user's locale.
            this.InputText = date.ToString("yyyy-MM-dd");
        }
    }
}
