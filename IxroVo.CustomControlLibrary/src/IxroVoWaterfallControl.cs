using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// Shows its items side by side, row after row, in a vertical scroll view.
    /// </summary>
    public class IxroVoWaterfallControl : ItemsControl
    {
        static IxroVoWaterfallControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IxroVoWaterfallControl), new FrameworkPropertyMetadata(typeof(IxroVoWaterfallControl)));
        }
    }
}
