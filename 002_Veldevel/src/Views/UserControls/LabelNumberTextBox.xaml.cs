using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Veldevel.Extension;
using EVTELIN.Common.Utility;
using System.Text.RegularExpressions;

namespace Veldevel.Views.UserControls
{
    public partial class LabelNumberTextBox : UserControl, INotifyPropertyChanged
    {
        private bool _focusChanged = false;

        public bool IsFocusChanged
        {
            get => _focusChanged;
            set
            {
                _focusChanged = value;
                this.OnPropertyChanged("IsFocusChanged");
            }
        }

        #region DependencyProperty
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText",
                typeof(string),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(""));

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// The property is registered as Brush, but the wrapper casts to SolidColorBrush. Only a
        /// SolidColorBrush can be assigned without the getter throwing.
        /// </summary>
        public static readonly DependencyProperty HeaderColorProperty =
           DependencyProperty.Register("HeaderColor",
               typeof(Brush),
               typeof(LabelNumberTextBox),
               new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush HeaderColor
        {
            get => (SolidColorBrush)GetValue(HeaderColorProperty);
            set => SetValue(HeaderColorProperty, value);
        }

        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize",
                typeof(int),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(0));

        public int HeaderFontSize
        {
            get => (int)GetValue(HeaderFontSizeProperty);
            set => SetValue(HeaderFontSizeProperty, value);
        }

        public static readonly DependencyProperty HeaderGapProperty =
           DependencyProperty.Register("HeaderGap",
               typeof(int),
               typeof(LabelNumberTextBox),
               new PropertyMetadata(0));

        public int HeaderGap
        {
            get => (int)GetValue(HeaderGapProperty);
            set => SetValue(HeaderGapProperty, value);
        }

        public static readonly DependencyProperty InputTextSizeProperty =
          DependencyProperty.Register("InputTextSize",
              typeof(int),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(0));

