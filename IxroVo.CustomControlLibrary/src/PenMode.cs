namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// The pen of a DesignerCanvas page; the graffiti board sets the drawing attributes for each.
    /// </summary>
    public enum PenMode
    {
        PEN,
        MARK,
        HBRUSH,
        VBRUSH
    }
}
