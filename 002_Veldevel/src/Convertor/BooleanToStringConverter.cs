/*
 * WPF binding converters that turn row values into display text, visibility and brushes. Each
 * class is stateless, so one instance can be declared as a XAML resource and reused, and no data
 * is kept between calls. The multi-value converters read their inputs by position in the values
 * array, so the order of bindings inside the XAML MultiBinding decides what each index means.
 * ConvertBack throws NotSupportedException in the paid, null-zero, remaining-time, wrapping and
 * brush converters, which limits them to one-way bindings. The comma, bool-to-string and two
 * visibility converters map values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Veldevel.Convertor
{
    /// <summary>
    /// Multi-value converter whose first binding is a paid flag held as an int and whose second is
    /// a fallback value shown when the flag is not 1.
    /// </summary>
    public class IsPaidConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With fewer than two bound values there is no fallback slot to read, so an empty
            // string is shown.
            if (values.Length < 2)
            {
                return "";
            }

            int isPaid;
            // Only a boxed int counts, so a long, a string or null in slot 0 falls through to the
            // empty string below. Example: values {1, 5000} give the fixed paid label, and values
            // {0, 5000} give "5000".
            if (values[0] is int)
            {
                isPaid = (int)values[0];

                if (isPaid == 1)
                {
                    return "결제완료";
                }
                else
                {
                    // A null second value shows "0" instead of an empty cell.
                    return values[1]?.ToString() ?? "0";
                }
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    // NullZeroToVisConverter: null, 빈 문자열, 0이면 Collapsed, 그 외에는 Visible
    public class NullZeroToVisConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null)
                return Visibility.Collapsed;

            // Whitespace-only strings are treated the same as empty ones.
            if (value is string s && string.IsNullOrWhiteSpace(s))
                return Visibility.Collapsed;

            if (value is int i && i == 0)
                return Visibility.Collapsed;

            // Only int zero is tested, so a double 0.0, a long 0 or the string "0" all reach here
            // and show as Visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Counts the minutes left in a reservation window. The same bindings can drive both a text and
    /// a visibility, because the result depends on targetType.
    /// </summary>
    public class RemainTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // [0]=ReservationDate, [1]=ReservationTime
            var resDateTime = values[0] as string;
            // In every early exit, a Visibility target gets Collapsed, while any other target gets
            // the Visible enum value itself rather than a number.
            if (string.IsNullOrWhiteSpace(resDateTime))
                return targetType == typeof(Visibility) ? Visibility.Collapsed : Visibility.Visible;

            // A missing or unparsable limit leaves limitMin at 0, so the window ends exactly at
            // the reservation time.
            int limitMin = 0;
            if (values.Length > 1)
                int.TryParse(values[1]?.ToString(), out limitMin);

            // ReservationDate: "yyyy-MM-dd HH:mm:ss"
            if (!DateTime.TryParseExact(resDateTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime reservationTime))
                return targetType == typeof(Visibility) ? Visibility.Collapsed : Visibility.Visible;

            // Example: a reservation at 10:00:00 with a limit of 30 ends at 10:30:00, and at
            // 10:12:30 local time the difference is 17.5 minutes.
            var endTime = reservationTime.AddMinutes(limitMin);
            var now = DateTime.Now;
            double diffMinutes = (endTime - now).TotalMinutes;
            if (diffMinutes <= 0)
                return targetType == typeof(Visibility) ? Visibility.Collapsed : Visibility.Visible;

            // Rounding up keeps a partly used minute on screen, so 17.5 shows as 18 and 0.2 shows
            // as 1 rather than 0.
            int remainMinutes = (int)Math.Ceiling(diffMinutes);

            // Visibility 바인딩이면 Visible, Text 바인딩이면 남은 분 반환
            if (targetType == typeof(Visibility))
                return Visibility.Visible;
            // Non-Visibility targets get the boxed int. DateTime.Now is read only when a
            // conversion runs, so the shown count changes only when the binding is re-evaluated.
            return remainMinutes;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Inserts line breaks so that each line of text fits a pixel width. The text comes from slot 0
    /// and the width, font size and font family from slots 1 to 3.
    /// </summary>
    public class TextWrapMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // All four slots must be present even though the last three have fallbacks, and only a
            // null in slot 0 is caught here.
            if (values.Length < 4 || values[0] == null) return string.Empty;

            string strText = values[0].ToString();
            // A null or unparsable width or size falls back to 370 or 18, and a null family falls
            // back to a fixed family name.
            double maxWidth = double.TryParse(values[1]?.ToString(), out var w) ? w : 370;
            double fontSize = double.TryParse(values[2]?.ToString(), out var f) ? f : 18;
            string fontFamily = values[3]?.ToString() ?? "Noto Sans CJK KR";

            // Words are split only on single spaces. Existing newlines or tabs stay inside a word,
            // and consecutive spaces yield empty words.
            string[] words = strText.Split(' ');
            List<string> lines = new List<string>();
            string currentLine = "";

            foreach (var word in words)
            {
                string testLine = string.IsNullOrEmpty(currentLine) ? word : currentLine + " " + word;


                // Greedy fill: each word is tried on the current line, and the line is closed as
                // soon as adding the word would exceed maxWidth. Example with maxWidth 100: if "aa
                // bb" measures 80 and "aa bb cc" measures 120, "aa bb" is emitted and "cc" starts
                // the next line.
                if (MeasureTextWidth(testLine, fontSize, fontFamily) > maxWidth)
                {
                    // When a word alone is too wide for an empty line, nothing is emitted and the
                    // word still becomes its own line. A single long word is therefore never split
                    // and can be wider than maxWidth.
                    if (!string.IsNullOrEmpty(currentLine))
                        lines.Add(currentLine);


                    currentLine = word;
                }
                else
                {
                    currentLine = testLine;
                }
            }

            if (!string.IsNullOrEmpty(currentLine))
                lines.Add(currentLine);


            // Joining with "\n" makes the bound text break exactly where it was measured.
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Measures with normal style, weight and stretch and a pixels-per-dip of 1, regardless of
        /// how the target element is styled.
        /// </summary>
        private double MeasureTextWidth(string text, double fontSize, string fontFamily)
        {
            var typeface = new System.Windows.Media.Typeface(
                new System.Windows.Media.FontFamily(fontFamily),
                FontStyles.Normal,
                FontWeights.Normal,
                FontStretches.Normal);

            var formattedText = new System.Windows.Media.FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                System.Windows.Media.Brushes.Black,
                new System.Windows.Media.NumberSubstitution(),
                1);

            // Trailing whitespace counts toward the width, so a test line that ends in spaces is
            // not measured short.
            return formattedText.WidthIncludingTrailingWhitespace;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    [ValueConversion(typeof(int), typeof(string))]
    public class CommaAmountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only boxed ints are formatted, and any other value, including a long or a string,
            // passes through unchanged.
            if (value is int)
            {
                // Example: 1234567 becomes "1,234,567" when the binding culture's group separator
                // is a comma.
                return ((int)value).ToString("N0", culture); // "N0"은 천 단위 구분기호(,)를 출력합니다.
            }

            // Commas are stripped in ConvertBack before parsing, so "1,234" maps back to 1234, and
            // text that still fails to parse is returned unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This part is necessary if you want to convert the value back (from text to int), 
            // e.g., when a TextBox value is changed by the user.
            if (value is string strValue && int.TryParse(strValue.Replace(",", ""), out int result))
            {
                return result;
            }

            return value;
        }
    }


    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? "예" : "아니오";
            }

            // Anything that is not a bool, including null, shows the same text as false.
            return "아니오";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string strValue)
            {
                // Only a string equal to the true label maps back to true, and every other string,
                // including an empty one, becomes false.
                return strValue == "예";
            }

            return DependencyProperty.UnsetValue;
        }
    }

    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleansToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? Visibility.Visible : Visibility.Collapsed;
            }

            // Non-bool input, such as null while data is loading, yields UnsetValue, so the
            // binding uses its FallbackValue or the property default.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility visibilityValue)
            {
                // Only Visible maps back to true, and both Hidden and Collapsed give false.
                return visibilityValue == Visibility.Visible;
            }

            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Mirror of the previous converter: true collapses the element and false shows it, and in
    /// ConvertBack both Hidden and Collapsed map to true.
    /// </summary>
    public class BooleansToReverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? Visibility.Collapsed : Visibility.Visible;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility visibilityValue)
            {
                return visibilityValue != Visibility.Visible;
            }

            return DependencyProperty.UnsetValue;
        }
    }

    public class OrderTypeGroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast unboxes directly, so the bound value must be a boxed int, and null or any
            // other type throws. 0 gets "#ff8529", while 1 and every other number get "#111111",
            // and each call builds a new brush.
            switch ((int)value)
            {
                case 0:
                    return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff8529"));

                case 1:
                    return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#111111"));

                default:
                    return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#111111"));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
