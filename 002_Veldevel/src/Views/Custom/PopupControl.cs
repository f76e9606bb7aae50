using System;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Custom
{
    /// <summary>
    /// 화면 안에 띄우는 팝업의 바탕(PageViewModelBase.showPopup). 띄운 화면을 기억하고, 닫힐 때 받은 동작을 부른 뒤 그 화면으로 포커스를 돌린다.
    /// </summary>
    public class PopupControl : UserControl
    {
        private readonly Action _closeAction;
        private UIElement _parent;

        public PopupControl()
        {
        }

        /// <param name="closeAction">팝업이 닫힐 때 부를 동작</param>
        public PopupControl(Action closeAction)
        {
            _closeAction = closeAction;
        }

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }

        /// <summary>팝업이 닫힐 때 (PageViewModelBase.closePopup)</summary>
        public void CloseEventCallFunction()
        {
            _closeAction?.Invoke();
            _parent?.Focus();
        }
    }
}
