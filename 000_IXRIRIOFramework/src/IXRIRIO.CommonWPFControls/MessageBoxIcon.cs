namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Symbol of a message box. (Same order as the IXRIRIO.TV4Interfaces Provider* enum.)
    /// </summary>
    public enum MessageBoxIcon
    {
        None,
        Information,
        Question,
        Exclamation,
        Error
    }
}
