namespace IxroVo.GraffitiboardPlugin.Controls
{
    /// <summary>
    /// The pen of a MultiTouchCanvas page; the board sets the drawing attributes for each.
    /// </summary>
    public enum PenMode
    {
        /// <summary>
        /// 铅笔
        /// </summary>
        PencilInk,
        /// <summary>
        /// 荧光笔
        /// </summary>
        NiteWriterInk,
        /// <summary>
        /// 横刷（扁平笔尖）
        /// </summary>
        SetTypeInk,
        /// <summary>
        /// 竖刷（毛笔笔尖）
        /// </summary>
        BrushInk
    }
}
