using System.Windows.Controls.Primitives;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A button that stays pressed until it is clicked again (play/pause, full screen, record).
    /// </summary>
    public class IxroVoCheckButton : ToggleButton
    {
    }
}
