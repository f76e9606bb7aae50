/*
 * Names the text box mask modes: None (0) and Currency7Digit (1).
 */
namespace Veldevel.Extension
{
    public enum TextBoxMask
    {
        None,
        Currency7Digit
    }
}
