using System.Windows.Controls.Primitives;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The program's popup; its callers use it as a Popup.
    /// </summary>
    public class IxroVoPopup : Popup
    {
    }
}
