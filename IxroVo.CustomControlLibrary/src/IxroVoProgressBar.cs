using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A bar that shows the program is busy while it is visible.
    /// </summary>
    public class IxroVoProgressBar : ProgressBar
    {
        static IxroVoProgressBar()
        {
            IsIndeterminateProperty.OverrideMetadata(typeof(IxroVoProgressBar), new FrameworkPropertyMetadata(true));
        }
    }
}
