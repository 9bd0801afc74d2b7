namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The buttons an IxroVoMessageBox shows.
    /// </summary>
    public enum IxroVoMessageBoxButton
    {
        OK,
        OKCancel,
        YesNo
    }
}
