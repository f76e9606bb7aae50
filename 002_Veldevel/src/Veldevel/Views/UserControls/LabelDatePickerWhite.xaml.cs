/*
 * Labeled single-date control whose InputText string is kept in yyyy-MM-dd form and updated from
 * the date picker Dp_Date. When a date is selected, the handler reformats it and writes InputText,
 * which notifies any binding on that property. The styling properties mirror those of the other
 * label controls, the focus handlers toggle IsFocusChanged with PropertyChanged, and the
 * constructor sets the control as its own DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// LabelDatePickerWhite.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LabelDatePickerWhite : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsFocusChanged, written through the property so that changes are
        /// announced.
        /// </summary>
        private bool _focusChanged;
        // INotifyPropertyChanged 인터페이스의 이벤트 헨들러
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True between the text box's GotFocus and LostFocus. The setter raises PropertyChanged on
        /// every assignment, including repeats of the same value.
        /// </summary>
        public bool IsFocusChanged
        {
            get { return _focusChanged; }
            set
            {
                _focusChanged = value;
                OnPropertyChanged(nameof(IsFocusChanged));
            }
        }

        /// <summary>
        /// Each registration below pairs with a CLR wrapper that only calls GetValue or SetValue.
        /// Bindings and styles bypass the wrapper.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelDatePickerWhite), new PropertyMetadata(""));
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelDatePickerWhite), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush HeaderColor
        {
            get { return (SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelDatePickerWhite), new PropertyMetadata(14));
        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelDatePickerWhite), new PropertyMetadata(10));
        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelDatePickerWhite), new PropertyMetadata(20));
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelDatePickerWhite), new PropertyMetadata(null));
        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }
        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelDatePickerWhite), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }
        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelDatePickerWhite), new PropertyMetadata(FontWeights.Normal));
        public FontWeight InputTextWeight
        {
            get { return (FontWeight)GetValue(InputTextWeightProperty); }
            set { SetValue(InputTextWeightProperty, value); }
        }
        /// <summary>
        /// The default is formatted once, at type initialisation, so each instance starts with the
        /// date on which the class was first used. Later values come from Dp_Date selections or
        /// from callers.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
        DependencyProperty.Register("InputText", typeof(string), typeof(LabelDatePickerWhite), new PropertyMetadata(DateTime.Now.ToString("yyyy-MM-dd")));
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }
        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelDatePickerWhite), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }
        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelDatePickerWhite), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }
        /// <summary>
        /// InitializeComponent runs first so that Dp_Date exists for the selection handler. The
        /// self-assigned DataContext replaces the inherited one.
        /// </summary>
        public LabelDatePickerWhite()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Only sets the flag and leaves the caret where it is.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = true;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = false;
        }

        public void SetInputFocus()
        {
        }

        /// <summary>
        /// Used by IsFocusChanged. Nothing is raised when there are no subscribers.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged 이벤트 호출
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private void DatePicker_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void DatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when Dp_Date's selection changes and turns the selected date into InputText.
        /// </summary>
        private void Dp_Date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection returns early, so InputText keeps its previous value instead of
            // being emptied.
            if (Dp_Date.SelectedDate == null)
            {
                return;
            }

            // Round-trips through a string. The nullable DateTime's ToString uses the current
            // culture's date and time pattern, and DateTime.Parse reads it back with that same
            // culture, giving the same calendar day with its time part.
            DateTime dd = DateTime.Parse(Dp_Date.SelectedDate.ToString());

            // The custom yyyy-MM-dd format drops the time and writes a four-digit year, a
            // two-digit month and a two-digit day joined by hyphens. For example, the ninth day of
            // the third month ends in -03-09.
            this.InputText = dd.ToString("yyyy-MM-dd");
        }
    }

}
