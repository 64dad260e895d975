namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The answer of a message box; None when it was closed without one. (Same order as the IXRIRIO.TV4Interfaces Provider* enum.)
    /// </summary>
    public enum MessageBoxResultEx
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
