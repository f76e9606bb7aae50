/*
 * Edits the daily auto-finish time as a 12-hour hour, a minute and a morning/afternoon radio
 * choice, and stores it in POSSystem as a 24-hour "H:mm" string. fnFinishTimeParse splits the
 * stored string into those parts at construction. The hour and minute boxes are then edited digit
 * by digit from the keyboard or the on-screen keypad. The keypad's Enter button converts back to
 * 24-hour time, saves to SQLite, reloads PosMain's system record and uploads it. Focus handlers
 * keep a box's entry value in its Tag and restore it on leaving unless a digit was typed, Clear
 * was pressed or Enter committed.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCFinishTimeSetting.xaml 상호 작용 논리
    /// </summary>
    public partial class UCFinishTimeSetting : UserControl, INotifyPropertyChanged
    {
        private POSSystem _posSystemConfig;
        private int _autoFinishHour;
        private int _autoFinishMinute;
        private bool _autoFinishMorning;
        private bool _autoFinishAfternoon;
        /// <summary>
        /// Set by keypad Enter and cleared whenever an hour or minute box gains focus; while it is
        /// true, TextBox_LostFocus keeps the displayed value instead of restoring the entry value.
        /// </summary>
        private bool _isTimeCommitted;

        public POSSystem PosSystemConfig
        {
            get { return _posSystemConfig; }
            set
            {
                _posSystemConfig = value;
                OnPropertyChanged("PosSystemConfig");
            }
        }
        public int AutoFinishHour
        {
            get { return _autoFinishHour; }
            set
            {
                if (_autoFinishHour != value)
                {
                    this._autoFinishHour = value;
                    OnPropertyChanged("AutoFinishHour");
                }

            }
        }
        public int AutoFinishMinute
        {
            get { return _autoFinishMinute; }
            set
            {
                if (_autoFinishMinute != value)
                {
                    _autoFinishMinute = value;
                    OnPropertyChanged("AutoFinishMinute");
                }
            }
        }
        public bool AutoFinishMorning
        {
            get { return _autoFinishMorning; }
            set
            {
                if (_autoFinishMorning != value)
                {
                    _autoFinishMorning = value;
                    OnPropertyChanged("AutoFinishMorning");
                }
            }
        }
        public bool AutoFinishAfternoon
        {
            get { return _autoFinishAfternoon; }
            set
            {
                if (_autoFinishAfternoon != value)
                {
                    _autoFinishAfternoon = value;
                    OnPropertyChanged("AutoFinishAfternoon");
                }
            }
        }
        public UCFinishTimeSetting()
        {
            InitializeComponent();
            this.DataContext = this;
            this.ucKeypad.ExtraButtonClick += new Keypad.ExtraButtonClickHandler(Keypad_ExtraButtonClick);
            this.ucKeypad.ClearButtonClick += new Keypad.ClearButtonClickHandler(Keypad_ClearButtonClick);

            fnFinishTimeParse();
        }

        // parse autofinish time
        public void fnFinishTimeParse() {
            // Does nothing until App.isLoaded, leaving hour and minute at 0 and PosSystemConfig
            // unset; otherwise it reads PosMain's in-memory system record, not SQLite.
            if (App.isLoaded)
            {
                PosSystemConfig = PosMain.Instance().system;
                if (PosSystemConfig.Autofinishtime != null)
                {
                    string[] time = PosSystemConfig.Autofinishtime.Split(':');
                    // Only a value with exactly one colon is parsed; anything else leaves the
                    // fields as they were.
                    if(time.Length == 2)
                    {
                        int.TryParse(time[0], out int parsedHour);
                        // Hours 0-11 mean morning and 12-23 mean afternoon; an unparsable hour
                        // becomes 0 and counts as morning. E.g. "18:05" selects afternoon and
                        // shows 6:05, and "12:30" selects afternoon and shows 0:30.
                        if (parsedHour < 12) {
                            // morning
                            try
                            {
                                // Dispatcher.Invoke runs the radio change on the control's UI
                                // thread, so this method may be called from another thread; a
                                // failure there is logged and parsing continues.
                                this.Dispatcher.Invoke(() =>
                                {
                                    rbAutoFinishMorning.IsChecked = true;
                                });
                            }
                            catch (Exception e)
                            {
                                MakeLog.consoleLog(e);
                            }
                            
                        }
                        else
                        {
                            // afternoon
                            try
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    rbAutoFinishAfternoon.IsChecked = true;
                                });
                            }
                            catch (Exception e)
                            {
                                MakeLog.consoleLog(e);
                            }
                            // int.Parse is reached only when TryParse above succeeded with 12 or
                            // more, so it does not fail here.
                            time[0] = (int.Parse(time[0]) - 12).ToString();
                        }
                        int.TryParse(time[0], out int finishHour);
                        int.TryParse(time[1], out int finishMinute);
                        this.AutoFinishHour = finishHour;
                        this.AutoFinishMinute = finishMinute;
                    }
                }   
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //ToggleButton clicked
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Saves the auto-finish flag as PosSystemConfig currently holds it, refreshes
            // PosMain's record and uploads it; the upload result is not checked here.
            SQLite.Instance().DaoSystem.SetPOSSystemAutoFinishFlag(PosSystemConfig);
            PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            ServerAPIHandler.UploadPOSSystem();
        }

        //Enter button clicked
        private void Keypad_ExtraButtonClick(System.Object sender)
        {
            this.Tag = "";
            int hour = this.AutoFinishHour % 12; // 오전 12시 = 0시, 오후 12시 = 12시
            // Afternoon adds 12 after the modulo, so 6 gives 18, and a displayed 0 (parsed from
            // "12:30") gives 12, making the round trip exact.
            if (rbAutoFinishAfternoon.IsChecked == true) {
                hour += 12;
            }

            // The hour is unpadded and the minute has two digits, e.g. "9:05", the form
            // fnFinishTimeParse splits.
            PosSystemConfig.Autofinishtime = string.Format("{0}:{1}", hour.ToString(), this.AutoFinishMinute.ToString("D2"));
            SQLite.Instance().DaoSystem.SetPOSSystemAutoFinishTime(PosSystemConfig);
            PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
            ServerAPIHandler.UploadPOSSystem();
            // Marks the values as committed, so leaving the box does not restore the pre-edit
            // values.
            _isTimeCommitted = true;

            Window window = Window.GetWindow(this);
            CommonPopup popup = new CommonPopup("마감 시간 저장", "저장되었습니다.") { Owner = window };
            popup.ShowDialog();
        }

        // PreviewKeyDown for hour/minute TextBox
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Only top-row digit keys are handled; every other key, numpad digits included,
                // falls through to the TextBox's normal handling.
                if (e.Key >= Key.D0 && e.Key <= Key.D9)
                {
                    // A null Tag records that the box was edited, so TextBox_LostFocus will not
                    // restore the old value.
                    textBox.Tag = null;
                    // Key.D0(34) - Key.D9(43), '0'(48) - '9'(57)
                    string key = ((char)('0' + e.Key - Key.D0)).ToString();
                    // The digit is appended to the current text and the whole string parsed, so
                    // digits shift in: with "05" in the minute box, pressing 3 gives "053", i.e.
                    // 53.
                    string text = textBox.Text + key;
                    int value = 0;
                    int.TryParse(text, out value);

                    // A value past the limit (12 for hour, 59 for minute) is dropped and the
                    // previous text kept; e.g. hour "12" plus 3 gives 123, so it stays 12.
                    if ((textBox.Name == "tbHour" && value > 12) || (textBox.Name == "tbMinute" && value > 59))
                    {
                         int.TryParse(textBox.Text, out value);
                    }

                    // Update Binding
                    if (textBox.Name == "tbHour")
                    {
                        this.AutoFinishHour = value;
                    }
                    else if (textBox.Name == "tbMinute")
                    {
                        this.AutoFinishMinute = value;
                    }
                    
                    // Update Display
                    textBox.Text = value.ToString("D2");
                    textBox.CaretIndex = textBox.Text.Length;
                    // Marking the key handled stops the TextBox from inserting the character
                    // itself, since Text is already set.
                    e.Handled = true;
                }
            }
        }
        // GotKeyboardFocus for hour/minute TextBox
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            _isTimeCommitted = false;
            // The entry value is parked in Tag and the box emptied, so the first digit typed
            // starts a new number.
            textBox.Tag = textBox.Text;
            textBox.Text = "";
            textBox.CaretIndex = 0;

            if (textBox.Parent is Border textBoxParent)
            {
                // clrTextHighlight from Colors.xaml marks the box being edited; TextBox_LostFocus
                // sets clrBorderBrushGray back.
                ResourceDictionary clr = new ResourceDictionary() { Source = new Uri("/Veldevel;component/Styles/Colors.xaml", UriKind.Relative) };
                textBoxParent.BorderBrush = (SolidColorBrush)clr["clrTextHighlight"];
            }
        }
        // LostFocus for hour/minute TextBox
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Restores only when nothing was committed and Tag still holds the entry value, i.e.
            // no digit was typed and Clear was not pressed; an empty or non-numeric Tag gives 0.
            if (!_isTimeCommitted && textBox.Tag != null)
            {
                int value = 0;
                int.TryParse(textBox.Tag.ToString(), out value);
                if (textBox.Name == "tbHour")
                {
                    this.AutoFinishHour = value;
                }
                else if (textBox.Name == "tbMinute")
                {
                   this.AutoFinishMinute = value;
                }
                    textBox.Text = value.ToString("D2");
            }

            if (textBox.Parent is Border textBoxParent)
            {
                ResourceDictionary clr = new ResourceDictionary() { Source = new Uri("/Veldevel;component/Styles/Colors.xaml", UriKind.Relative) };
                textBoxParent.BorderBrush = (SolidColorBrush)clr["clrBorderBrushGray"];
            }
        }

        private void Keypad_ClearButtonClick(System.Object sender)
        {
            // Acts on whichever TextBox has keyboard focus, zeroing the matching property and
            // nulling Tag so losing focus does not bring back the old value.
            if (Keyboard.FocusedElement is TextBox textBox)
            {
                textBox.Text = "";
                textBox.Tag = null;
                if (textBox.Name == "tbHour")
                {
                    this.AutoFinishHour = 0;
                }
                else if (textBox.Name == "tbMinute")
                {
                    this.AutoFinishMinute = 0;
                }
            }
        }
    }
}
