/*
 * Delegate signatures for popup open and close notifications, returning to a list, keyboard
 * visibility and tab refresh.
 */
using Veldevel.Views;
using Veldevel.Views.Popups;

namespace Veldevel.Common
{
    public class EventHandlers
    {
        public delegate void PopupOpenHandler(PopupBase popup);
        public delegate void PopupCloseHandler(bool isConfirmed);
        /// <summary>
        /// Close variant that carries a response object along with the confirmation flag.
        /// </summary>
        public delegate void PopupCloseHandler2(bool isConfirmed, object response);
        public delegate void PopupCloseHandler3(bool isConfirmed, string useCoupon);
        public delegate void BackToListHandler();
        public delegate void KeyBoardOpenHandler(bool isOpen);
        public delegate void TabRefreshHandler(int TabIndex);
    }
}
