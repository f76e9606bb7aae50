/*
 * Provides a message box built as a popup window, with a caption, a message, an optional system
 * icon and a one- or two-button layout chosen from a MessageBoxButton value. Each constructor
 * calls InitializeComponent before init. init sets the DataContext, fills the text, picks the icon
 * and records the button type in _buttonType. The static Show helpers use the entry assembly's
 * name as the caption, block in ShowDialog, run an optional callback and return Result. The click
 * and key handlers read _buttonType to turn a press into a MessageBoxResult before closing.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Reflection;
using Veldevel.Common;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Popups
{
    public partial class CommonPopup : PopupBase
    {
        /// <summary>
        /// Raised through OnPropertyChanged; true when DisplayButtons picks a single-button layout.
        /// </summary>
        private bool _isSingleButtonVisible;
        public bool isSingleButtonVisible
        {
            get
            {
                return this._isSingleButtonVisible;
            }
            set
            {
                this._isSingleButtonVisible = value;
                OnPropertyChanged("isSingleButtonVisible");
            }
        }

        /// <summary>
        /// True for the OK and OKCancel layouts and false for YesNo and any other value, as set in
        /// DisplayButtons.
        /// </summary>
        private bool _isOkCancel = true;
        public bool isOkCancel
        {
            get
            {
                return this._isOkCancel;
            }
            set
            {
                this._isOkCancel = value;
                OnPropertyChanged("isOkCancel");
            }
        }

        private string _caption;
        public string Caption
        {
            get
            {
                return this._caption;
            }
            set
            {
                this._caption = value;
                OnPropertyChanged("Caption");
            }
        }

        private string _messageText;
        public string MessageText
        {
            get
            {
                return this._messageText;
            }
            set
            {
                this._messageText = value;
                OnPropertyChanged("MessageText");
            }
        }

        /// <summary>
        /// Starts as Cancel, so closing the window without a handler assigning a value reports
        /// Cancel.
        /// </summary>
        public MessageBoxResult Result { get; set; } = MessageBoxResult.Cancel;

        /// <summary>
        /// Set once by DisplayButtons and read by every click and key handler to map a press to a
        /// result.
        /// </summary>
        private MessageBoxButton _buttonType;

        /// <summary>
        /// DataContext is set before the properties so their change notifications reach the view
        /// bound to this popup. Visibility is collapsed here for None because DisplayImage returns
        /// early in that case and would leave the image untouched.
        /// </summary>
        private void init(MessageBoxButton button, MessageBoxImage image, string caption = "", string message = "")
        {
            DataContext = this;
            this.MessageText = message;
            this.Caption = caption;
            Image_MessageBox.Visibility = ((System.Windows.MessageBoxImage.None == image)) ? Visibility.Collapsed :Visibility.Visible;
            DisplayImage(image);
            DisplayButtons(button);
        }

        /// <summary>
        /// The constructors differ only in what they pass to init. Only the five-argument one sets
        /// Owner, so the others leave the popup without an owner.
        /// </summary>
        public CommonPopup()
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None);
        }

        public CommonPopup(string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None , "" ,  message);
        }

        public CommonPopup(string caption , string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, caption, message);
        }
        public CommonPopup(string caption, string message, MessageBoxButton button)
        {
            InitializeComponent();
            init(button, MessageBoxImage.None, caption, message);
        }
        public CommonPopup(string caption, string message, MessageBoxImage image )
        {
            InitializeComponent();
            init(MessageBoxButton.OK, image, caption, message);
        }
        public CommonPopup(string caption, string message, Window parent, MessageBoxImage image, MessageBoxButton button)
        {
            InitializeComponent();
            Owner = parent;
            init(button, image, caption, message);
        }

        /// <summary>
        /// ShowDialog blocks until the popup closes, so afterClose runs after the user has answered
        /// and before Result is returned.
        /// </summary>
        public static MessageBoxResult Show(string message, Window parent , Action afterClose = null)
        {
            CommonPopup popup = new CommonPopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.None, MessageBoxButton.OK);
            popup.ShowDialog();
            if (afterClose != null)
            {
                afterClose();
            }
            return popup.Result;
        }
        public static MessageBoxResult Show(string message, Window parent, MessageBoxImage image, MessageBoxButton button , Action afterClose = null)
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
        /// Asterisk has the same enum value as Information, so DisplayImage shows the information
        /// icon.
        /// </summary>
        public static MessageBoxResult ShowSucc(string message,Window parent , Action afterClose = null)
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
        /// Hand has the same enum value as Error, so DisplayImage shows the hand icon.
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
        /// OKCancel gives two buttons with isOkCancel true, and YesNo gives two buttons with it
        /// false. OK gives a single button with isOkCancel true. Anything else, for example
        /// YesNoCancel, gives a single button with isOkCancel false.
        /// </summary>
        private void DisplayButtons(MessageBoxButton button)
        {
            _buttonType = button;
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    isSingleButtonVisible = false;
                    isOkCancel = true;
                    break;
                case MessageBoxButton.YesNo:
                    isSingleButtonVisible = false;
                    isOkCancel = false;
                    break;
                case MessageBoxButton.OK :
                    isSingleButtonVisible = true;
                    isOkCancel = true;
                    break;
                default:
                    isSingleButtonVisible = true;
                    isOkCancel = false;
                    break;
            }
        }
        /// <summary>
        /// MessageBoxImage aliases share values: Warning equals Exclamation, Error equals Hand and
        /// Stop, and Information equals Asterisk. One case therefore covers each pair, and any
        /// value not listed falls back to the information icon.
        /// </summary>
        private void DisplayImage(MessageBoxImage image)
        {
            if (MessageBoxImage.None == image)
            {
                return;
            }
            System.Drawing.Icon src;
            switch(image)
            {
                case MessageBoxImage.Warning:
                    src = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Error:
                    src = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Information:
                    src = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    src = SystemIcons.Question;
                    break;
                default:
                    src = SystemIcons.Information;
                    break;
            }
            // ToImageSource turns the System.Drawing icon into a source the WPF Image control can
            // display.
            Image_MessageBox.Source = src.ToImageSource(); 
            Image_MessageBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only OKCancel and YesNo assign a result here. For other button types Result keeps its
        /// current value, which starts as Cancel.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {

            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    this.Result = System.Windows.MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    this.Result = System.Windows.MessageBoxResult.No;
                    break;
            }

            Close();
        }
        /// <summary>
        /// Yes replaces OK for the YesNo layout. Other types leave Result unchanged before closing.
        /// </summary>
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            switch (_buttonType)
            {
                case MessageBoxButton.OKCancel:
                    this.Result = System.Windows.MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    this.Result = System.Windows.MessageBoxResult.Yes;
                    break;
            }
            Close();
        }

        /// <summary>
        /// Runs in the preview phase and marks every key handled, so no key press reaches the
        /// popup's controls. Only Return, Space and Escape have an effect.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            // Return or Space confirms. This gives OK for OKCancel and for any unlisted type, and
            // Yes for YesNo and YesNoCancel.
            if ((e.Key == System.Windows.Input.Key.Return) || (e.Key == System.Windows.Input.Key.Space))
            {
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        this.Result = System.Windows.MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.YesNo:
                        this.Result = System.Windows.MessageBoxResult.Yes;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        this.Result = System.Windows.MessageBoxResult.Yes;
                        break;
                    default:
                        this.Result = System.Windows.MessageBoxResult.OK;
                        break;
                }
                Close();

            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape declines. This gives No for YesNo and Cancel for every other type,
                // including YesNoCancel.
                switch (_buttonType)
                {
                    case MessageBoxButton.OKCancel:
                        this.Result = System.Windows.MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        this.Result = System.Windows.MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        this.Result = System.Windows.MessageBoxResult.Cancel;
                        break;
                    default:
                        this.Result = System.Windows.MessageBoxResult.Cancel;
                        break;
                }
                Close();
            }
        }

    }
}
