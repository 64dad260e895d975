namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Answer of a provider message box.
    /// </summary>
    public enum ProviderMessageBoxResultEx
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
