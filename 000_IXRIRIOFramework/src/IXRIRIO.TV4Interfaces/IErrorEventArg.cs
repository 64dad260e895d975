namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// A failed read or write.
    /// </summary>
    public interface IErrorEventArg
    {
    }
}
