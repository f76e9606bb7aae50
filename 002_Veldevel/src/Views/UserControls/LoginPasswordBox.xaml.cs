/*
 * A header-and-input control built on the LabelTextBox pattern. Header text, colour, font size and
 * gap, input size, maximum length, input text and hint are dependency properties, and the control
 * is its own DataContext so its markup binds to them. Its focus handlers run no code, so InputText
 * and IsFocusChanged change only when they are set from outside or through bindings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    public partial class LoginPasswordBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsFocusChanged; its changes reach listeners only through
        /// PropertyChanged, not through the dependency property system.
        /// </summary>
        private bool _focusChanged;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, including when the new value
        /// equals the old one.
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

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register("HeaderText", typeof(string), typeof(LoginPasswordBox), new PropertyMetadata(""));
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// One default brush object is shared by every instance that leaves HeaderColor unset.
        /// </summary>
        public static readonly DependencyProperty HeaderColorProperty = DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(LoginPasswordBox), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public SolidColorBrush HeaderColor
        {
            get { return (SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        /// <summary>
        /// Font size, gap, input size and maximum length all default to 0 when the caller does not
        /// set them.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(LoginPasswordBox), new PropertyMetadata(0));
        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        public static readonly DependencyProperty HeaderGapProperty = DependencyProperty.Register("HeaderGap", typeof(int), typeof(LoginPasswordBox), new PropertyMetadata(0));
        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }

        public static readonly DependencyProperty InputTextSizeProperty = DependencyProperty.Register("InputTextSize", typeof(int), typeof(LoginPasswordBox), new PropertyMetadata(0));
        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }

        public static readonly DependencyProperty MaxInputLengthProperty = DependencyProperty.Register("MaxInputLength", typeof(int), typeof(LoginPasswordBox), new PropertyMetadata(0));
        public int MaxInputLength
        {
            get { return (int)GetValue(MaxInputLengthProperty); }
            set { SetValue(MaxInputLengthProperty, value); }
        }

        /// <summary>
        /// InputText and HintText start as empty strings, not null, unless a caller assigns null.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register("InputText", typeof(string), typeof(LoginPasswordBox), new PropertyMetadata(""));
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public static readonly DependencyProperty HintTextProperty = DependencyProperty.Register("HintText", typeof(string), typeof(LoginPasswordBox), new PropertyMetadata(""));
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        public LoginPasswordBox()
        {
            InitializeComponent();
            // Making the control its own DataContext means bindings inside it that have no source
            // resolve against these properties instead of an inherited data context.
            this.DataContext = this;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke raises nothing when no listener is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
