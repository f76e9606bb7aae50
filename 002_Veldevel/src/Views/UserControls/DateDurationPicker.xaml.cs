/*
 * Lets the user pick a date range of at most 14 days in a popup calendar and writes it as
 * "yyyy-MM-dd ~ yyyy-MM-dd" into both the text box and InputText. The button opens the popup.
 * Mouse clicks on calendar day buttons drive a two-step state held in _firstSelectedDate and
 * _secondSelectedDate. The selection-changed and Loaded handlers also read or reset those fields.
 * The first click limits the calendar to a 14-day window with blackout ranges. The second click
 * fills the range through UpdateSelectedDates, writes the text, clears the state and closes the
 * popup. The remaining dependency properties only expose header and input appearance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
namespace Veldevel.Views.UserControls
{
    public partial class DateDurationPicker : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged, so
        /// listeners are notified each time it is set.
        /// </summary>
        public bool IsFocusChanged
        {
            get { return _focusChanged; }
            set
            {
                _focusChanged = value;
                OnPropertyChanged("IsFocusChanged"); // 함수 호출(UnderBar Reset)
            }
        }

        bool _focusChanged = false;

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty header.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(DateDurationPicker), new PropertyMetadata(""));

        public System.Windows.Media.SolidColorBrush HeaderColor
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        /// <summary>
        /// Defaults to a black brush; the getter casts the stored value to SolidColorBrush.
        /// </summary>
        public static readonly DependencyProperty HeaderColorProperty =
            DependencyProperty.Register("HeaderColor", typeof(System.Windows.Media.Brush), typeof(DateDurationPicker), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black)));

        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        /// <summary>
        /// Header font size defaults to 14.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(DateDurationPicker), new PropertyMetadata(14));

        public int HeaderGap
        {
            get { return (int)GetValue(HeaderGapProperty); }
            set { SetValue(HeaderGapProperty, value); }
        }

        /// <summary>
        /// Defaults to 10.
        /// </summary>
        public static readonly DependencyProperty HeaderGapProperty =
            DependencyProperty.Register("HeaderGap", typeof(int), typeof(DateDurationPicker), new PropertyMetadata(10));

        public int InputTextSize
        {
            get { return (int)GetValue(InputTextSizeProperty); }
            set { SetValue(InputTextSizeProperty, value); }
        }

        /// <summary>
        /// Input text size defaults to 20.
        /// </summary>
        public static readonly DependencyProperty InputTextSizeProperty =
            DependencyProperty.Register("InputTextSize", typeof(int), typeof(DateDurationPicker), new PropertyMetadata(20));

        public FontFamily InputTextFont
        {
            get { return (FontFamily)GetValue(InputTextFontProperty); }
            set { SetValue(InputTextFontProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so no font family is supplied until one is assigned.
        /// </summary>
        public static readonly DependencyProperty InputTextFontProperty =
            DependencyProperty.Register("InputTextFont", typeof(System.Windows.Media.FontFamily), typeof(DateDurationPicker), new PropertyMetadata(null));

        public System.Windows.Media.SolidColorBrush InputTextColor
        {
            get { return (System.Windows.Media.SolidColorBrush)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }

        public static readonly DependencyProperty InputTextColorProperty =
            DependencyProperty.Register("InputTextColor", typeof(System.Windows.Media.SolidColorBrush), typeof(DateDurationPicker), new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black)));

        public FontWeight InputTextWeight
        {
            get { return (FontWeight)GetValue(InputTextWeightProperty); }
            set { SetValue(InputTextWeightProperty, value); }
        }

        public static readonly DependencyProperty InputTextWeightProperty =
            DependencyProperty.Register("InputTextWeight", typeof(System.Windows.FontWeight), typeof(DateDurationPicker), new PropertyMetadata(FontWeights.Normal));

        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        /// <summary>
        /// The default is built once, when this static field is initialized, from two DateTime.Now
        /// calls. Every control therefore starts with that day repeated as "day ~ day", not the day
        /// on which each instance is created.
        /// </summary>
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(DateDurationPicker), new PropertyMetadata(DateTime.Now.ToString("yyyy-MM-dd") + " ~ " + DateTime.Now.ToString("yyyy-MM-dd")));

        public HorizontalAlignment ContentHorzAlign
        {
            get { return (HorizontalAlignment)GetValue(ContentHorzAlignProperty); }
            set { SetValue(ContentHorzAlignProperty, value); }
        }

        /// <summary>
        /// Both content alignments default to Center.
        /// </summary>
        public static readonly DependencyProperty ContentHorzAlignProperty =
            DependencyProperty.Register("ContentHorzAlign", typeof(HorizontalAlignment), typeof(DateDurationPicker), new PropertyMetadata(HorizontalAlignment.Center));

        public VerticalAlignment ContentVertAlign
        {
            get { return (VerticalAlignment)GetValue(ContentVertAlignProperty); }
            set { SetValue(ContentVertAlignProperty, value); }
        }

        public static readonly DependencyProperty ContentVertAlignProperty =
            DependencyProperty.Register("ContentVertAlign", typeof(VerticalAlignment), typeof(DateDurationPicker), new PropertyMetadata(VerticalAlignment.Center));

        public DateDurationPicker()
        {
            InitializeComponent();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shared notifier used by IsFocusChanged; it is a no-op when nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        //버튼 클릭시 달력 띄우기
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            // Only opens the popup; selection state is reset by PART_Popup_Calander_Loaded and by
            // the click handler, not here.
            PART_Popup.IsOpen = true;
        }

        private void PART_TextBox_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
        }
        /// <summary>
        /// Reverts any multi-date selection the calendar makes on its own before the second date is
        /// chosen, such as a drag across days. UpdateSelectedDates is not undone by this check,
        /// because the click handler assigns _secondSelectedDate before it adds the range.
        /// </summary>
        private void PART_Popup_Calander_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (PART_Popup_Calander.SelectedDates.Count > 1 && !_secondSelectedDate.HasValue)
            {
                // 선택된 날짜를 초기화하고 다시 선택
                PART_Popup_Calander.SelectedDate = null;
                // Clearing and then setting the first date leaves at most that one date selected.
                // If _firstSelectedDate is null, the selection simply ends up empty.
                PART_Popup_Calander.SelectedDate = _firstSelectedDate;
                e.Handled = true; // 이벤트 핸들링 처리 완료 표시
                return;
            }
        }

        /// <summary>
        /// Drops any previous selection, blackout ranges and first date when the calendar loads.
        /// _secondSelectedDate is left as it is.
        /// </summary>
        private void PART_Popup_Calander_Loaded(object sender, RoutedEventArgs e)
        {
            PART_Popup_Calander.SelectedDate = null;
            PART_Popup_Calander.BlackoutDates.Clear();
            _firstSelectedDate = null;
        }

        /// <summary>
        /// Range state: a null first date means the next click starts a range, and a set first date
        /// with a null second date means the next click completes it.
        /// </summary>
        private System.DateTime? _firstSelectedDate = null;
        private System.DateTime? _secondSelectedDate = null;
        /// <summary>
        /// Handles clicks on the calendar and ignores any that do not land inside a
        /// CalendarDayButton, such as clicks on the month header or the navigation arrows.
        /// </summary>
        private void Calendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as DependencyObject;

            if (originalSource != null)
            {
                // An empty calendar selection means any remembered first date and blackout window
                // are stale, so they are discarded and this click starts a new range.
                if (PART_Popup_Calander.SelectedDates.Count < 1)
                {
                    _firstSelectedDate = null;
                    PART_Popup_Calander.BlackoutDates.Clear();
                }

                // The click usually hits an element inside the day button, so the search walks up
                // the visual tree to the button itself.
                CalendarDayButton clickedButton = FindParent<CalendarDayButton>(originalSource) as CalendarDayButton;

                // A CalendarDayButton carries its day as a DateTime DataContext, and that value is
                // used as the clicked date.
                if (clickedButton != null && clickedButton.DataContext is DateTime clickedDate)
                {
                    // clickedDate가 블랙아웃 날짜인 경우 범위 선택을 차단
                    if (PART_Popup_Calander.BlackoutDates.Any(blackoutRange => blackoutRange.Start <= clickedDate && clickedDate <= blackoutRange.End))
                    {
                        e.Handled = true;
                        return;
                    }

                    if (!_firstSelectedDate.HasValue)
                    {
                        _firstSelectedDate = clickedDate;
                        _secondSelectedDate = null;

                        PART_Popup_Calander.SelectedDate = _firstSelectedDate;

                        // Reads the date back from the calendar's selection, which holds only the
                        // date just set.
                        DateTime firstClickDate = PART_Popup_Calander.SelectedDates[0];
                        PART_Popup_Calander.BlackoutDates.Clear();
                        // Example: a first click on the 10th blacks out everything up to the 9th
                        // and everything from the 24th on. Only the 10th to the 23rd stay
                        // clickable, which is 14 days including the first.
                        PART_Popup_Calander.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, firstClickDate.AddDays(-1)));
                        PART_Popup_Calander.BlackoutDates.Add(new CalendarDateRange(firstClickDate.AddDays(14), DateTime.MaxValue));
                    }
                    else if (!_secondSelectedDate.HasValue)
                    {
                        // Second click: the range is completed here.
                        _secondSelectedDate = clickedDate;

                        // Ensure _firstSelectedDate and _secondSelectedDate are in the correct order
                        if (_secondSelectedDate < _firstSelectedDate)
                        {
                            var tempDate = _firstSelectedDate;
                            _firstSelectedDate = _secondSelectedDate;
                            _secondSelectedDate = tempDate;
                        }

                        UpdateSelectedDates();

                        // The count is checked because UpdateSelectedDates adds nothing when the
                        // dates are missing or reversed.
                        if (PART_Popup_Calander.SelectedDates.Count > 0)
                        {
                            int lastIndex = PART_Popup_Calander.SelectedDates.Count - 1;
                            string firstDate = PART_Popup_Calander.SelectedDates[0].ToString("yyyy-MM-dd");
                            string lastDate = PART_Popup_Calander.SelectedDates[lastIndex].ToString("yyyy-MM-dd");

                            // Ensures the text reads earlier ~ later even if the selection
                            // collection is not in date order.
                            if (PART_Popup_Calander.SelectedDates[0] > PART_Popup_Calander.SelectedDates[lastIndex])
                            {
                                lastDate = PART_Popup_Calander.SelectedDates[0].ToString("yyyy-MM-dd");
                                firstDate = PART_Popup_Calander.SelectedDates[lastIndex].ToString("yyyy-MM-dd");
                            }

                            // The text box and InputText are both set to the same "first ~ last"
                            // string.
                            PART_TextBox.Text = firstDate + " ~ " + lastDate;
                            InputText = firstDate + " ~ " + lastDate;

                            // Clearing both dates makes the next click start a new range. The
                            // blackout window stays until that click replaces it, or until a click
                            // on an empty selection clears it.
                            _firstSelectedDate = null;
                            _secondSelectedDate = null;

                            PART_Popup.IsOpen = false;
                        }
                    }
                    else
                    {
                        // Both dates already set: the clicked day restarts the selection as the
                        // new first date, and the existing blackout ranges are left unchanged.
                        _firstSelectedDate = clickedDate;
                        _secondSelectedDate = null;
                        PART_Popup_Calander.SelectedDates.Clear();
                        PART_Popup_Calander.SelectedDate = _firstSelectedDate;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the calendar selection with every day from the first date to the second, both
        /// included; for example, the 10th to the 12th adds the 10th, 11th and 12th. Does nothing
        /// unless both dates are set.
        /// </summary>
        private void UpdateSelectedDates()
        {
            if (_firstSelectedDate.HasValue && _secondSelectedDate.HasValue)
            {
                PART_Popup_Calander.SelectedDates.Clear();

                for (DateTime date = _firstSelectedDate.Value; date <= _secondSelectedDate.Value; date = date.AddDays(1))
                {
                    PART_Popup_Calander.SelectedDates.Add(date);
                }
            }
        }

        /// <summary>
        /// Searches recursively up the visual tree, starting at the parent rather than at child
        /// itself, and returns the nearest ancestor of type T, or null once the root is passed.
        /// </summary>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
            {
                return null; // 부모를 찾지 못했음
            }
            if (parentObject is T parent)
            {
                return parent; // 원하는 타입의 부모를 찾음
            }
            else
            {
                return FindParent<T>(parentObject);// 원하는 타입을 찾지 못했음, 상위 부모를 찾기 위해 재귀 호출
            }
        }
    }
}
