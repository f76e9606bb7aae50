/*
 * Holds the bindable settings for a labeled text element: the header's text, color, size and font;
 * the gap; and the value text with its size, font, color, weight, margin and alignment. The
 * control makes itself its own DataContext so that its XAML binds directly to these dependency
 * properties. Focus entering and leaving the inner text element sets IsFocusChanged, which is
 * reported through INotifyPropertyChanged. SetInputFocus lets a caller move keyboard focus to the
 * tbInput element.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// Interaction logic for LabelTextBlock.xaml
    /// </summary>
    public partial class LabelTextBlock : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelTextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelTextBlock), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// The defaults are 14 for the header font size, 10 for the header gap and 20 for the value
        /// text size; all are ints, so fractional sizes cannot be set through them.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelTextBlock), new PropertyMetadata(14));
        /// <summary>
        /// HeaderTextFont and InputTextFont are both registered with empty metadata, so each
        /// defaults to null until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty HeaderTextFontProperty =
            DependencyProperty.Register("HeaderTextFont", typeof(FontFamily), typeof(LabelTextBlock), new PropertyMetadata());
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelTextBlock), new PropertyMetadata(10));
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelTextBlock), new PropertyMetadata(20));
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelTextBlock), new PropertyMetadata());
        /// <summary>
        /// The value text defaults to black and normal weight, with a new brush created for the
        /// default.
        /// </summary>
        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelTextBlock), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelTextBlock), new PropertyMetadata(FontWeights.Normal));
        /// <summary>
        /// The displayed value text, empty by default.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(LabelTextBlock), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty InputTextTypeProperty =
            DependencyProperty.Register("InputTextType", typeof(string), typeof(LabelTextBlock), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Both content alignments default to centered.
        /// </summary>
        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelTextBlock), new PropertyMetadata(HorizontalAlignment.Center));
        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelTextBlock), new PropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// The margin is kept as a string rather than a Thickness; the default lists four values
        /// separated by spaces.
        /// </summary>
        public static readonly DependencyProperty InputTextMarginProperty =
            DependencyProperty.Register("InputTextMargin", typeof(string), typeof(LabelTextBlock), new PropertyMetadata("10 0 10 0"));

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
        public FontFamily HeaderTextFont
        {
            get { return (FontFamily)GetValue(HeaderTextFontProperty); }
            set { SetValue(HeaderTextFontProperty, value); }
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
        public string InputTextType
        {
            get { return (string)GetValue(InputTextTypeProperty); }
            set { SetValue(InputTextTypeProperty, value); }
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
        public string InputTextMargin
        {
            get { return (string)GetValue(InputTextMarginProperty); }
            set { SetValue(InputTextMarginProperty, value); }
        }

        public LabelTextBlock()
        {
            InitializeComponent();

            // Pointing DataContext at the control itself lets the XAML bindings reach the
            // dependency properties above; it also replaces any DataContext the control would
            // inherit from its parent.
            this.DataContext = this;
        }
        // ================================
        // NOTIFY & INVOKE AN EVENT 
        // ================================
        private bool _focusChanged;
        /// <summary>
        /// This is a plain CLR property, so notification comes only from the setter's
        /// OnPropertyChanged call, which fires on every set, even when the value is unchanged.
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
        /// <summary>
        /// Focus returns false and changes nothing when the element cannot take focus at that
        /// moment, and that result is discarded here.
        /// </summary>
        public void SetInputFocus()
        {
            tbInput.Focus();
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
    }
}
