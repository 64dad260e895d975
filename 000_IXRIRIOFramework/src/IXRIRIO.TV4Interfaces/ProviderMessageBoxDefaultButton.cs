namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Default button of a provider message box.
    /// </summary>
    public enum ProviderMessageBoxDefaultButton
    {
        Button1,
        Button2,
        Button3
    }
}
