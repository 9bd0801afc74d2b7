/*
 * Turns a count of seconds into a TimeSpan or a WPF Duration, depending on the target type the
 * binding asks for, and turns either one back into total seconds as a double.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    public class SecondsToTimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double; 2.5 becomes 25,000,000 ticks, which is 2.5
            // seconds.
            var time = TimeSpan.FromTicks((long)Math.Round(TimeSpan.TicksPerSecond * (double)value, 0));
            if (targetType == typeof(TimeSpan))
                return time;
            else if (targetType == typeof(Duration))
                return new Duration(time);
            // Any other target type gets a default instance created through Activator, and the
            // computed time is not used.
            return Activator.CreateInstance(targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other input type converts back to zero seconds.
            if (value is TimeSpan)
                return ((TimeSpan)value).TotalSeconds;
            else if (value is Duration)
                return ((Duration)value).HasTimeSpan ? ((Duration)value).TimeSpan.TotalSeconds : 0d;
            return 0d;
        }
    }
}
