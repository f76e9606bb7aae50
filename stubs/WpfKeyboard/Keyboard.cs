// Stand-in for the WpfKeyboard package (not served here): only the members Veldevel uses.
// The on-screen keyboard (shown and hidden by UCInOutCash) and the keypad buttons that carry a key code.
using System.ComponentModel;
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
    /// <summary>A button that stands for one key; the keypad sends its KeyCode when clicked.</summary>
    public class KeypadButton : Button
    {
        [TypeConverter(typeof(KeyCodeConverter))]
        public VirtualKeyCode KeyCode { get; set; }
    }

    /// <summary>A button that stands for one key; the number pad sends its KeyCode when clicked.</summary>
    public class KeyButton : Button
    {
        public VirtualKeyCode KeyCode { get; set; }
    }

    /// <summary>Reads a KeyCode set in XAML by name (VK_7) or by number (254, a code the enum does not name).</summary>
    public class KeyCodeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return System.Enum.Parse(typeof(VirtualKeyCode), (string)value);
        }
    }
}
