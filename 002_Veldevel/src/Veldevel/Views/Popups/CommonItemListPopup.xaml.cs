/*
 * Backs a modal popup with a caption, a message and a scrollable list of OrderMenuModel items, all
 * bound to the window itself, plus one or two buttons chosen from a MessageBoxButton value. Every
 * constructor runs InitializeComponent and then init, which makes the window its own DataContext,
 * fills the text and records the button layout in _buttonType. The click and key handlers read
 * _buttonType to turn the pressed button or key into Result, then close the window. The scroll
 * handlers move the list's inner ScrollViewer and keep CanSourceScrollUp and CanSourceScrollDown
 * in step with its position.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls; 
using System.Windows.Input;
using System.Windows.Media.Animation;
using Veldevel.Common;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// サムネイル部品選択(リスト形式)
    /// </summary>
    public partial class CommonItemListPopup : PopupBase
    {
        #region プロパティ
        /// <summary>
        /// Starts as Cancel and keeps that value unless one of the click or key handlers below
        /// assigns it before closing.
        /// </summary>
        public System.Windows.MessageBoxResult Result { get; set; } = System.Windows.MessageBoxResult.Cancel;

        /// <summary>
        /// Set only by DisplayButtons: true for the OK layout and for any layout that switch does
        /// not list, false for OKCancel and YesNo.
        /// </summary>
        private bool _isSingleButtonVisible;
        public bool isSingleButtonVisible { get { return this._isSingleButtonVisible; } set { _isSingleButtonVisible = value; OnPropertyChanged(nameof(isSingleButtonVisible)); } }

        /// <summary>
        /// Set only by DisplayButtons: true for OK and OKCancel, false for YesNo and unlisted
        /// layouts; it starts true, which matches the OK layout.
        /// </summary>
        private bool _isOkCancel = true;
        public bool isOkCancel { get { return this._isOkCancel; } set { _isOkCancel = value; OnPropertyChanged(nameof(isOkCancel)); } }
        private string _caption;
        public string Caption { get { return this._caption; } set { _caption = value; OnPropertyChanged(nameof(Caption)); } }
        private string _messageText;
        public string MessageText { get { return this._messageText; } set { _messageText = value; OnPropertyChanged(nameof(MessageText)); } }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for the list binding, while adding
        /// or removing single items is reported by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<OrderMenuModel> _salesListItems;
        public ObservableCollection<OrderMenuModel> SalesListItems { get { return _salesListItems; } set { _salesListItems = value; OnPropertyChanged(nameof(SalesListItems)); } }

        private bool _canSourceScrollUp;
        /// <summary>
        /// Raises PropertyChanged only when the value really changes, so repeated scroll events at
        /// the same position do not notify again.
        /// </summary>
        public bool CanSourceScrollUp
        {
            get { return this._canSourceScrollUp; }
            set
            {
                if (this._canSourceScrollUp != value)
                {
                    this._canSourceScrollUp = value;
                    OnPropertyChanged(nameof(CanSourceScrollUp));
                }
            }
        }

        private bool _canSourceScrollDown;
        /// <summary>
        /// Unlike CanSourceScrollUp, this setter raises PropertyChanged on every assignment,
        /// changed or not; SalesListItems_ScrollChanged sets both flags together.
        /// </summary>
        public bool CanSourceScrollDown
        {
            get { return this._canSourceScrollDown; }
            set
            {
                _canSourceScrollDown = value;
                OnPropertyChanged(nameof(CanSourceScrollDown));
            }
        }

        #endregion
        #region メソッド
        /// <summary>
        /// Shared tail of every constructor, run after InitializeComponent. Making the window its
        /// own DataContext lets the XAML bind to Caption, MessageText, the list and the flags.
        /// DisplayButtons stores the layout that the click and key handlers depend on later.
        /// </summary>
        private void init(MessageBoxButton button, MessageBoxImage image, string caption = "", string message = "")
        {
            this.DataContext = this;
            MessageText = message;
            Caption = caption;

            DisplayImage(image);
            DisplayButtons(button);

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonItemListPopup()
        {
            // The XAML is loaded first so that bindings and named elements such as
            // lbSalesListItems exist before init runs.
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", "");
        }

        /// <summary>
        /// メッセージコンストラクタ
        /// </summary>
        /// <param name="message"></param>
        public CommonItemListPopup(string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", message);
        }

        /// <summary>
        /// タイトル付メッセージコンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonItemListPopup(string caption, string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, caption, message);
        }
        /// <summary>
        /// タイトル付メッセージコンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonItemListPopup(string caption, string message, MessageBoxButton button)
        {
            InitializeComponent();
            init(button, MessageBoxImage.None, caption, message);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonItemListPopup(string caption, string message, MessageBoxImage image)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, image, caption, message);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        public CommonItemListPopup(string caption, string message, System.Windows.Window parent, MessageBoxImage image, MessageBoxButton button)
        {
            InitializeComponent();

            // Owner is set before init and before any ShowDialog call, so the popup stays above
            // the parent window and closes or minimizes with it.
            Owner = parent;
            init(button, image, caption, message);
        }

        /// <summary>
        /// 小窓表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string message, Window parent, Action afterClose = null)
        {
            var msBox = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.None, MessageBoxButton.OK);
            msBox.ShowDialog();

            if (afterClose != null) afterClose();

            return msBox.Result;
        }

        /// <summary>
        /// 小窓表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string message, Window parent, MessageBoxImage image, MessageBoxButton button, Action afterClose = null)
        {
            var msBox = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, image, button);
            msBox.ShowDialog();

            if (afterClose != null) afterClose();

            return msBox.Result;
        }
        
        /// <summary>
        /// 完了表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowSucc(string message, Window parent, Action afterClose = null)
        {
            var msBox = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Asterisk, MessageBoxButton.OK);
            msBox.ShowDialog();

            if (afterClose != null) afterClose();

            return msBox.Result;
        }

        /// <summary>
        /// 失敗表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowFail(string message, Window parent, Action afterClose = null)
        {
            var msBox = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Hand, MessageBoxButton.OK);
            msBox.ShowDialog();

            if (afterClose != null) afterClose();

            return msBox.Result;
        }

        /// <summary>
        /// Button layout remembered from construction; Button_Cancel_Click, Button_OK_Click and
        /// Window_PreviewKeyDown all switch on it to decide Result.
        /// </summary>
        MessageBoxButton _buttonType;
        /// <summary>
        /// Maps the layout to the two flags: OK gives single and OK/Cancel, OKCancel gives two
        /// buttons and OK/Cancel, YesNo gives two buttons and not OK/Cancel, and anything else,
        /// such as YesNoCancel, gives single and not OK/Cancel.
        /// </summary>
        private void DisplayButtons(MessageBoxButton button)
        {
            _buttonType = button;
            switch (button)
            {
                case MessageBoxButton.OK:
                    this.isSingleButtonVisible = true;
                    this.isOkCancel = true;
                    break;
                case MessageBoxButton.OKCancel:
                    this.isSingleButtonVisible = false;
                    this.isOkCancel = true;
                    break;
                case MessageBoxButton.YesNo:
                    this.isSingleButtonVisible = false;
                    this.isOkCancel = false;
                    break;
                default:
                    this.isSingleButtonVisible = true;
                    this.isOkCancel = false;
                    break;
            }
           
        }
        private void DisplayImage(MessageBoxImage image)
        {
            if (image == MessageBoxImage.None) return;

            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    break;
                case MessageBoxImage.Hand:
                    break;
                case MessageBoxImage.Asterisk:
                    break;
                case MessageBoxImage.Question:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancel becomes Cancel for OKCancel and No for YesNo; for OK and YesNoCancel, Result
        /// keeps whatever it held (Cancel by default) before the window closes.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.No;
                    break;
                default:
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// OK becomes OK for OKCancel and Yes for YesNo; for any other layout, Result keeps its
        /// current value (Cancel by default) before the window closes.
        /// </summary>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.Yes;
                    break;
                default:
                    break;
            }
            this.Close();
        }
        /// <summary>
        /// ｴﾝﾀｰで戻る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press is marked handled at the preview stage, so keys such as Tab or the
            // arrows never reach the list or the buttons; only Return, Space and Escape act below.
            e.Handled = true;

            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // Return or Space accepts: YesNo and YesNoCancel give Yes, and OKCancel, OK and
                // any other layout give OK.
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        Result = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.YesNo:
                        Result = MessageBoxResult.Yes;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        Result = MessageBoxResult.Yes;
                        break;
                    default:
                        Result = MessageBoxResult.OK;
                        break;
                }
                this.Close();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape declines: YesNo gives No, and every other layout gives Cancel.
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        Result = MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    default:
                        Result = MessageBoxResult.Cancel;
                        break;
                }
                this.Close();
            }

        }
        #endregion

        #region PART部品をコントロールするイベント

        /// <summary>
        /// Finds the ScrollViewer inside lbSalesListItems and moves it up by one unit of
        /// VerticalOffset, which is one item when the list scrolls by item and one pixel otherwise.
        /// Nothing happens if no ScrollViewer is found, and ScrollViewer clamps the offset at 0.
        /// </summary>
        private void SalesListItems_ScrollUp(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbSalesListItems, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null) scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
        }

        /// <summary>
        /// Mirror of SalesListItems_ScrollUp. The offset grows by one unit, and ScrollViewer clamps
        /// it at ScrollableHeight.
        /// </summary>
        private void SalesListItems_ScrollDown(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbSalesListItems, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null) scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
        }

        /// <summary>
        /// Recomputes both arrow flags from the ScrollViewer that raised the event. Example: with
        /// ExtentHeight 20 and ViewportHeight 5, ScrollableHeight is 15. At offset 0 only down is
        /// possible. At offset 7 both are possible, since 5+7=12 is below 20. At offset 15 only up
        /// is possible, because 5+15=20 is not below 20.
        /// </summary>
        private void SalesListItems_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;

            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanSourceScrollUp = true;
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        CanSourceScrollDown = true;
                    }
                    else
                    {
                        CanSourceScrollDown = false;
                    }
                }
                else
                {
                    CanSourceScrollUp = false;
                    CanSourceScrollDown = true;
                }
            }
            else
            {
                // The content fits in the viewport (ScrollableHeight 0), so neither direction can
                // move.
                CanSourceScrollDown = false;
                CanSourceScrollUp = false;
            }
        }

        private void SalesListItems_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void SalesListItems_Unselected(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
