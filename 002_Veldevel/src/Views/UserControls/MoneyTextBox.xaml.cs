/*
 * A currency entry control: the inner box tbInput holds the amount, CurrencyText supplies the unit
 * text, and the control is its own DataContext so its markup binds to its dependency properties.
 * Setting Mask fires a callback that writes a matching maximum length straight into tbInput. On
 * each Loaded event, HasFocus decides whether the box takes keyboard focus or drops it. The focus
 * handlers copy the box's text into InputText and flip IsFocusChanged, which raises
 * PropertyChanged for listeners.
 */
using Veldevel.Extension;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    public partial class MoneyTextBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Maps a mask to a character limit for tbInput: Currency7Digit gives 9, and every other
        /// mask, None included, gives 0, which a WPF TextBox treats as no limit.
        /// </summary>
        private static int getMaxLengthFromMask(TextBoxMask mask)
        {
            switch (mask)
            {
                case TextBoxMask.Currency7Digit:
                    return 9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Backing field for IsFocusChanged; it sits outside the dependency property system and is
        /// reported only through PropertyChanged.
        /// </summary>
        private bool _focusChanged;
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
        /// The unit text falls back to the string given in the metadata when the caller sets none.
        /// </summary>
        public static readonly DependencyProperty CurrencyTextProperty = DependencyProperty.Register("CurrencyText", typeof(string), typeof(MoneyTextBox), new PropertyMetadata("원"));
        public string CurrencyText
        {
            get { return (string)GetValue(CurrencyTextProperty); }
            set { SetValue(CurrencyTextProperty, value); }
        }

        public static readonly DependencyProperty InputTextSizeProperty = DependencyProperty.Register("InputTextSize", typeof(int), typeof(MoneyTextBox), new PropertyMetadata(0));
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }

        public static readonly DependencyProperty InputTextFontProperty = DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(MoneyTextBox));
        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }

        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register("InputText", typeof(string), typeof(MoneyTextBox), new PropertyMetadata(""));
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public static readonly DependencyProperty InputTextColorProperty = DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(MoneyTextBox), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }

        public static readonly DependencyProperty InputTextBackColorProperty = DependencyProperty.Register("InputTextBackColor", typeof(SolidColorBrush), typeof(MoneyTextBox), new PropertyMetadata(new SolidColorBrush(Colors.White)));
        public SolidColorBrush InputTextBackColor
        {
            get { return (SolidColorBrush)GetValue(InputTextBackColorProperty); }
            set { SetValue(InputTextBackColorProperty, value); }
        }

        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(MoneyTextBox), new PropertyMetadata(""));
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        public static readonly DependencyProperty ContentHorzAlignProperty = DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(MoneyTextBox), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }

        public static readonly DependencyProperty ContentVertAlignProperty = DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(MoneyTextBox), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }

        /// <summary>
        /// Read when the control loads: true pulls keyboard focus into tbInput, and false clears
        /// focus if tbInput already holds it. HasFocus has no change callback, so a later change
        /// takes effect only at the next Loaded event.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty = DependencyProperty.Register("HasFocus", typeof(bool), typeof(MoneyTextBox), new PropertyMetadata(false));
        public bool HasFocus
        {
            get { return (bool)GetValue(HasFocusProperty); }
            set { SetValue(HasFocusProperty, value); }
        }

        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(MoneyTextBox), new PropertyMetadata(0));
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }


        /// <summary>
        /// The callback runs only when Mask actually changes, so with the default None it never
        /// runs and tbInput keeps its own MaxLength. Setting Currency7Digit gives tbInput.MaxLength
        /// 9, and setting None afterwards gives 0.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(TextBoxMask), typeof(MoneyTextBox), new PropertyMetadata(TextBoxMask.None, new PropertyChangedCallback((s, e) =>
        {
            // The callback is static, so the instance comes from the sender; the as-cast with a
            // null check makes a sender of any other type do nothing.
            MoneyTextBox tb = s as MoneyTextBox;
            if (tb != null)
            {
                tb.tbInput.MaxLength = getMaxLengthFromMask((TextBoxMask)e.NewValue);
            }
        })));

        public TextBoxMask Mask
        {
            get { return (TextBoxMask)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public MoneyTextBox()
        {
            InitializeComponent();
            this.DataContext = this;
            // The focus work waits for Loaded because keyboard focus can only be given once the
            // control is in the visual tree. Loaded can fire again when the control re-enters the
            // tree, and the handler reapplies HasFocus each time.
            this.Loaded += MoneyTextBox_Loaded;
        }

        private void MoneyTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (HasFocus)
            {
                SetInputFocus();
            }
            else if (tbInput.IsKeyboardFocused)
            {
                // Keyboard.ClearFocus removes keyboard focus from whatever element holds it, which
                // here is tbInput.
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Marks the control as focused, copies the box's text into InputText and leaves the caret
        /// after the last character.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = true;
            InputText = tbInput.Text;        // 클릭되어 InputText설정된 텍스트로 변경
            tbInput.Select(tbInput.Text.Length, 0);    // 커서를 문장 맨 끝 번호로 이동 
        }

        /// <summary>
        /// Copies the text once more when focus leaves, so edits typed while focused stay in
        /// InputText.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = false;
            InputText = tbInput.Text;         // 클릭해제되어도 설정 유지
        }

        /// <summary>
        /// The caret goes to the end first, then Focus asks for keyboard focus; Focus returns false
        /// and has no effect if tbInput cannot take it.
        /// </summary>
        public void SetInputFocus()
        {
            tbInput.Select(tbInput.Text.Length, 0);    // 커서를 문장 맨 끝 번호로 이동 
            tbInput.Focus();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke skips raising the event when nobody listens.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
