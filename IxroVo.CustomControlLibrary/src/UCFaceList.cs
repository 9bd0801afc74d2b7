using System;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A panel of faces; clicking one raises FaceSelected with its text, which the caller inserts
    /// into the comment it is writing.
    /// </summary>
    public class UCFaceList : UserControl
    {
        private static readonly string[] Faces =
        {
            "😀", "😁", "😂", "😃", "😄", "😅", "😆", "😉", "😊", "😋", "😍", "😘",
            "😎", "😐", "😮", "😴", "😜", "😔", "😢", "😭", "😠", "👍", "👏", "🌹"
        };

        public event Action<string> FaceSelected;

        public UCFaceList()
        {
            WrapPanel panel = new WrapPanel { MaxWidth = 12 * 36 };
            foreach (string face in Faces)
            {
                Button button = new Button { Content = face, Width = 36, Height = 36, FontSize = 20, Margin = new Thickness(0) };
                button.Click += (sender, e) =>
                {
                    if (FaceSelected != null)
                    {
                        FaceSelected(face);
                    }
                };
                panel.Children.Add(button);
            }
            Content = panel;
        }
    }
}
