/*
 * A WPF user control that exposes eight bindable dependency properties describing one entry:
 * CATSeq, CATName, CATTypeString, VANTypeString, CATPort, RadioGroupName, BaudRate and TID. Each
 * CLR property is a thin wrapper that reads and writes through GetValue/SetValue, so XAML
 * bindings, styles and code all share one stored value per instance. The control also implements
 * INotifyPropertyChanged through a private raiser method, but none of the shown setters call it.
 */
using Veldevel.Extension;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Config
{
    /// <summary>
    /// UCCATItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCCATItem : UserControl, INotifyPropertyChanged
    {
        // 프로퍼티 변경을 알리기 위한 이벤트
        public event PropertyChangedEventHandler PropertyChanged;

        // 프로퍼티 변경을 트리거하기 위한 메서드
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional invoke means raising a change with no subscribers does nothing
            // instead of throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCCATItem()
        {
            // Loads the compiled XAML and wires up its named elements, so it must run before any
            // of those elements are used.
            InitializeComponent();
        }

        /// <summary>
        /// CATSeq is a nullable int with a null default, so an instance that was never given a
        /// sequence can be told apart from one set to 0.
        /// </summary>
        public static readonly DependencyProperty CATSeqProperty = 
            DependencyProperty.Register(
                "CATSeq", 
                typeof(int?), 
                typeof(UCCATItem),  
                new FrameworkPropertyMetadata(null));

        public int? CATSeq
        {
            // Keep this getter and setter as plain GetValue/SetValue calls: XAML and bindings
            // write the dependency property directly and bypass the CLR setter, so extra logic
            // here would not run in those cases.
            get { return (int?)GetValue(CATSeqProperty); }
            set { SetValue(CATSeqProperty, value); }
        }

        /// <summary>
        /// Like the other string properties, this defaults to string.Empty rather than null, so
        /// bound text starts blank.
        /// </summary>
        public static readonly DependencyProperty CATNameProperty =
            DependencyProperty.Register(
                "CATName",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string CATName
        {
            get { return (string)GetValue(CATNameProperty); }
            set { SetValue(CATNameProperty, value); }
        }

        public static readonly DependencyProperty CATTypeStringProperty =
            DependencyProperty.Register(
                "CATTypeString",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string CATTypeString
        {
            get { return (string)GetValue(CATTypeStringProperty); }
            set { SetValue(CATTypeStringProperty, value); }
        }

        public static readonly DependencyProperty VANTypeStringProperty =
            DependencyProperty.Register(
                "VANTypeString",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string VANTypeString
        {
            get { return (string)GetValue(VANTypeStringProperty); }
            set { SetValue(VANTypeStringProperty, value); }
        }

        public static readonly DependencyProperty CATPortProperty =
          DependencyProperty.Register(
              "CATPort",
              typeof(string),
              typeof(UCCATItem),
              new FrameworkPropertyMetadata(string.Empty));

        public string CATPort
        {
            get { return (string)GetValue(CATPortProperty); }
            set { SetValue(CATPortProperty, value); }
        }

        public static readonly DependencyProperty RadioGroupNameProperty =
            DependencyProperty.Register(
                "RadioGroupName",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string RadioGroupName
        {
            get { return (string)GetValue(RadioGroupNameProperty); }
            set { SetValue(RadioGroupNameProperty, value); }
        }

        /// <summary>
        /// BaudRate is stored as text, not a number, and is neither parsed nor range-checked here,
        /// so any string is accepted.
        /// </summary>
        public static readonly DependencyProperty BaudRateProperty =
            DependencyProperty.Register(
                "BaudRate",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string BaudRate
        {
            get { return (string)GetValue(BaudRateProperty); }
            set { SetValue(BaudRateProperty, value); }
        }

        public static readonly DependencyProperty TIDProperty =
            DependencyProperty.Register(
                "TID",
                typeof(string),
                typeof(UCCATItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string TID
        {
            get { return (string)GetValue(TIDProperty); }
            set { SetValue(TIDProperty, value); }
        }
    }
}
