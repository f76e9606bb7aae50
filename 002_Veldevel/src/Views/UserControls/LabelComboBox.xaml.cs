/*
 * Wraps a ComboBox named cbInput with a header label, and exposes its text, colours, sizes,
 * alignment, items and selected index as dependency properties that bindings reach because the
 * control is its own DataContext. Focus entering or leaving the inner box flips IsFocusChanged,
 * which raises PropertyChanged so bindings can react to focus. When Items gets a new non-null
 * list, SelectedIndex is copied into cbInput, so a selection set before the items arrived still
 * takes effect.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.UserControls
{
    public partial class LabelComboBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set to true by cbInput_GotFocus and to false by cbInput_LostFocus.
        /// </summary>
        private bool _focusChanged = false;

        public bool IsFocusChanged
        {
            get => _focusChanged;
            // Raises PropertyChanged on every set, even when the value is unchanged.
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
                typeof(LabelComboBox),
                new PropertyMetadata(""));

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// The default brush instance is shared by every LabelComboBox that does not set its own
        /// HeaderColor.
        /// </summary>
        public static readonly DependencyProperty HeaderColorProperty =
           DependencyProperty.Register("HeaderColor",
               typeof(Brush),
               typeof(LabelComboBox),
               new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public SolidColorBrush HeaderColor
        {
            get => (SolidColorBrush)GetValue(HeaderColorProperty);
            set => SetValue(HeaderColorProperty, value);
        }

        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize",
                typeof(int),
                typeof(LabelComboBox),
                 new PropertyMetadata(0));

        public int HeaderFontSize
        {
            get => (int)GetValue(HeaderFontSizeProperty);
            set => SetValue(HeaderFontSizeProperty, value);
        }

        public static readonly DependencyProperty HeaderGapProperty =
           DependencyProperty.Register("HeaderGap",
               typeof(int),
               typeof(LabelComboBox),
                new PropertyMetadata(0));

        public int HeaderGap
        {
            get => (int)GetValue(HeaderGapProperty);
            set => SetValue(HeaderGapProperty, value);
        }

        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont",
                typeof(FontFamily),
                typeof(LabelComboBox),
                 new PropertyMetadata(null));

        public FontFamily InputTextFont
        {
            get => (FontFamily)GetValue(InputTextFontProperty);
            set => SetValue(InputTextFontProperty, value);
        }

        public static readonly DependencyProperty InputTextColorProperty =
          DependencyProperty.Register("InputTextColor",
              typeof(SolidColorBrush),
              typeof(LabelComboBox),
              new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush InputTextColor
        {
            get => (SolidColorBrush)GetValue(InputTextColorProperty);
            set => SetValue(InputTextColorProperty, value);
        }

        public static readonly DependencyProperty InputTextSizeProperty =
          DependencyProperty.Register("InputTextSize",
              typeof(int),
              typeof(LabelComboBox),
               new PropertyMetadata(0));

        public int InputTextSize
        {
            get => (int)GetValue(InputTextSizeProperty);
            set => SetValue(InputTextSizeProperty, value);
        }

        /// <summary>
        /// The value is an empty string until set, not null.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
          DependencyProperty.Register("InputText",
              typeof(string),
              typeof(LabelComboBox),
               new PropertyMetadata(""));

        public string InputText
        {
            get => (string)(GetValue(InputTextProperty));
            set => SetValue(InputTextProperty, value);
        }

        public static readonly DependencyProperty HintTextProperty =
         DependencyProperty.Register("HintText",
             typeof(string),
             typeof(LabelComboBox),
             new PropertyMetadata(""));

        public string HintText
        {
            get => (string)GetValue(HintTextProperty);
            set => SetValue(HintTextProperty, value);
        }

        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign",
                typeof(HorizontalAlignment),
                typeof(LabelComboBox),
                new PropertyMetadata(HorizontalAlignment.Center));

        public HorizontalAlignment ContentHorzAlign
        {
            get => (HorizontalAlignment)GetValue(ContentHorzAlignProperty);
            set => SetValue(ContentHorzAlignProperty, value);
        }

        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign",
                typeof(VerticalAlignment),
                typeof(LabelComboBox),
                new PropertyMetadata(VerticalAlignment.Center));

        public VerticalAlignment ContentVertAlign
        {
            get => (VerticalAlignment)GetValue(ContentVertAlignProperty);
            set => SetValue(ContentVertAlignProperty, value);
        }

        /// <summary>
        /// Starts at -1, the ComboBox value for no selection; in this code-behind it is pushed to
        /// cbInput only by the Items callback below.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex",
                typeof(int),
                typeof(LabelComboBox),
                new PropertyMetadata(-1));

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public static readonly DependencyProperty ItemsProperty =
           DependencyProperty.Register("Items",
               typeof(IEnumerable),
               typeof(LabelComboBox),
               new PropertyMetadata(null, (s, e) =>
               {
                   // Runs on each change of Items. Example: with SelectedIndex set to 2 before any
                   // list is bound, assigning a three-item list copies 2 into cbInput and selects
                   // the third item. Setting Items to null skips this and leaves cbInput's
                   // selection as it was.
                   if (s is LabelComboBox labelComboBox && e.NewValue != null)
                   {
                       // Assigns the inner box directly, so this replaces whatever selection
                       // cbInput had kept from the previous list.
                       labelComboBox.cbInput.SelectedIndex = labelComboBox.SelectedIndex;
                   }
               }));

        public IEnumerable Items
        {
            get => (IEnumerable)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }
        #endregion

        public LabelComboBox()
        {
            InitializeComponent();
            // Self DataContext lets the XAML bind to HeaderText, Items and the other properties by
            // name.
            DataContext = this;
        }


        #region Event
        /// <summary>
        /// GotFocus and LostFocus are routed events that bubble, so focus changes inside the combo
        /// box's own parts also reach these handlers.
        /// </summary>
        private void cbInput_GotFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = true;
        }

        private void cbInput_LostFocus(object sender, RoutedEventArgs e)
        {
            IsFocusChanged = false;
        }
        #endregion

        /// <summary>
        /// Raised only for IsFocusChanged; the dependency properties notify bindings through the
        /// property system instead.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
