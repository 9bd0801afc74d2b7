using System.Windows.Controls.Primitives;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A picture button that stays pressed until it is clicked again.
    /// </summary>
    public class IxroVoImageCheckButton : ToggleButton
    {
    }
}
