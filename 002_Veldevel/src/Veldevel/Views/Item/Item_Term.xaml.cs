/*
 * A user control for one terms entry, exposing two bool flags (checked, essential) and two strings
 * (title, type) as dependency properties so XAML bindings and styles can set them. Each CLR
 * property only forwards to GetValue/SetValue on its registered field. The constructor loads the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item
{
    /// <summary>
    /// Item_Term.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Item_Term : UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(Item_Term), new FrameworkPropertyMetadata(null)); // 기본값 제거

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Title and type default to an empty string rather than null, so bindings and text
        /// displays start blank.
        /// </summary>
        public static readonly DependencyProperty TermsTitleProperty =
            DependencyProperty.Register("TermsTitle", typeof(string), typeof(Item_Term), new FrameworkPropertyMetadata(string.Empty));

        public string TermsTitle
        {
            get { return (string)GetValue(TermsTitleProperty); }
            set { SetValue(TermsTitleProperty, value); }
        }

        public static readonly DependencyProperty TermsTypeProperty =
            DependencyProperty.Register("TermsType", typeof(string), typeof(Item_Term), new FrameworkPropertyMetadata(string.Empty));

        public string TermsType
        {
            get { return (string)GetValue(TermsTypeProperty); }
            set { SetValue(TermsTypeProperty, value); }
        }
        public static readonly DependencyProperty IsEssentialProperty =
            DependencyProperty.Register("IsEssential", typeof(bool), typeof(Item_Term), new FrameworkPropertyMetadata(null)); // 기본값 제거

        public bool IsEssential
        {
            get { return (bool)GetValue(IsEssentialProperty); }
            set { SetValue(IsEssentialProperty, value); }
        }

        /// <summary>
        /// Only loads the XAML. The four properties receive their values from the parent's bindings
        /// or setters after construction.
        /// </summary>
        public Item_Term()
        {
            InitializeComponent();
        }
    }
}
