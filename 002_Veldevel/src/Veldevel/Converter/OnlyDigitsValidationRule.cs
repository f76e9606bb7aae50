/*
 * Validates bound input by failing any text that holds a character other than a digit, a period or
 * a minus sign; null or empty input passes.
 */
using System;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Veldevel.Converter
{
    public class OnlyDigitsValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);
            if ((value != null) && !String.IsNullOrEmpty(value.ToString()))
            {
                // The pattern checks only the allowed characters, not their order, so "12.5" and
                // "-3" pass, "1-2.3." passes too, and "12a" fails.
                Regex nonNumericRegEx = new Regex("[^0-9.-]+");
                if (nonNumericRegEx.IsMatch(value.ToString()))
                    result = new ValidationResult(false, "Illegal Characters, Please Enter Numeric Value");
            }
            return result;
        }
    }
}
