/*
 * Exposes the Width of ink DrawingAttributes as a double for binding, and on the way back builds
 * new DrawingAttributes whose width and height both equal the bound double.
 */
using System;
using System.Windows.Data;
using System.Windows.Ink;

namespace IxroVo.ThemeLibrary.Converts
{
    public class DrawingAttributesToDoubleConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // A non-null value of another type throws an InvalidCastException; only Width is read
            // and Height is ignored.
            var drawingAttributes = (DrawingAttributes) value;
            return drawingAttributes.Width;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var drawingAttributes = new DrawingAttributes();
            // The value must be a boxed double. Width and height get the same value, so 4.0 gives
            // a 4×4 tip.
            drawingAttributes.Width = (double)value;
            drawingAttributes.Height = (double)value;
            return drawingAttributes;
        }
    }
}
