/*
 * Shows a message-box style WPF popup. Its caption, message, icon and button layout are properties
 * that raise change notifications, and the popup is its own data context. Every constructor calls
 * InitializeComponent before init, which sets the text, picks the icon and records the button
 * type. That recorded type later decides which MessageBoxResult the keyboard and cancel handlers
 * store before closing. The static Show helpers open a modal popup captioned with the entry
 * assembly name and run an optional callback once it closes, while other code can close the popup
 * by raising its timeout or error events.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Veldevel.Views.Popups
{
    public partial class CommonTestPopup : PopupBase
    {
        private bool _isSingleButtonVisible;
        public event EventHandler FunctionTimeOutCall;
        public event EventHandler FunctionGotError;

        /// <summary>
        /// DisplayButtons sets this together with isOkCancel, and the change notification lets
        /// bound elements follow the chosen button layout.
        /// </summary>
        public bool isSingleButtonVisible
        {
            get { return _isSingleButtonVisible; }
            set
            {
                _isSingleButtonVisible = value;
                this.OnPropertyChanged("isSingleButtonVisible");
            }
        }

        /// <summary>
        /// Starts true, so the OK/Cancel layout holds until DisplayButtons runs; for YesNo and
        /// YesNoCancel it becomes false.
        /// </summary>
        private bool _isOkCancel = true;
        public bool isOkCancel
        {
            get { return _isOkCancel; }
            set
            {
                _isOkCancel = value;
                this.OnPropertyChanged("isOkCancel");
            }
        }

        private string _caption;

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; this.OnPropertyChanged("Caption"); }
        }

        private string _messageText;

        public string MessageText
        {
            get { return _messageText; }
            set { _messageText = value; this.OnPropertyChanged("MessageText"); }
        }
        /// <summary>
        /// CATTestStart acts only when this holds a UCConfig_CATRegisterPopup.
        /// </summary>
        public object ObjectTag { get; set; }
        /// <summary>
        /// Stays Cancel unless a handler assigns another value, so a popup closed any other way
        /// reports Cancel.
        /// </summary>
        public MessageBoxResult Result { get; set; } = MessageBoxResult.Cancel;
        /// <summary>
        /// DisplayButtons records this, and the key and cancel handlers read it to map a key press
        /// or click to a result.
        /// </summary>
        private MessageBoxButton _buttonType;
        private IntPtr Handleptr = IntPtr.Zero;

        private Dictionary<string, ReceiptPaymentModel> paymentdic = new Dictionary<string, ReceiptPaymentModel>();
        private Dictionary<Database.Model.CatItem, int> ActCatlist=new Dictionary<CatItem, int>();

        /// <summary>
        /// DataContext is set to this before the properties are assigned, so the bindings read
        /// caption and message from the popup. DisplayImage returns early for None, so the
        /// Collapsed set here is what hides the image in that case.
        /// </summary>
        private void init(MessageBoxButton button, MessageBoxImage image, string caption = "", string message = "")
        {
            this.DataContext = this;
            this.MessageText = message;
            this.Caption = caption;
            this.Image_MessageBox.Visibility = image == MessageBoxImage.None ? Visibility.Collapsed : Visibility.Visible;

            DisplayImage(image);
            DisplayButtons(button);
        }

        public CommonTestPopup()
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None);
        }

        public CommonTestPopup(string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", message);
        }

        public CommonTestPopup(string caption, string message)
        {
            InitializeComponent();
            this.TextBlock_Message.Text = message;
            init(MessageBoxButton.OK, MessageBoxImage.None,caption,message);
        }

        public CommonTestPopup(string caption, string message, MessageBoxButton button)
        {
            InitializeComponent();
            init(button, MessageBoxImage.None, caption, message);
        }

        public CommonTestPopup(string caption, string message, MessageBoxImage image)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, image, caption, message);
        }

        public CommonTestPopup(string caption, string message, Window parent, MessageBoxImage image, MessageBoxButton button)
        {
            InitializeComponent();
            Owner = parent;
            this.TextBlock_Message.Text = message;
            init(button, image, caption, message);
        }

        /// <summary>
        /// Blocks in ShowDialog until the popup closes, then runs afterClose if one was given and
        /// returns the Result the popup recorded.
        /// </summary>
        public static MessageBoxResult Show(string message, Window parent, Action afterClose = null)
        {
            CommonPopup popup = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.None, MessageBoxButton.OK);
            popup.ShowDialog();
            if (afterClose != null)
            {
                afterClose();
            }
            return popup.Result;
        }

        /// <summary>
        /// Same flow as the plain Show, except the caller chooses the icon and the buttons.
        /// </summary>
        public static MessageBoxResult Show(string message, Window parent, System.Windows.MessageBoxImage image, MessageBoxButton button, Action afterClose = null)
        {
            CommonPopup popup = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, image, button);
            popup.ShowDialog();
            if (afterClose != null)
            {
                afterClose();
            }
            return popup.Result;
        }

        /// <summary>
        /// Success variant: the Asterisk image with a single OK button.
        /// </summary>
        public static MessageBoxResult ShowSucc(string message, Window parent, Action afterClose = null)
        {
            CommonPopup popup = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Asterisk, MessageBoxButton.OK);
            popup.ShowDialog();
            if (afterClose != null)
            {
                afterClose();
            }
            return popup.Result;
        }

        /// <summary>
        /// Failure variant: the Hand image with a single OK button.
        /// </summary>
        public static MessageBoxResult ShowFail(string message, Window parent, Action afterClose = null)
        {
            CommonPopup popup = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Hand, MessageBoxButton.OK);
            popup.ShowDialog();
            if (afterClose != null)
            {
                afterClose();
            }
            return popup.Result;
        }

        /// <summary>
        /// Maps the button set to two flags. OK gives single=true and okCancel=true, OKCancel gives
        /// false and true, YesNo gives false and false. Anything else, such as YesNoCancel, falls
        /// to single=true and okCancel=false.
        /// </summary>
        private void DisplayButtons(MessageBoxButton button)
        {
            _buttonType = button;
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    this.isSingleButtonVisible = false;
                    this.isOkCancel = true;
                    break;
                case MessageBoxButton.YesNo:
                    this.isSingleButtonVisible = false;
                    this.isOkCancel = false;
                    break;
                case MessageBoxButton.OK:
                    this.isSingleButtonVisible = true;
                    this.isOkCancel = true;
                    break;
                default:
                    this.isSingleButtonVisible = true;
                    this.isOkCancel = false;
                    break;
            }
        }

        /// <summary>
        /// Converts a System.Drawing system icon into an image source for the WPF image. Image
        /// values not listed fall back to the information icon.
        /// </summary>
        private void DisplayImage(MessageBoxImage image)
        {
            if (image == MessageBoxImage.None)
            {
                return;
            }

            Icon icon;

            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    icon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    icon = SystemIcons.Hand;
                    break;
                //System.Windows.MessageBoxImage.Asterisk == System.Windows.MessageBoxImage.Information
                case MessageBoxImage.Asterisk:
                    icon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = SystemIcons.Question;
                    break;
                default:
                    icon = SystemIcons.Information;
                    break;
            }

            this.Image_MessageBox.Source = Veldevel.Common.IconEx.ToImageSource(icon);
            this.Image_MessageBox.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Every key is marked handled first, so keystrokes never reach the popup's controls; only
        /// Enter, Space and Escape do anything.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            // Enter or Space
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // Enter or Space takes the affirmative choice: Yes for YesNo and YesNoCancel, OK
                // for every other type, so OKCancel gives OK.
                switch (this._buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        // [ok]
                        this.Result = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.YesNo:
                        // [yes]
                        this.Result = MessageBoxResult.Yes;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        // [yes]
                        this.Result = MessageBoxResult.Yes;
                        break;
                    default:
                        // [ok]
                        this.Result = MessageBoxResult.OK;
                        break;
                }
                this.Close();
            }
            // ESC
            else if (e.Key == Key.Escape)
            {
                // Escape takes the negative choice: No only for YesNo, and Cancel for every other
                // button type.
                switch (this._buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        // [cancel]
                        this.Result = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        // [no]
                        this.Result = MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        // [cancel]
                        this.Result = MessageBoxResult.Cancel;
                        break;
                    default:
                        // [cancel]
                        this.Result = MessageBoxResult.Cancel;
                        break;
                }
                this.Close();
            }
        }
        /// <summary>
        /// Dispatcher.Invoke runs the event and Close on the popup's UI thread and blocks the
        /// caller until both finish, so a worker thread can call this. An exception thrown there is
        /// logged, and Close is then skipped.
        /// </summary>
        public void ShowTimeOutMessage()
        {
            try
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    FunctionTimeOutCall(this, EventArgs.Empty);
                    Close();
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

        }
        /// <summary>
        /// The message is packed into CATErrorEventArgs before marshalling so subscribers receive
        /// the text. As on the timeout path, the event is raised first and the popup closed after,
        /// both on the UI thread.
        /// </summary>
        public void ShowErrorMessage(string errormessage)
        {
            CATErrorEventArgs cATErrorEventArgs = new CATErrorEventArgs();
            cATErrorEventArgs.ErrorMessage = errormessage;
            try
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    FunctionGotError(this, cATErrorEventArgs);
                    Close();
                }));
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
        }


        /// <summary>
        /// Only OKCancel and YesNo set a result here. For OK or YesNoCancel the earlier Result,
        /// Cancel by default, is kept when the popup closes.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            switch (this._buttonType)
            {
                case MessageBoxButton.OKCancel:
                    // [cancel]
                    this.Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    // [no]
                    this.Result = MessageBoxResult.No;
                    break;
            }
            this.Close();
        }

        /// <summary>
        /// Does nothing when ObjectTag is null or of any other type.
        /// </summary>
        public void CATTestStart()
        {
            if(ObjectTag is UCConfig_CATRegisterPopup)
            {
                UCConfig_CATRegisterPopup popup =ObjectTag as UCConfig_CATRegisterPopup;
                popup.CATAvailableTest();
            }
        }
        /// <summary>
        /// Raises the same event and closes like ShowTimeOutMessage, but runs directly on the
        /// calling thread with no Dispatcher marshalling or exception logging. WPF lets a window be
        /// closed only from its own thread, so this belongs on the UI thread.
        /// </summary>
        public void ForceCloseCall()
        {
            FunctionTimeOutCall(this, EventArgs.Empty);
            Close();
        }
    }
}
