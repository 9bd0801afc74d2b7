/*
 * WPF binding converter that sizes text by the length of the bound value's ToString, so non-string
 * values are measured as well.
 */
using System;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    /// <summary>
    /// Text longer than 6 characters gets font size 16; null, blank or shorter text gets 24.
    /// </summary>
    public class StringLengthToFontSizeConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // Returned as double because FontSize is a double property.
                return 24d;
            }
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                return 24d;
            }
            // Whitespace counts toward the length: "Settings" (8) gets 16 and "  ab  " (6) gets
            // 24.
            if (value.ToString().Length > 6)
            {
                return 16d;
            }
            return 24d;
        }
        /// <summary>
        /// Gives an empty string for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
