using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The program's list box.
    /// </summary>
    public class IxroVoListBox : ListBox
    {
    }
}
