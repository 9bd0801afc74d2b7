using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A picture button of which one per GroupName is checked.
    /// </summary>
    public class IxroVoImageRadioButton : RadioButton
    {
    }
}
