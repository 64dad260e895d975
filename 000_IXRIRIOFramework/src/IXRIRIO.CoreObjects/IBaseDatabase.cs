namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// The device database of a module.
    /// </summary>
    public interface IBaseDatabase
    {
        /// <summary>
        /// The main table of the loaded module.
        /// </summary>
        IBaseMainTable currentMainTable { get; }
    }
}
