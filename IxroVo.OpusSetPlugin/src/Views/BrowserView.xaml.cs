/*
 * Declares BrowserMode, a two-value enum: ByOpusSet and ByStudent.
 */
namespace IxroVo.OpusSetPlugin.Views
{
    public enum BrowserMode
    {
        ByOpusSet,
        ByStudent
    }
}
