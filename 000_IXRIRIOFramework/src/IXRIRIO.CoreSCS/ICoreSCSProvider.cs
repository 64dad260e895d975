using IXRIRIO.GenericSCM2;

namespace IXRIRIO.CoreSCS
{
    /// <summary>
    /// Platform services of the in-process SCS core.
    /// </summary>
    public interface ICoreSCSProvider
    {
        /// <summary>
        /// Creates the communication module of the given assembly-qualified type name.
        /// </summary>
        ISCM createScm(string a_strTypeName);
    }
}
