/*
 * A WPF user control that exposes eight bindable dependency properties for one entry: a nullable
 * sequence number, a name, a port, a radio group name, a baud rate, and three print-option
 * strings. Each CLR wrapper passes straight through to GetValue/SetValue, so bindings and code
 * read and write the same per-instance value. It also implements INotifyPropertyChanged with a
 * private raiser, which none of the shown setters call.
 */
using Veldevel.Extension;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Config
{
    /// <summary>
    /// UCPrinterItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPrinterItem : UserControl, INotifyPropertyChanged
    {
        // 프로퍼티 변경을 알리기 위한 이벤트
        public event PropertyChangedEventHandler PropertyChanged;

        // 프로퍼티 변경을 트리거하기 위한 메서드
        private void OnPropertyChanged(string propertyName)
        {
            // Null-conditional invoke, so having no listeners is not an error.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCPrinterItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The null default lets "no sequence assigned" be told apart from a real value such as 0.
        /// </summary>
        public static readonly DependencyProperty PrinterSeqProperty =
            DependencyProperty.Register(
                "PrinterSeq",
                typeof(int?),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(null));

        public int? PrinterSeq
        {
            // Bindings set dependency properties without calling this wrapper, so only
            // GetValue/SetValue belong here; validation or side effects would need property
            // metadata callbacks instead.
            get { return (int?)GetValue(PrinterSeqProperty); }
            set { SetValue(PrinterSeqProperty, value); }
        }

        public static readonly DependencyProperty PrinterNameProperty =
            DependencyProperty.Register(
                "PrinterName",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string PrinterName
        {
            get { return (string)GetValue(PrinterNameProperty); }
            set { SetValue(PrinterNameProperty, value); }
        }

        public static readonly DependencyProperty PrinterPortProperty =
          DependencyProperty.Register(
              "PrinterPort",
              typeof(string),
              typeof(UCPrinterItem),
              new FrameworkPropertyMetadata(string.Empty));

        public string PrinterPort
        {
            get { return (string)GetValue(PrinterPortProperty); }
            set { SetValue(PrinterPortProperty, value); }
        }

        public static readonly DependencyProperty RadioGroupNameProperty =
            DependencyProperty.Register(
                "RadioGroupName",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string RadioGroupName
        {
            get { return (string)GetValue(RadioGroupNameProperty); }
            set { SetValue(RadioGroupNameProperty, value); }
        }

        public static readonly DependencyProperty BaudRateProperty =
            DependencyProperty.Register(
                "BaudRate",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string BaudRate
        {
            get { return (string)GetValue(BaudRateProperty); }
            set { SetValue(BaudRateProperty, value); }
        }

        /// <summary>
        /// The field is named ReceiptPrintProperty, but the name registered with WPF is
        /// "PrintReceipt", which matches the CLR property below; XAML and bindings resolve by that
        /// registered name, so the string and the wrapper name must change together.
        /// </summary>
        public static readonly DependencyProperty ReceiptPrintProperty =
            DependencyProperty.Register(
                "PrintReceipt",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string PrintReceipt
        {
            get { return (string)GetValue(ReceiptPrintProperty); }
            set { SetValue(ReceiptPrintProperty, value); }
        }

        /// <summary>
        /// The field name and the registered name differ here in the same way; "PrintOrderReceipt"
        /// is the name bindings use.
        /// </summary>
        public static readonly DependencyProperty OrderReceiptPrintProperty =
            DependencyProperty.Register(
                "PrintOrderReceipt",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string PrintOrderReceipt
        {
            get { return (string)GetValue(OrderReceiptPrintProperty); }
            set { SetValue(OrderReceiptPrintProperty, value); }
        }

        public static readonly DependencyProperty OrderSheetPrintProperty =
            DependencyProperty.Register(
                "PrintOrderSheet",
                typeof(string),
                typeof(UCPrinterItem),
                new FrameworkPropertyMetadata(string.Empty));

        public string PrintOrderSheet
        {
            get { return (string)GetValue(OrderSheetPrintProperty); }
            set { SetValue(OrderSheetPrintProperty, value); }
        }
    }
}
