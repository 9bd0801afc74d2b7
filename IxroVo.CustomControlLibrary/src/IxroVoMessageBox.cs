/*
 * Builds a new modal window on each call and returns which button closed it. The one-argument Show
 * passes an empty caption, the OK button and no sign to the full Show. The full Show lays out an
 * optional round sign beside the wrapped text and adds a right-aligned row of buttons through
 * AddButton. Each button's Click handler writes its result into the local result through a closure
 * and then closes the window, so the value is in place when ShowDialog returns.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A modal message box: it shows the text with the given buttons over the active window and
    /// returns the button pressed.
    /// </summary>
    public static class IxroVoMessageBox
    {
        public static IxroVoMessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, IxroVoMessageBoxButton.OK, IxroVoMessageBoxImage.None);
        }

        public static IxroVoMessageBoxResult Show(string messageBoxText, string caption, IxroVoMessageBoxButton button, IxroVoMessageBoxImage icon)
        {
            // This stays None when the window is closed without any button's Click handler
            // running, for example from its title bar.
            IxroVoMessageBoxResult result = IxroVoMessageBoxResult.None;
            Window window = new Window
            {
                Title = caption,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            // With no WPF Application, or with no window of it active, owner is null and the box
            // is centred on the screen instead.
            Window owner = Application.Current == null ? null : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (owner != null)
            {
                // Owning the box keeps it above the active window and lets it be centred over that
                // window.
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            DockPanel message = new DockPanel { Margin = new Thickness(20) };
            // Warning gives an orange sign with "!", Question gives a steel-blue sign with "?",
            // and Information gives a steel-blue sign with "i".
            if (icon != IxroVoMessageBoxImage.None)
            {
                // A 36 by 36 border with corner radius 18, half its side, is drawn as a circle.
                Border sign = new Border
                {
                    Width = 36,
                    Height = 36,
                    CornerRadius = new CornerRadius(18),
                    Margin = new Thickness(0, 0, 15, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Background = icon == IxroVoMessageBoxImage.Warning ? Brushes.Orange : Brushes.SteelBlue,
                    Child = new TextBlock
                    {
                        Text = icon == IxroVoMessageBoxImage.Warning ? "!" : icon == IxroVoMessageBoxImage.Question ? "?" : "i",
                        FontSize = 22,
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.White,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                };
                message.Children.Add(sign);
            }
            // The text is the DockPanel's last child, so it fills the room the sign leaves, and it
            // wraps at between 200 and 420 wide.
            message.Children.Add(new TextBlock
            {
                Text = messageBoxText,
                FontSize = 16,
                MinWidth = 200,
                MaxWidth = 420,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center
            });

            StackPanel buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(20, 0, 20, 20)
            };
            // YesNo gives two buttons and OKCancel gives two. OK, or any other value, gives the
            // single confirm button.
            if (button == IxroVoMessageBoxButton.YesNo)
            {
                // Each lambda assigns the captured local result, which is how a click reaches this
                // call's return value.
                AddButton(buttons, window, "是", IxroVoMessageBoxResult.Yes, r => result = r);
                AddButton(buttons, window, "否", IxroVoMessageBoxResult.No, r => result = r);
            }
            else
            {
                AddButton(buttons, window, "确定", IxroVoMessageBoxResult.OK, r => result = r);
                if (button == IxroVoMessageBoxButton.OKCancel)
                {
                    AddButton(buttons, window, "取消", IxroVoMessageBoxResult.Cancel, r => result = r);
                }
            }
            // The first button answers Enter and the last one Escape.
            ((Button)buttons.Children[0]).IsDefault = true;
            ((Button)buttons.Children[buttons.Children.Count - 1]).IsCancel = true;

            StackPanel content = new StackPanel();
            content.Children.Add(message);
            content.Children.Add(buttons);
            window.Content = content;
            // ShowDialog blocks until the window closes, so result is read only after a button, or
            // another close, has ended the dialog.
            window.ShowDialog();
            return result;
        }

        /// <summary>
        /// Every button gets a left margin of 10 to space the row. Its handler sets the result
        /// before it closes the window.
        /// </summary>
        private static void AddButton(StackPanel buttons, Window window, string text, IxroVoMessageBoxResult value, System.Action<IxroVoMessageBoxResult> setResult)
        {
            IxroVoButton btn = new IxroVoButton
            {
                Content = text,
                MinWidth = 80,
                Height = 32,
                Margin = new Thickness(10, 0, 0, 0)
            };
            btn.Click += (sender, e) =>
            {
                setResult(value);
                window.Close();
            };
            buttons.Children.Add(btn);
        }
    }
}
