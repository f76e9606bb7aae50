/*
 * Wraps a text box with a header and turns what the user types into one of three forms, chosen in
 * TbInput_TextChanged. In SecureMode the real characters collect in SecureText while the box shows
 * SecureChar repeated. Otherwise, a non-empty InputMask rewrites the text to fit the mask's
 * PromptChar slots, and with neither set the text passes through unchanged. Each branch re-raises
 * the edit as this control's TextChanged event, once per user edit. InputText is refreshed from
 * the box only when focus enters or leaves it, and HasFocus requests keyboard focus once the
 * control has loaded.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    /// <summary>
    /// Interaction logic for LabelMaskedTextBox.xaml
    /// </summary>
    public partial class LabelMaskedTextBox : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelMaskedTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelMaskedTextBox), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        /// <summary>
        /// Header font size, header gap and input text size all default to 0 in this control.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelMaskedTextBox), new PropertyMetadata(0));
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelMaskedTextBox), new PropertyMetadata(0));
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelMaskedTextBox), new PropertyMetadata(0));
        /// <summary>
        /// Registered without metadata, so the font is null until set.
        /// </summary>
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelMaskedTextBox));
        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelMaskedTextBox), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(LabelMaskedTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelMaskedTextBox), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty InputTextBackColorProperty =
            DependencyProperty.Register("InputTextBackColor", typeof(SolidColorBrush), typeof(LabelMaskedTextBox), new PropertyMetadata(new SolidColorBrush(Colors.White)));
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(string), typeof(LabelMaskedTextBox), new PropertyMetadata(""));
        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelMaskedTextBox), new PropertyMetadata(HorizontalAlignment.Center));
        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelMaskedTextBox), new PropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// When true, TbInput_TextChanged keeps the real characters in SecureText and shows only
        /// SecureChar in the box; this is checked before InputMask, so the mask is not applied
        /// while secure mode is on.
        /// </summary>
        public static readonly DependencyProperty SecureModeProperty =
            DependencyProperty.Register("SecureMode", typeof(bool), typeof(LabelMaskedTextBox), new PropertyMetadata(false));
        public static readonly DependencyProperty SecureCharProperty =
            DependencyProperty.Register("SecureChar", typeof(char), typeof(LabelMaskedTextBox), new PropertyMetadata('●'));
        /// <summary>
        /// An empty mask, which is the default, turns masking off. Each occurrence of PromptChar in
        /// the mask is a slot for one typed character, and every other character is a literal
        /// placed between slots.
        /// </summary>
        public static readonly DependencyProperty InputMaskProperty =
            DependencyProperty.Register("InputMask", typeof(string), typeof(LabelMaskedTextBox), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Slot marker in InputMask; a typed character equal to it is kept as data rather than
        /// being stripped as a literal.
        /// </summary>
        public static readonly DependencyProperty PromptCharProperty =
            DependencyProperty.Register("PromptChar", typeof(char), typeof(LabelMaskedTextBox), new PropertyMetadata('#'));
        /// <summary>
        /// Holds the real characters in secure mode; after each edit is processed, the box itself
        /// shows only SecureChar.
        /// </summary>
        public static readonly DependencyProperty SecureTextProperty =
            DependencyProperty.Register("SecureText", typeof(string), typeof(LabelMaskedTextBox), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty InputDirectionProperty =
            DependencyProperty.Register("InputDirection", typeof(TextAlignment), typeof(LabelMaskedTextBox), new PropertyMetadata(TextAlignment.Left));
        /// <summary>
        /// Read once, in the Loaded handler, to decide whether to move focus into the box.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.Register("HasFocus", typeof(bool), typeof(LabelMaskedTextBox), new PropertyMetadata(false));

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
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }
        public SolidColorBrush InputTextBackColor
        {
            get { return (SolidColorBrush)GetValue(InputTextBackColorProperty); }
            set { SetValue(InputTextBackColorProperty, value); }
        }
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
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
        public bool SecureMode
        {
            get { return (bool)GetValue(SecureModeProperty); }
            set { SetValue(SecureModeProperty, value); }
        }
        public char SecureChar
        {
            get { return (char)GetValue(SecureCharProperty); }
            set { SetValue(SecureCharProperty, value); }
        }
        public string InputMask
        {
            get { return (string)GetValue(InputMaskProperty); }
            set { SetValue(InputMaskProperty, value); }
        }
        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }
        public string SecureText
        {
            get { return (string)GetValue(SecureTextProperty); }
            set { SetValue(SecureTextProperty, value); }
        }
        public TextAlignment InputDirection
        {
            get { return (TextAlignment)GetValue(InputDirectionProperty); }
            set { SetValue(InputDirectionProperty, value); }
        }
        public bool HasFocus
        {
            get { return (bool)GetValue(HasFocusProperty); }
            set { SetValue(HasFocusProperty, value); }
        }

        public LabelMaskedTextBox()
        {
            InitializeComponent();

            this.DataContext = this;

            this.Loaded += LabelMaskedTextBox_Loaded;
            // Subscribed after InitializeComponent because tbInput exists only once the XAML
            // content has been created.
            tbInput.TextChanged += TbInput_TextChanged;

        }

        private void LabelMaskedTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is requested on Loaded so that the inner box is part of a loaded visual tree;
            // setting HasFocus later has no effect through this handler.
            if (HasFocus)
            {
                SetInputFocus();
            }
        }

        // ================================
        // NOTIFY & INVOKE AN EVENT 
        // ================================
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
        /// Re-raised with the inner box's own change arguments, but with this control as the
        /// sender.
        /// </summary>
        public event TextChangedEventHandler TextChanged;
        /// <summary>
        /// True while the handler itself writes masking characters into the box, so the change
        /// event that this write causes is ignored instead of being read as typed input.
        /// </summary>
        private bool _masking;
        private void TbInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SecureMode)
            {
                // Re-entry from the write below returns here before TextChanged is raised, so
                // subscribers see one event per edit.
                if (_masking)
                    return;

                // Emptying the box by any means also clears SecureText.
                if (string.IsNullOrEmpty(this.tbInput.Text))
                {
                    this.SecureText = string.Empty;
                }
                else
                {
                    // 친 글자는 SecureText로 옮기고, 상자에는 가림 문자(SecureChar)만 보인다
                    string secure = this.SecureText ?? string.Empty;
                    // Each change is replayed on SecureText at the same offset, because the box
                    // and SecureText have equal lengths before the edit. Example: with SecureText
                    // "ab" and box "●●", the user selects the second ● and types x; the box reads
                    // "●x" and the change has offset 1, removed 1 and added 1, so secure becomes
                    // "a" and then "ax".
                    foreach (TextChange change in e.Changes)
                    {
                        // Clamping to the secure length keeps Remove and Insert in range if the
                        // two strings have different lengths.
                        int offset = System.Math.Min(change.Offset, secure.Length);
                        secure = secure.Remove(offset, System.Math.Min(change.RemovedLength, secure.Length - offset))
                                       .Insert(offset, this.tbInput.Text.Substring(change.Offset, change.AddedLength));
                    }
                    this.SecureText = secure;

                    // Replacing Text moves the caret, so its position is saved first and restored
                    // afterwards; the new text has the same length as the edited text, so the
                    // saved index points to the same place.
                    int caret = this.tbInput.CaretIndex;
                    _masking = true;
                    this.tbInput.Text = new string(SecureChar, secure.Length);
                    this.tbInput.CaretIndex = caret;
                    _masking = false;
                }

                // Raised with the arguments of the user's edit, including when the box was
                // emptied.
                TextChanged?.Invoke(this, e);
            }
            else if (!string.IsNullOrEmpty(InputMask))
            {
                // 친 글자를 마스크의 PromptChar 자리에 차례로 놓고, 그 사이 글자는 다음 글자를 칠 때 붙인다
                string typed = new string(this.tbInput.Text.Where(c => c == PromptChar || InputMask.IndexOf(c) < 0).ToArray());
                // typed keeps a character only if it equals PromptChar or does not occur anywhere
                // in InputMask; this strips literals inserted on earlier passes, but it also drops
                // a typed character that matches one of the mask's literals.
                string masked = string.Empty;
                int n = 0;
                // Walks the mask: a PromptChar slot takes the next typed character, any other mask
                // character is copied, and the walk stops once every typed character is placed.
                // Example: mask "###-####" with '#' and text "1234" gives typed "1234" and masked
                // "123-4"; text "123" gives "123" with no trailing dash; typed characters past the
                // last slot are dropped.
                foreach (char m in InputMask)
                {
                    if (n == typed.Length)
                        break;
                    masked += (m == PromptChar) ? typed[n++] : m;
                }

                // Setting Text fires TextChanged again. That second pass finds the text already
                // masked and raises this control's event, so this outer pass must not raise it as
                // well.
                if (masked != this.tbInput.Text)
                {
                    this.tbInput.Text = masked;
                    // The caret goes to the end, because the rewrite can shift characters around
                    // any insertion point.
                    this.tbInput.CaretIndex = masked.Length;
                }
                else
                {
                    TextChanged?.Invoke(this, e);
                }
            }
            else
            {
                // With neither secure mode nor a mask, the edit passes straight through.
                TextChanged?.Invoke(this, e);
            }
        }
        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            IsFocusChanged = true;
            // InputText follows the box only on focus changes, not on each keystroke; in secure
            // mode it receives the masking characters, not SecureText.
            this.InputText = tbInput.Text;
        }
        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            IsFocusChanged = false;
            this.InputText = tbInput.Text;
        }

        /// <summary>
        /// Also called from the Loaded handler when HasFocus is set.
        /// </summary>
        public void SetInputFocus()
        {
            tbInput.Focus();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for IsFocusChanged; the null check skips the call when no handler
        /// is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
