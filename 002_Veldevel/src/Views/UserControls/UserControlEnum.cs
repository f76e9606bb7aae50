/*
 * Declares keypad input modes and order window modes, numbered from 0.
 */
namespace Veldevel.Views.UserControls
{
    public enum KeypadInputMode
    {
        Default,
        Login,
        Pos
    }

    public enum OrderWindowMode
    {
        NONE,
        ORDER,
        RECEIPT,
        CANCEL
    }
}
