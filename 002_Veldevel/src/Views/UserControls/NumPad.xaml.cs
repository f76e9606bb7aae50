/*
 * A numeric keypad that catches every Button click bubbling up from its children. When the clicked
 * element is a KeyButton, it sends that button's KeyCode as a simulated key press through
 * InputSimulator, so the keystroke lands wherever keyboard focus currently is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsInput;
using WpfKeyboard.Control;

namespace Veldevel.Views.UserControls
{
    public partial class NumPad : UserControl
    {
        InputSimulator ips = new InputSimulator();
        bool called;

        public NumPad()
        {
            InitializeComponent();
            this.Loaded += NumPad_Loaded;
        }

        private void NumPad_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so this flag stops the click handler from being
            // added again, which would make each key type twice.
            if (!called)
            {
                this.AddHandler(Button.ClickEvent, new RoutedEventHandler(KeyButton_Operation));
                called = true;
            }
        }

        private void KeyButton_Operation(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is KeyButton)
            {
                KeyButton keyButton = (KeyButton)e.OriginalSource;

                //double 0
                if (keyButton.KeyCode == WindowsInput.Native.VirtualKeyCode.NUMPAD0)
                {
                    // The zero key sends two presses, so one click types two zeros.
                    ips.Keyboard.KeyPress(keyButton.KeyCode);
                    ips.Keyboard.KeyPress(keyButton.KeyCode);
                }
                else {
                    ips.Keyboard.KeyPress(keyButton.KeyCode);
                }

                return;
            }
        }
    }
}
