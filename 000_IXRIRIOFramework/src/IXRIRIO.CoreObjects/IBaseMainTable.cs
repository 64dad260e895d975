namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// Main table of a module database.
    /// </summary>
    public interface IBaseMainTable
    {
        /// <summary>
        /// The communication protocol in use.
        /// </summary>
        ISdcProtocolTable currentSdcProtocolTable { get; }
    }
}
