using System.Windows.Input;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 숫자 입력칸의 키 검사. 숫자, 지우기(Back), 이동 키가 아닌 키와 붙여넣기(Ctrl+V), 삭제, 공백은 막는다.
    /// </summary>
    public static class KeyboardUtil
    {
        /// <summary>막아야 할 키이면 true</summary>
        public static bool IsNumericInput(KeyEventArgs e)
        {
            Key key = e.Key;
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt)) != 0)
            {
                return key != Key.Tab;
            }
            bool digit = (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
            bool editing = key == Key.Back || key == Key.Tab || key == Key.Enter || key == Key.Left || key == Key.Right || key == Key.Home || key == Key.End;
            return !(digit || editing);
        }
    }
}
