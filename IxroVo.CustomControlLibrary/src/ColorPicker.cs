using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A colour field: the hue runs from left to right, and the colour goes from white at the
    /// top through the full colour in the middle to black at the bottom. Clicking or dragging on
    /// it picks the colour under the pointer.
    /// </summary>
    public class ColorPicker : Control
    {
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        private Color selectedColor = Colors.Black;

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            CaptureMouse();
            Pick(e.GetPosition(this));
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                Pick(e.GetPosition(this));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }

        private void Pick(Point point)
        {
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            double hue = Math.Min(Math.Max(point.X / ActualWidth, 0), 1) * 6;
            double lightness = 1 - Math.Min(Math.Max(point.Y / ActualHeight, 0), 1);
            // The full colour of this hue, then mixed with white above the middle or with black
            // below it.
            double x = 1 - Math.Abs(hue % 2 - 1);
            double[] full = hue < 1 ? new[] { 1, x, 0 } : hue < 2 ? new[] { x, 1, 0 } : hue < 3 ? new[] { 0, 1, x }
                : hue < 4 ? new[] { 0, x, 1 } : hue < 5 ? new[] { x, 0, 1 } : new[] { 1, 0, x };
            byte[] rgb = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                double value = lightness < 0.5 ? full[i] * lightness * 2 : full[i] + (1 - full[i]) * (lightness * 2 - 1);
                rgb[i] = (byte)Math.Round(value * 255);
            }
            Color color = Color.FromRgb(rgb[0], rgb[1], rgb[2]);
            if (color != selectedColor)
            {
                Color old = selectedColor;
                selectedColor = color;
                RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(old, color, SelectedColorChangedEvent));
            }
        }
    }
}
