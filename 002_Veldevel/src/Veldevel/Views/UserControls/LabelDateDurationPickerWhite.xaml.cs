/*
 * Labeled date-range control that exposes the same styling dependency properties as the
 * single-date controls, plus DateTimes, which holds a SelectedDatesCollection and announces each
 * replacement through PropertyChanged. InputText has a change callback: WPF calls the static
 * OnInputTextChanged when the value changes, that method forwards to the instance's
 * RaiseInputTextChanged, and that raises InputTextChanged with the old and new strings, so code
 * can react without a binding. The focus handlers only toggle IsFocusChanged, and the constructor
 * makes the control its own DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// LabelDateDurationPickerWhite.xaml의 상호 작용 논리
    /// </summary>
    public partial class LabelDateDurationPickerWhite : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsFocusChanged, written through the property by the focus handlers.
        /// </summary>
        private bool _focusChanged;
        /// <summary>
        /// Public field behind DateTimes, null until something assigns it. Writing the field
        /// directly bypasses the property and raises no PropertyChanged, so listeners learn only of
        /// assignments made through DateTimes.
        /// </summary>
        public SelectedDatesCollection dateTimes = null;

        // INotifyPropertyChanged 인터페이스의 이벤트 헨들러
        public new event PropertyChangedEventHandler PropertyChanged;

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
        /// Replaces the whole collection reference and notifies. Adding or removing dates inside
        /// the existing collection does not pass through this setter and raises nothing here.
        /// </summary>
        public SelectedDatesCollection DateTimes
        {
            get { return dateTimes; }
            set
            {
                dateTimes = value;
                OnPropertyChanged(nameof(DateTimes));
            }
        }
        /// <summary>
        /// Each registration below pairs with a CLR wrapper that only calls GetValue or SetValue.
        /// Bindings and styles bypass the wrapper, so setter logic belongs in metadata callbacks,
        /// as with InputText.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(""));
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush HeaderColor
        {
            get { return (SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(14));
        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(10));
        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(20));
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(null));
        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }
        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }
        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(FontWeights.Normal));
        public FontWeight InputTextWeight
        {
            get { return (FontWeight)GetValue(InputTextWeightProperty); }
            set { SetValue(InputTextWeightProperty, value); }
        }
        /// <summary>
        /// Unlike the other properties, this one has a change callback. The default string is
        /// computed once at type initialisation, and WPF does not invoke the callback for the
        /// default value. The first event therefore fires only on the first assignment that differs
        /// from the current value, and assigning the same string twice raises it once.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
        DependencyProperty.Register("InputText", typeof(string), typeof(LabelDateDurationPickerWhite),
            new PropertyMetadata(DateTime.Now.ToString("yyyy-MM-dd"), OnInputTextChanged));
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public event EventHandler<InputTextChangedEventArgs> InputTextChanged;

        /// <summary>
        /// Static because PropertyMetadata takes a static callback. The as-cast gives null for any
        /// other owner type, and then nothing is raised. OldValue and NewValue arrive as null when
        /// the property held or receives null.
        /// </summary>
        private static void OnInputTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LabelDateDurationPickerWhite;
            control?.RaiseInputTextChanged(e.OldValue as string, e.NewValue as string);
        }

        /// <summary>
        /// Protected virtual, so a subclass can intercept or extend the notification. With the
        /// null-conditional call, the event args are created only when there is at least one
        /// subscriber.
        /// </summary>
        protected virtual void RaiseInputTextChanged(string oldValue, string newValue)
        {
            InputTextChanged?.Invoke(this, new InputTextChangedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// Immutable payload: both values are set once in the constructor and have only getters.
        /// </summary>
        public class InputTextChangedEventArgs : EventArgs
        {
            public string OldValue { get; }
            public string NewValue { get; }

            public InputTextChangedEventArgs(string oldValue, string newValue)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }

        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }
        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelDateDurationPickerWhite), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run before any named element is used. The self-assigned
        /// DataContext replaces the one inherited from the parent for this control and its
        /// children.
        /// </summary>
        public LabelDateDurationPickerWhite()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Only toggles the flag. Unlike LabelCalendarWhite, it does not move the caret.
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
        /// Raised by the IsFocusChanged and DateTimes setters. Dependency properties notify through
        /// their own mechanism and do not use this method.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged 이벤트 호출
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }


}
