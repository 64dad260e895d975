namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Buttons of a message box. (Same order as the IXRIRIO.TV4Interfaces Provider* enum.)
    /// </summary>
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }
}
