/*
 * A labelled text entry control that exposes header, input text, font, colour, length, hint and
 * alignment settings as dependency properties. The control is its own DataContext, so bindings in
 * its markup resolve against those properties. Focus changes on the inner box tbInput copy its
 * current text into InputText and flip IsFocusChanged, which raises PropertyChanged so bound views
 * can react to focus. SetInputFocus and GotoLastWord let outside code put the caret after the last
 * character. Both read tbInput, so they work only after InitializeComponent has run.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Veldevel.Extension;

namespace Veldevel.Views.UserControls
{
    public partial class LabelTextBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsFocusChanged; it is a plain field, not a dependency property, so its
        /// changes reach listeners only through PropertyChanged.
        /// </summary>
        private bool _focusChanged;
        /// <summary>
        /// Set to true by the got-focus handler and to false by the lost-focus handler; the setter
        /// raises PropertyChanged on every assignment, even when the value does not change.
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

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText", typeof(string), typeof(LabelTextBox), new PropertyMetadata(""));
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// The default brush in the metadata is a single object, shared as the default by every
        /// LabelTextBox that does not set its own colour.
        /// </summary>
        public static readonly DependencyProperty HeaderColorProperty = DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LabelTextBox), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public SolidColorBrush HeaderColor
        {
            get { return (SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        /// <summary>
        /// The numeric size, gap and length properties default to 0, so a caller that sets none of
        /// them gets zero for each.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LabelTextBox), new PropertyMetadata(0));
        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        public static readonly DependencyProperty HeaderGapProperty = DependencyProperty.Register("HeaderGap", typeof(int), typeof(LabelTextBox), new PropertyMetadata(0));
        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }

        public static readonly DependencyProperty InputTextSizeProperty = DependencyProperty.Register("InputTextSize", typeof(int), typeof(LabelTextBox), new PropertyMetadata(0));
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so InputTextFont defaults to null until a caller sets a font.
        /// </summary>
        public static readonly DependencyProperty InputTextFontProperty = DependencyProperty.Register("InputTextFont", typeof(FontFamily), typeof(LabelTextBox));
        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }

        public static readonly DependencyProperty InputTextColorProperty = DependencyProperty.Register("InputTextColor", typeof(SolidColorBrush), typeof(LabelTextBox), new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public SolidColorBrush InputTextColor
        {
            get { return (SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }

        public static readonly DependencyProperty InputTextBackColorProperty = DependencyProperty.Register("InputTextBackColor", typeof(SolidColorBrush), typeof(LabelTextBox), new PropertyMetadata(new SolidColorBrush(Colors.White)));
        public SolidColorBrush InputTextBackColor
        {
            get { return (SolidColorBrush)GetValue(InputTextBackColorProperty); }
            set { SetValue(InputTextBackColorProperty, value); }
        }

        /// <summary>
        /// Starts as an empty string; the focus handlers overwrite it with tbInput's text, so a
        /// value set from outside is replaced by whatever the box shows at the next focus change.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register("InputText", typeof(string), typeof(LabelTextBox), new PropertyMetadata(""));
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public static readonly DependencyProperty InputTextWeightProperty = DependencyProperty.Register("InputTextWeight", typeof(FontWeight), typeof(LabelTextBox), new PropertyMetadata(FontWeights.Normal));

        public FontWeight InputTextWeight
        {
            get { return (FontWeight)GetValue(InputTextWeightProperty); }
            set { SetValue(InputTextWeightProperty, value); }
        }

        public static readonly DependencyProperty MaxInputLengthProperty = DependencyProperty.Register("MaxInputLength", typeof(int), typeof(LabelTextBox), new PropertyMetadata(0));
        public int MaxInputLength
        {
            get { return (int)GetValue(MaxInputLengthProperty); }
            set { SetValue(MaxInputLengthProperty, value); }
        }

        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(LabelTextBox), new PropertyMetadata(""));
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        /// <summary>
        /// Both content alignments default to Center.
        /// </summary>
        public static readonly DependencyProperty ContentHorzAlignProperty = DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(LabelTextBox), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }

        public static readonly DependencyProperty ContentVertAlignProperty = DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(LabelTextBox), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }

        public LabelTextBox()
        {
            InitializeComponent();
            // Pointing DataContext at the control itself makes bindings without an explicit source
            // look up these properties on this instance rather than on a parent's data context.
            this.DataContext = this;
        }

        /// <summary>
        /// Marks the control as focused, syncs InputText and puts the caret after the last
        /// character; for empty text, Select(0, 0) simply puts the caret at the start.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = true;
            InputText = tbInput.Text;        // 클릭되어 InputText설정된 텍스트로 변경
            tbInput.Select(tbInput.Text.Length, 0);    // 커서를 문장 맨 끝 번호로 이동 
        }

        /// <summary>
        /// Clears the focus flag and copies the box's text into InputText once more, so edits typed
        /// while focused stay in the property after focus leaves.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = false;
            InputText = tbInput.Text;         // 클릭해제되어도 설정 유지
        }

        /// <summary>
        /// Moves the caret to the end, then asks for keyboard focus on tbInput; Focus returns false
        /// and has no effect if the box cannot take focus, for instance while it is disabled or
        /// hidden.
        /// </summary>
        public void SetInputFocus()
        {
            tbInput.Select(tbInput.Text.Length, 0);    // 커서를 문장 맨 끝 번호로 이동 
            tbInput.Focus();
        }

        /// <summary>
        /// Syncs InputText from the box and moves the caret to the end without asking for focus.
        /// </summary>
        public void GotoLastWord()
        {
            InputText = tbInput.Text;         // 클릭해제되어도 설정 유지
            tbInput.Select(tbInput.Text.Length, 0);    // 커서를 문장 맨 끝 번호로 이동 
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke raises nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
