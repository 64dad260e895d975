namespace IXRIRIO.TV4DatabasePrinter
{
    /// <summary>
    /// Options of a printout.
    /// </summary>
    public enum TPrintOptions
    {
        NONE = 0
    }
}
