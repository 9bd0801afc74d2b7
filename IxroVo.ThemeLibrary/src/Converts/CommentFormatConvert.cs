/*
 * Builds a reply caption from the application-wide "Reply" resource, adding the bound value's text
 * when there is one and ending with a colon; converting back ignores the input and returns the
 * current time.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    public class CommentFormatConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var text = value.ToString();
                // If the resource is R and the value is 42, the result is "R 42:"; a missing
                // resource leaves an empty slot before the text.
                return string.Format("{0} {1}:", Application.Current.Resources["Reply"], text);
            }
            return string.Format("{0}:", Application.Current.Resources["Reply"]);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DateTime.Now;
        }
    }
}
