// Stand-in for the WpfKeyboard package (not served here): only the members Veldevel uses.
// The on-screen keyboard (shown and hidden by UCInOutCash) and the keypad buttons that carry a key code.
using System.Windows.Controls;
using WindowsInput.Native;

namespace WpfKeyboard
{
    /// <summary>The on-screen keyboard: a plain control that draws no keys.</summary>
    public class keyboard : System.Windows.Controls.Control
    {
    }
}

namespace WpfKeyboard.Control
{
    /// <summary>A button that stands for one key; the keypad sends its KeyCode when clicked. It takes no focus, so the key reaches the input box.</summary>
    public class KeypadButton : Button
    {
        public KeypadButton() { Focusable = false; }

        public VirtualKeyCode KeyCode { get; set; }
    }

    /// <summary>A button that stands for one key; the number pad sends its KeyCode when clicked. It takes no focus, so the key reaches the input box.</summary>
    public class KeyButton : Button
    {
        public KeyButton() { Focusable = false; }

        public VirtualKeyCode KeyCode { get; set; }
    }
}
