namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Buttons of a provider message box.
    /// </summary>
    public enum ProviderMessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }
}
