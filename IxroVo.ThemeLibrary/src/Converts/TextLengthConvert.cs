/*
 * Shortens bound text to a maximum length given as the converter parameter and adds an ellipsis
 * when it cuts; converting back gives an empty string.
 */
using System;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    public class TextLengthConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var text = value.ToString();
            // The parameter must parse as an integer, and a null value or null parameter throws.
            int length= int.Parse(parameter.ToString());
            if (text.Length>length)
            {
                // With parameter 5, "Hello world" becomes "Hello..."; text of exactly 5 characters
                // is returned unchanged.
                return text.Substring(0,length) + "...";
            }
            else
            {
                return text;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
