/*
 * Code-behind for the receipt list screen, which binds to itself and exposes the receipt list, two
 * scroll-availability flags and a back command. Only the constructor that takes an OrderPage
 * subscribes to Loaded. That Loaded handler fills ReceiptList with fixed sample rows, so with the
 * parameterless constructor the list stays null. Each scroll change recomputes CanScrollUp and
 * CanScrollDown. The up and down handlers move the list's inner ScrollViewer one unit at a time.
 * Back is handed to OrderPage.BackCommand.
 */
using Veldevel.Common;
using Veldevel.ViewModel.Sales;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Receipt.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Receipt : UserControl, INotifyPropertyChanged
    {
        private bool _canScrollUp;
        public bool CanScrollUp
        {
            get => _canScrollUp;
            set
            {
                _canScrollUp = value;
                // Raising PropertyChanged on every set lets bindings, such as the scroll buttons'
                // state, refresh.
                OnPropertyChanged(nameof(CanScrollUp));
            }
        }

        private bool _canScrollDown;
        public bool CanScrollDown
        {
            get => _canScrollDown;
            set
            {
                _canScrollDown = value;
                OnPropertyChanged(nameof(CanScrollDown));
            }
        }

        private ObservableCollection<ReceiptModel> _receiptList;
        public ObservableCollection<ReceiptModel> ReceiptList
        {
            get => _receiptList;
            set
            {
                _receiptList = value;
                OnPropertyChanged(nameof(ReceiptList));
            }
        }

        private ICommand _closeCmd;
        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public ICommand CommandBack => _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand));

        private OrderPage _orderPage;

        public UCPay_Receipt()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        public UCPay_Receipt(OrderPage orderPage)
        {
            InitializeComponent();
            this.DataContext = this;
            _orderPage = orderPage;
            // Loaded can fire each time the control re-enters the visual tree, and each time it
            // replaces the list with a new collection.
            this.Loaded += UCPay_Receipt_Loaded;
        }




        private void UCPay_Receipt_Loaded(object sender, RoutedEventArgs e)
        {
            ReceiptList = new ObservableCollection<ReceiptModel>()
            {
                 new ReceiptModel(){ Seq = 1, PosName = "11111", ReceiptNo = "123456", Cash=25000, Card = 0, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 2, PosName = "22222", ReceiptNo = "123456", Cash =25000, Card = 0, Discount = 0, Status = "현금영수증"},
                 new ReceiptModel(){ Seq = 3, PosName = "33333", ReceiptNo = "123456", Cash=0, Card = 99999, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 4, PosName = "44444", ReceiptNo = "123456", Cash=25000, Card = 0, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 5, PosName = "55555", ReceiptNo = "123456", Cash=25000, Card = 0, Discount = 0, Status = "반품"},
                 new ReceiptModel(){ Seq = 6, PosName = "66666", ReceiptNo = "123456", Cash=25000, Card = 0, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 7, PosName = "66666", ReceiptNo = "123456", Cash=0, Card = 30000, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 8, PosName = "66666", ReceiptNo = "123456", Cash= 25000, Card = 0, Discount = 0, Status = ""},
                 new ReceiptModel(){ Seq = 9, PosName = "66666", ReceiptNo = "123456", Cash=25000, Card = 0, Discount = 0, Status = ""},
            };
        }

        private void CloseCommand()
        {

            // With the parameterless constructor _orderPage stays null and back does nothing.
            if (_orderPage != null)
                _orderPage.BackCommand();
        }

        private void ReceiptList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            // ScrollChanged bubbles, so the ScrollViewer whose offset changed is taken from
            // OriginalSource.
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            // ScrollableHeight > 0 means the content is taller than the viewport; otherwise
            // neither direction can scroll.
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanScrollUp = true;

                    // Example: extent 9, viewport 5, offset 4 gives 5 + 4 = 9, which is not below
                    // 9, so the bottom is reached and down is disabled.
                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        CanScrollDown = true;
                    }
                    else
                    {
                        CanScrollDown = false;
                    }
                }
                else
                {
                    // At offset 0 the list is at the top, and because content overflows, down is
                    // still possible.
                    CanScrollUp = false;
                    CanScrollDown = true;
                }
            }
            else
            {
                CanScrollDown = false;
                CanScrollUp = false;
            }

        }

        private void ReceiptList_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void ReceiptList_Unselected(object sender, RoutedEventArgs e)
        {

        }

        private void ReceiptList_ScrollUp(object sender, RoutedEventArgs e)
        {

            // Finds a ScrollViewer inside lbReceipt through the helper; if none is found, nothing
            // scrolls.
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbReceipt, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
        }

        private void ReceiptList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbReceipt, typeof(ScrollViewer)) as ScrollViewer;
            // ScrollToVerticalOffset clamps to the scrollable range, so repeated clicks stop at
            // the end.
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
