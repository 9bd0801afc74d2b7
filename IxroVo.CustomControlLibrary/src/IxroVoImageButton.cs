using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A push button whose content is a picture.
    /// </summary>
    public class IxroVoImageButton : Button
    {
    }
}
