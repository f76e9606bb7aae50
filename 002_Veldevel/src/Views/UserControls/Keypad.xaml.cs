/*
 * Turns clicks on the on-screen keypad's buttons into simulated keyboard input, and offers two
 * extra actions as commands and events. After the control loads, one routed Click handler on the
 * control catches clicks bubbling up from its buttons. Key buttons are replayed as key presses
 * through InputSimulator, so the characters land in whatever element holds keyboard focus. The
 * extra and clear actions go through cached commands that raise ExtraButtonClick and
 * ClearButtonClick. Size, caption and input-mode values are dependency properties that bindings
 * can reach because the control is its own DataContext.
 */
using System.Windows;
using System.Windows.Input;
using Veldevel.Common;
using WindowsInput;
using WindowsInput.Native;
using WpfKeyboard.Control;

namespace Veldevel.Views.UserControls
{
    public partial class Keypad
    {
        /// <summary>
        /// One simulator per control instance; every keystroke this keypad produces goes through
        /// it.
        /// </summary>
        private readonly InputSimulator ips = new InputSimulator();

        //Button 에서 클릭 이벤트가 Bubbling 되어 Keypad Control 쪽으로 날라오더라.. 그걸 처리하기 위한 플래그
        private bool called = false;

        public Keypad()
        {
            InitializeComponent();

            // Making the control its own DataContext lets bindings without an explicit source
            // resolve against KeyWidth, KeyHeight, ButtonString and the commands below.
            DataContext = this;
            // The Click handler is attached on Loaded, not here; see Keypad_Loaded.
            Loaded += Keypad_Loaded;
        }
        #region 이벤트 처리
        public delegate void ClearButtonClickHandler(object sender);
        public delegate void ExtraButtonClickHandler(object sender);

        /// <summary>
        /// Raised with the keypad as sender; with no subscribers the commands do nothing.
        /// </summary>
        public event ExtraButtonClickHandler ExtraButtonClick;
        public event ClearButtonClickHandler ClearButtonClick;
        #endregion

        #region DependecyProperty
        public static readonly DependencyProperty KeypadInputTypeProperty = DependencyProperty.Register(
                "KeypadInputType",
                typeof(KeypadInputMode),
                typeof(Keypad),
                new PropertyMetadata(KeypadInputMode.Login));

        public KeypadInputMode KeypadInputType
        {
            get { return (KeypadInputMode)GetValue(KeypadInputTypeProperty); }
            set { SetValue(KeypadInputTypeProperty, value); }
        }

        public static readonly DependencyProperty KeyWidthProperty = DependencyProperty.Register(
                "KeyWidth",
                typeof(int),
                typeof(Keypad),
                new PropertyMetadata(92));

        public int KeyWidth
        {
            get { return (int)GetValue(KeyWidthProperty); }
            set { SetValue(KeyWidthProperty, value); }
        }

        public static readonly DependencyProperty KeyHeightProperty = DependencyProperty.Register(
                "KeyHeight",
                typeof(int),
                typeof(Keypad),
                new PropertyMetadata(92));

        public int KeyHeight
        {
            get { return (int)GetValue(KeyHeightProperty); }
            set { SetValue(KeyHeightProperty, value); }
        }


        /// <summary>
        /// 오른쪽 아래에 위치하는 버튼 텍스트
        /// </summary>
        public static readonly DependencyProperty ButtonStringProperty = DependencyProperty.Register(
               "ButtonString",
               typeof(string),
               typeof(Keypad),
               new PropertyMetadata("입력"));


        public string ButtonString
        {
            get { return (string)GetValue(ButtonStringProperty); }
            set { SetValue(ButtonStringProperty, value); }
        }
        #endregion

        #region COMMAND
        private ICommand _extraButtonCmd;
        public ICommand CommandExtraButton
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _extraButtonCmd ?? (_extraButtonCmd = new RelayCommand2(ExtraButtonCommand));
            }
        }

        private ICommand _clearButtonCmd;
        public ICommand CommandClearButton
        {
            get
            {
                return _clearButtonCmd ?? (_clearButtonCmd = new RelayCommand2(ClearButtonCommand));
            }
        }
        #endregion

        #region Load 이벤트
        private void Keypad_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; the flag keeps the
            // Click handler from being attached a second time, so each click is handled once.
            if (called == false)
            {
                // Registered for Click as it bubbles from any ButtonBase inside the keypad, so one
                // handler serves every key button.
                this.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(KeypadButton_Operation));
                called = true;
            }
        }
        #endregion

        private void KeypadButton_Operation(object sender, RoutedEventArgs e)
        {
            // Only KeypadButton sources count; any other button reaching this handler is ignored
            // here.
            if (e.OriginalSource is KeypadButton keypadButton)
            {
                //0을 두번
                if (keypadButton.KeyCode == VirtualKeyCode.NUMPAD0)
                {
                    // Two presses, so one click on a NUMPAD0 key enters "00".
                    ips.Keyboard.KeyPress(keypadButton.KeyCode);
                    ips.Keyboard.KeyPress(keypadButton.KeyCode);
                }
                else if ((short)keypadButton.KeyCode == 254)
                {
                    //CTRL + A + BS = 전체삭제
                    ips.Keyboard.KeyDown(VirtualKeyCode.CONTROL);
                    // Control is held down only around A, which makes a select-all chord.
                    ips.Keyboard.KeyPress(VirtualKeyCode.VK_A);
                    // Control is released before Backspace, so a plain Backspace follows the
                    // select-all and acts on the selection.
                    ips.Keyboard.KeyUp(VirtualKeyCode.CONTROL);
                    ips.Keyboard.KeyPress(VirtualKeyCode.BACK);
                }
                else if (keypadButton.KeyCode != VirtualKeyCode.CLEAR)
                {
                    // Every other key except CLEAR becomes a single press sent to the focused
                    // element; CLEAR sends nothing.
                    ips.Keyboard.KeyPress(keypadButton.KeyCode);
                }
            }
        }

        /// <summary>
        /// Runs through CommandExtraButton, turning the command into the ExtraButtonClick event.
        /// </summary>
        private void ExtraButtonCommand()
        {
            ExtraButtonClick?.Invoke(this);
        }

        private void ClearButtonCommand()
        {
            ClearButtonClick?.Invoke(this);
        }
    }
}
