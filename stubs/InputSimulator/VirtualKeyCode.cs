// Stand-in for the InputSimulator package (not served here; its assembly is WindowsInput): only the members Veldevel uses.
// The Windows virtual-key codes the keypads send.
namespace WindowsInput.Native
{
    public enum VirtualKeyCode
    {
        BACK = 0x08,
        CLEAR = 0x0C,
        CONTROL = 0x11,
        VK_0 = 0x30,
        VK_1 = 0x31,
        VK_2 = 0x32,
        VK_3 = 0x33,
        VK_4 = 0x34,
        VK_5 = 0x35,
        VK_6 = 0x36,
        VK_7 = 0x37,
        VK_8 = 0x38,
        VK_9 = 0x39,
        VK_A = 0x41,
        NUMPAD0 = 0x60,
        // Keypad.xaml's clear-all key (KeyCode="254"; XAML takes an enum value only by name).
        OEM_CLEAR = 0xFE,
    }
}
