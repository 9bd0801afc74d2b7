using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A text box that can show how many characters it holds.
    /// </summary>
    public class IxroVoTextBox : TextBox
    {
        /// <summary>
        /// Shows the length of the text beside it while true.
        /// </summary>
        public static readonly DependencyProperty IsShowLengthProperty =
            DependencyProperty.Register("IsShowLength", typeof(bool), typeof(IxroVoTextBox), new PropertyMetadata(false));

        public bool IsShowLength
        {
            get { return (bool)GetValue(IsShowLengthProperty); }
            set { SetValue(IsShowLengthProperty, value); }
        }

        static IxroVoTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IxroVoTextBox), new FrameworkPropertyMetadata(typeof(IxroVoTextBox)));
        }
    }
}
