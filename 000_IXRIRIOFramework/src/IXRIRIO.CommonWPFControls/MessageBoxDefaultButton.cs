namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The button of a message box that Enter presses. (Same order as the IXRIRIO.TV4Interfaces Provider* enum.)
    /// </summary>
    public enum MessageBoxDefaultButton
    {
        Button1,
        Button2,
        Button3
    }
}
