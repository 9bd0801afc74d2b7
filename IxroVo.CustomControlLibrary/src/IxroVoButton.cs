using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The program's push button.
    /// </summary>
    public class IxroVoButton : Button
    {
    }
}
