namespace IXRIRIO.TV4Interfaces
{
    /// <summary>
    /// Result of a read.
    /// </summary>
    public interface IReadItemEventArg
    {
        /// <summary>
        /// The value read.
        /// </summary>
        int intValue { get; }
    }
}
