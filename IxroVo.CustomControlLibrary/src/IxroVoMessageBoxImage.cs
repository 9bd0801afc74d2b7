namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The sign an IxroVoMessageBox shows beside its text.
    /// </summary>
    public enum IxroVoMessageBoxImage
    {
        None,
        Information,
        Question,
        Warning
    }
}
