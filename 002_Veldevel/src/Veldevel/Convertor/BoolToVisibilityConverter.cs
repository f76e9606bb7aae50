/*
 * Provides two WPF value converters between bool and Visibility. For the hidden case each reads
 * the converter parameter: "Hidden" gives Hidden, "Collapse" gives Collapsed, and anything else,
 * including no parameter, gives Visible. BoolToVisibilityConverter shows the element for true,
 * while BoolToReverseVisibilityConverter shows it for false. A value that is not a bool, or not a
 * Visibility when converting back, returns DependencyProperty.UnsetValue, so the binding falls
 * back to its default.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace Veldevel.Convertor
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : IValueConverter
    {
        // BooleanToVisibilityConverter
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast gives null for null or any non-bool input, which then reaches
            // UnsetValue.
            bool? b = value as bool?;
            string str = parameter as string;

            if (b.HasValue)
            {
                return b.Value ? Visibility.Visible : getVisFromParam(str);
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility? vis = value as Visibility?;
            if (vis.HasValue)
            {
                // Only Visible maps back to true; Hidden and Collapsed both map to false, whatever
                // the parameter was.
                return vis.Value == Visibility.Visible;
            }
            return DependencyProperty.UnsetValue;
        }

        private Visibility getVisFromParam(string visStr)
        {
            switch (visStr)
            {
                case "Hidden":
                    {
                        return Visibility.Hidden;
                    }
                // The parameter must read exactly "Collapse"; the enum name "Collapsed" falls to
                // the default and gives Visible.
                case "Collapse":
                    {
                        return Visibility.Collapsed;
                    }
                default:
                    {
                        return Visibility.Visible;
                    }
            }
        }
    }

	public class BoolToReverseVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool? b = value as bool?;

            if (b.HasValue) { 
			    // With parameter "Hidden", true gives Hidden and false gives Visible.
			    return b.Value ? getVisFromParam(parameter as string) : Visibility.Visible;
            }
            return DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Visibility? vis = value as Visibility?;
			if (vis.HasValue)
			{
				// Any value other than Visible maps back to true, the reverse of the forward
				// mapping.
				return (Visibility.Visible != vis.Value);
			}
			return DependencyProperty.UnsetValue;
		}

		private Visibility getVisFromParam(string visStr)
		{
			switch (visStr)
			{
				case "Hidden":
					{
						return Visibility.Hidden;
					}
				case "Collapse":
					{
						return Visibility.Collapsed;
					}
				default:
					{
						return Visibility.Visible;
					}
			}
		}
	}


}
