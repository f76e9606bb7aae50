/*
 * Backs a general-purpose modal popup that shows a caption, a message, an optional system icon and
 * one or two buttons, with the window as its own DataContext. Every constructor runs
 * InitializeComponent and then init, which fills the text, shows or collapses Image_MessageBox,
 * loads the matching SystemIcons picture and records the button layout in _buttonType. The static
 * Show, ShowSucc and ShowFail helpers build an owned instance titled with the entry assembly's
 * name and block in ShowDialog. They then run an optional callback and return Result, which the
 * click and key handlers set from _buttonType just before closing.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veldevel.Common;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// タイトル付き
    /// <para>共通小窓</para>
    /// </summary>
    public partial class CommonTitlePopup : PopupBase
    {
        #region プロパティ
        /// <summary>
        /// Read by the static helpers after ShowDialog returns; it stays Cancel unless a click or
        /// key handler assigns it.
        /// </summary>
        public System.Windows.MessageBoxResult Result { get; set; } = System.Windows.MessageBoxResult.Cancel;

        /// <summary>
        /// Set only by DisplayButtons: true for OK and for layouts the switch does not list.
        /// </summary>
        private bool _isSingleButtonVisible;
        public bool isSingleButtonVisible { get { return this._isSingleButtonVisible; } set { _isSingleButtonVisible = value; OnPropertyChanged(nameof(isSingleButtonVisible)); } }

        /// <summary>
        /// Set only by DisplayButtons: true for OK and OKCancel, false for YesNo and unlisted
        /// layouts.
        /// </summary>
        private bool _isOkCancel = true;
        public bool isOkCancel { get { return this._isOkCancel; } set { _isOkCancel = value; OnPropertyChanged(nameof(isOkCancel)); } }
        private string _caption;
        public string Caption { get { return this._caption; } set { _caption = value; OnPropertyChanged(nameof(Caption)); } }
        private string _messageText;
        public string MessageText { get { return this._messageText; } set { _messageText = value; OnPropertyChanged(nameof(MessageText)); } }

        #endregion
        #region メソッド
        /// <summary>
        /// Must run after InitializeComponent, because it reaches Image_MessageBox directly. With
        /// None, the image is collapsed so it takes no layout space. For any other value,
        /// DisplayImage supplies the picture.
        /// </summary>
        private void init(MessageBoxButton button, MessageBoxImage image, string caption ="", string message = "")
        {
            this.DataContext = this;

            MessageText = message;
            Caption = caption;
            if (image == MessageBoxImage.None)
            {
                Image_MessageBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                Image_MessageBox.Visibility = Visibility.Visible;
            }
            DisplayImage(image);
            DisplayButtons(button);

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonTitlePopup()
        {
            // The XAML is loaded first so that Image_MessageBox exists when init changes its
            // visibility.
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", "");
        }
        
        /// <summary>
        /// メッセージコンストラクタ
        /// </summary>
        /// <param name="message"></param>
        public CommonTitlePopup(string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, "", message);
        }

        /// <summary>
        /// タイトル付メッセージコンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonTitlePopup(string caption, string message)
        {
            InitializeComponent();
            init(MessageBoxButton.OK, MessageBoxImage.None, caption, message);
        }
        /// <summary>
        /// タイトル付メッセージコンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonTitlePopup(string caption, string message, MessageBoxButton button)
        {
            InitializeComponent();
            init(button, MessageBoxImage.None, caption, message);
        }
       
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public CommonTitlePopup(string caption, string message, MessageBoxImage image)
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
        public CommonTitlePopup(string caption, string message, System.Windows.Window parent, MessageBoxImage image, MessageBoxButton button)
        {
            InitializeComponent();
            
            // Owner is set before init so the dialog, once shown, stays above the parent window.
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
            // The caption is the entry assembly's name. ShowDialog blocks until the popup closes,
            // so afterClose runs after it is gone, and the returned Result is final.
            var msBox = new CommonTitlePopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.None, MessageBoxButton.OK);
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
            // Same flow as the short Show, with the icon and button layout chosen by the caller.
            var msBox = new CommonTitlePopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, image, button);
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
            // Success variant: Asterisk is drawn with the Information system icon by DisplayImage,
            // and a single OK button is shown.
            var msBox = new CommonTitlePopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Asterisk, MessageBoxButton.OK);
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
            // Failure variant: Hand, which shares its value with Error and Stop, is drawn with the
            // Hand system icon.
            var msBox = new CommonTitlePopup(Assembly.GetEntryAssembly().GetName().Name, message, parent, MessageBoxImage.Hand, MessageBoxButton.OK);
            msBox.ShowDialog();

            if (afterClose != null) afterClose();

            return msBox.Result;
        }

        /// <summary>
        /// Button layout remembered from construction; the click and key handlers switch on it to
        /// decide Result.
        /// </summary>
        MessageBoxButton _buttonType;
        /// <summary>
        /// OK gives single and OK/Cancel, OKCancel gives two buttons and OK/Cancel, YesNo gives two
        /// buttons and not OK/Cancel, and any other layout, such as YesNoCancel, gives single and
        /// not OK/Cancel.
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
        /// <summary>
        /// MessageBoxImage names share values (Warning with Exclamation, Error and Stop with Hand,
        /// Information with Asterisk), so each case also serves its aliases. Any value not listed
        /// falls back to the Information icon.
        /// </summary>
        private void DisplayImage(MessageBoxImage image)
        {
            if (image == MessageBoxImage.None) return;

            Icon messageBoxIcon;
            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    messageBoxIcon = SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Hand:
                    messageBoxIcon = SystemIcons.Hand;
                    break;
                case MessageBoxImage.Asterisk:
                    messageBoxIcon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    messageBoxIcon = SystemIcons.Question;
                    break;
                default:
                    messageBoxIcon = SystemIcons.Information;
                    break;
            }

            // The System.Drawing Icon is converted to a WPF ImageSource for the Image element, and
            // visibility is set again so the picture shows even if init's earlier setting changes.
            Image_MessageBox.Source = messageBoxIcon.ToImageSource();
            Image_MessageBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Cancel gives Cancel for OKCancel and No for YesNo; for OK and YesNoCancel, Result keeps
        /// its current value before closing.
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
        /// OK gives OK for OKCancel and Yes for YesNo; for other layouts, Result keeps its current
        /// value (Cancel by default).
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
            // Every key is marked handled at the preview stage, so no key reaches the buttons;
            // only Return, Space and Escape act below.
            e.Handled = true;

            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // Return or Space accepts: Yes for YesNo and YesNoCancel, and OK for every other
                // layout.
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
                // Escape declines: No for YesNo, and Cancel for every other layout.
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
    }
}
