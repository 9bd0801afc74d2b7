using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A turning wheel that shows the program is busy while it is visible.
    /// </summary>
    public class IxroVoSprocketProgressBar : Control
    {
        static IxroVoSprocketProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IxroVoSprocketProgressBar), new FrameworkPropertyMetadata(typeof(IxroVoSprocketProgressBar)));
        }
    }
}