        public int InputTextSize
        {
            get => (int)GetValue(InputTextSizeProperty);
            set => SetValue(InputTextSizeProperty, value);
        }

        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont",
                typeof(FontFamily),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(null));

        public FontFamily InputTextFont
        {
            get => (FontFamily)GetValue(InputTextFontProperty);
            set => SetValue(InputTextFontProperty, value);
        }

        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight",
                typeof(FontWeight),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(FontWeights.Normal));

        public FontWeight InputTextWeight
        {
            get => (FontWeight)GetValue(InputTextWeightProperty);
            set => SetValue(InputTextWeightProperty, value);
        }

        public static readonly DependencyProperty InputTextProperty =
          DependencyProperty.Register("InputText",
              typeof(string),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(""));

        public string InputText
        {
            get => (string)(GetValue(InputTextProperty));
            set => SetValue(InputTextProperty, value);
        }

        public static readonly DependencyProperty InputTextColorProperty =
          DependencyProperty.Register("InputTextColor",
              typeof(SolidColorBrush),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush InputTextColor
        {
            get => (SolidColorBrush)GetValue(InputTextColorProperty);
            set => SetValue(InputTextColorProperty, value);
        }

        public static readonly DependencyProperty InputTextBackColorProperty =
          DependencyProperty.Register("InputTextBackColor",
              typeof(SolidColorBrush),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(new SolidColorBrush(Colors.White)));

        public SolidColorBrush InputTextBackColor
        {
            get => (SolidColorBrush)GetValue(InputTextBackColorProperty);
            set => SetValue(InputTextBackColorProperty, value);
        }

        public static readonly DependencyProperty HintTextProperty =
         DependencyProperty.Register("HintText",
             typeof(string),
             typeof(LabelNumberTextBox),
             new PropertyMetadata(""));

        public string HintText
        {
            get => (string)GetValue(HintTextProperty);
            set => SetValue(HintTextProperty, value);
        }

        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign",
                typeof(HorizontalAlignment),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(HorizontalAlignment.Center));

        public HorizontalAlignment ContentHorzAlign
        {
            get => (HorizontalAlignment)GetValue(ContentHorzAlignProperty);
            set => SetValue(ContentHorzAlignProperty, value);
        }

        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign",
                typeof(VerticalAlignment),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(VerticalAlignment.Center));

        public VerticalAlignment ContentVertAlign
        {
            get => (VerticalAlignment)GetValue(ContentVertAlignProperty);
            set => SetValue(ContentVertAlignProperty, value);
        }

        public static readonly DependencyProperty InputDirectionProperty =
            DependencyProperty.Register("InputDirection",
                typeof(TextAlignment),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(TextAlignment.Left));

        public TextAlignment InputDirection
        {
            get => (TextAlignment)GetValue(InputDirectionProperty);
            set => SetValue(InputDirectionProperty, value);
        }

        /// <summary>
        /// HasFocus is read only in the Loaded handler. Changing it after load does not move focus.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty =
          DependencyProperty.Register("HasFocus",
              typeof(bool),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(false));

        public bool HasFocus
        {
            get => (bool)GetValue(HasFocusProperty);
            set => SetValue(HasFocusProperty, value);
        }

        /// <summary>
        /// Defaults to 0. The Mask callback writes tbInput.MaxLength directly and does not go
        /// through this property.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
          DependencyProperty.Register("MaxLength",
              typeof(int),
              typeof(LabelNumberTextBox),
              new PropertyMetadata(0));

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask",
                typeof(TextBoxMask),
                typeof(LabelNumberTextBox),
                new PropertyMetadata(TextBoxMask.None, (s, e) =>
                {
                    // The callback runs only when Mask changes. Leaving the default None never
                    // calls it, so tbInput keeps the MaxLength it already has.
                    if (s is LabelNumberTextBox labelTextBox)
                        labelTextBox.tbInput.MaxLength = getMaxLengthFromMask((TextBoxMask)e.NewValue);
                }));

        public TextBoxMask Mask
        {
            get => (TextBoxMask)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        /// <summary>
        /// Currency7Digit allows 9 characters, which fits seven digits with two group separators,
        /// as in "1,234,567" (7 + 2 = 9). Every other mask returns 0, which a TextBox treats as no
        /// length limit.
        /// </summary>
        private static int getMaxLengthFromMask(TextBoxMask mask)
        {
            if (mask == TextBoxMask.Currency7Digit) return 9;
            return 0;
        }
        #endregion
        public LabelNumberTextBox()
        {
            InitializeComponent();

            //Binding(Dependency Property)이 동작하도록 DataContext를 명시
            DataContext = this;
            Loaded += LabelNumberTextBox_Loaded;
        }

        #region Event
        /// <summary>
        /// The HasFocus setting is applied once, when the control has loaded and tbInput can take
        /// focus.
        /// </summary>
        private void LabelNumberTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            //HasFocus 프로퍼티로 설정한 셋팅 할당
            if (HasFocus == true) SetInputFocus();
            else if (tbInput.IsKeyboardFocused) Keyboard.ClearFocus();
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Moves the caret to the end of the existing text instead of selecting it, so typing
            // appends.
            tbInput.Select(tbInput.Text.Length, 0);

            IsFocusChanged = true;
            // InputText is refreshed from the box whenever focus is gained or lost. It keeps the
            // last text the box held.
            InputText = tbInput.Text;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = false;
            InputText = tbInput.Text;
        }
        #endregion

        public void SetInputFocus()
        {
            // The caret is placed before Focus is called. GotFocus places it at the end again.
            tbInput.Select(tbInput.Text.Length, 0);
            tbInput.Focus();
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Wpf Textbox에서 정수형 외의 데이터 입력 되지 않도록 처리
        /// (영문 & 특수문자 & 한글 입력 방지)
        /// </summary>
        private void tbInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the composed text is tested. A single keystroke carries
            // one character, so only 0 to 9 get through.
            var regex = new Regex(@"^[0-9]");

            if (!regex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ctrl + V(붙여 넣기),삭제, 공백 "스페이스" 입력 방지
        /// </summary>
        private void tbInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys for which KeyboardUtil.IsNumericInput returns true are swallowed before the
            // TextBox sees them. This check is needed because keys such as space and Ctrl+V do not
            // all reach PreviewTextInput, so the digit filter alone cannot stop them.
            if (KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
            }
        }
    }
}
