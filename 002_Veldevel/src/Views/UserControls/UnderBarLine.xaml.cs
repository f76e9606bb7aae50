/*
 * Mirrors the HasFocus dependency property into IsFocusChanged and raises PropertyChanged for
 * IsFocusChanged. DataContext is set to the control itself, so its own XAML binds to these
 * members.
 */
using System.Windows;
using System.Windows.Controls;
namespace Veldevel.Views.UserControls
{
    public partial class UnderBarLine : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public bool IsFocusChanged
        {
            get { return _focusChanged; }
            set
            {
                _focusChanged = value;
                OnPropertyChanged("IsFocusChanged"); // 함수 호출(UnderBar Reset)
            }
        }
        bool _focusChanged = false;
        public bool HasFocus
        {
            get { return (bool)GetValue(HasFocusProperty); }
            // The setter stores the value and then assigns IsFocusChanged. A real change also runs
            // OnHasFocusChanged, so listeners are notified twice; a repeated value is notified
            // once, through this setter only.
            set
            {
                SetValue(HasFocusProperty, value);
                IsFocusChanged = value;
            }
        }
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.Register("HasFocus", typeof(bool), typeof(UnderBarLine), new PropertyMetadata(false, OnHasFocusChanged));

        /// <summary>
        /// Runs only when the effective value changes, including changes made by bindings that
        /// never call the CLR setter.
        /// </summary>
        private static void OnHasFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnderBarLine)d).IsFocusChanged = (bool)e.NewValue;
        }


        public UnderBarLine()
        {
            InitializeComponent();
            // Making the control its own DataContext replaces any inherited context for its XAML
            // bindings.
            DataContext = this;
        }
    }
}
