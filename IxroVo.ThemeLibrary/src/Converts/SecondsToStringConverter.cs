/*
 * Formats a number of seconds as minutes-and-seconds text; converting back ignores the input and
 * returns zero.
 */
using System;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    public class SecondsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double and is rounded to the nearest tick, so 75.4 seconds
            // shows as "01:15".
            var time = TimeSpan.FromTicks((long)Math.Round(TimeSpan.TicksPerSecond * (double)value, 0));
            // mm shows only the minutes part, so 3725 seconds shows as "02:05".
            return time.ToString((@"mm\:ss"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0d;
        }
    }
}
