namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Result of a write.
    /// </summary>
    public interface IWriteItemEventArg
    {
    }
}
