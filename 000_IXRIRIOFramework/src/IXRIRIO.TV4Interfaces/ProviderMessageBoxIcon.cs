namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Icon of a provider message box.
    /// </summary>
    public enum ProviderMessageBoxIcon
    {
        None,
        Information,
        Question,
        Exclamation,
        Error
    }
}
