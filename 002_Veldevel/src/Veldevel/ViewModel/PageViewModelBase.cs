/*
 * Base for page view models. It offers commands for close, logout and toggling the on-screen
 * keypad, plus a popup slot made of content and visibility. Derived classes fill that slot through
 * showPopup and clear it through closePopup. Each derived class must supply Close, while LogOut
 * does nothing unless overridden.
 */
using Veldevel.Common;
using Veldevel.Views.Custom;
using Veldevel.Views.Pages;
using EVTELIN.Common.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.ViewModel
{
    public abstract class PageViewModelBase : ViewModelBase
    {
        #region UIElement ModalParent
        internal readonly UIElement _modalParent;
        #endregion UIElement ModalParent

        #region Close Command
        ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Built on first read and cached, like the other commands here.
                return closeCommand ?? (closeCommand = new RelayCommand2(
                    this.Close
                ));
            }
        }
        internal abstract void Close();
        #endregion Close Command

        #region KeyBoard Command

        ICommand keyBoardCommand;
        public ICommand KeyBoardCommand
        {
            get { return keyBoardCommand ?? (keyBoardCommand = new RelayCommand2(this.keyboard)); }
        }
        private void keyboard()
        {
            KeyPadVisible = !KeyPadVisible;
        }

        public bool KeyPadVisible
        {
            // Reads and writes the shared Util.PosInfo.IsOskAvailable rather than a field of its
            // own, so every page sees the same keypad state. Only the page whose setter runs
            // raises the notification.
            get { return Util.PosInfo.IsOskAvailable; }
            set { Util.PosInfo.IsOskAvailable = value; OnPropertyChanged("KeyPadVisible"); }
        }

        #endregion

        #region Logout Command
        ICommand logoutCommand;
        public ICommand LogoutCommand
        {
            get
            {
                return logoutCommand ?? (logoutCommand = new RelayCommand2(
                    this.LogOut
                ));
            }
        }

        internal virtual void LogOut() { }
        #endregion Logout Command


        #region Popup Control Members

        private bool _PopupVisible;
        public bool PopupVisible
        {
            get { return _PopupVisible; }
            set { _PopupVisible = value; OnPropertyChanged("PopupVisible"); }
        }

        private UserControl _PopupContentView;
        public UserControl PopupContentView
        {
            get { return _PopupContentView; }
            set { _PopupContentView = value; OnPropertyChanged("PopupContentView"); }
        }
        #endregion Popup Control Members

        #region Constructor
        protected PageViewModelBase(UIElement ModalParent)
        {
            _modalParent = ModalParent;
        }
        #endregion Constructor

        #region Private Methods
        /// <summary>
        /// The control is given the modal parent before it becomes the popup content, then the
        /// popup is made visible.
        /// </summary>
        internal void showPopup(PopupControl control)
        {
            control.SetParent(_modalParent);
            PopupContentView = control;
            PopupVisible = true;
        }
        internal void closePopup()
        {
            // Only a PopupControl gets its close callback run; any other content is simply hidden.
            // In both cases PopupContentView still refers to the old control afterwards.
            if (PopupContentView is PopupControl) (PopupContentView as PopupControl).CloseEventCallFunction();
            PopupVisible = false;
        }

        /// <summary>
        /// Overload that sets no parent. Which overload runs depends on the argument's compile-time
        /// type, so a control typed only as UserControl lands here.
        /// </summary>
        internal void showPopup(UserControl control)
        {
            PopupContentView = control;
            PopupVisible = true;
        }

        #endregion Private Methods
    }
}
