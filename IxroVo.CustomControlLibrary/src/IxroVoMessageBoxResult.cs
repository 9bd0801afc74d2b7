namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The button pressed in an IxroVoMessageBox; None when it was closed otherwise.
    /// </summary>
    public enum IxroVoMessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
