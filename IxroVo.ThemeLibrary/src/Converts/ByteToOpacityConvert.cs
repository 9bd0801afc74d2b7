/*
 * Shows a 0–255 byte value as a whole-number percentage string; a null value shows as "100%", and
 * converting back ignores the input and returns 255.
 */
using System;
using System.Windows.Data;

namespace IxroVo.ThemeLibrary.Converts
{
    public class ByteToOpacityConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "100%";
            }
            // Scales 0–255 onto 0–100, so 128 gives 128*100/255 ≈ 50.2, which rounds to "50%".
            var percentage = System.Convert.ToDouble(value)*100/255;
            return string.Format("{0}%", Math.Round(percentage,0));
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 255;
        }
    }
}
