namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// The communication protocol of a module.
    /// </summary>
    public interface ISdcProtocolTable
    {
        /// <summary>
        /// Name of the protocol library.
        /// </summary>
        string library { get; }
    }
}
