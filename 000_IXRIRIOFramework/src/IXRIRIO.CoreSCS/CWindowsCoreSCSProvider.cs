using System;
using IXRIRIO.GenericSCM2;

namespace IXRIRIO.CoreSCS
{
    /// <summary>
    /// Core services of the desktop program: communication modules are loaded from the program's
    /// folder and run in the program's own process.
    /// </summary>
    public class CWindowsCoreSCSProvider : ICoreSCSProvider
    {
        /// <summary>
        /// Loads the module's type (throws if it cannot be found) and creates it with its public
        /// parameterless constructor.
        /// </summary>
        public ISCM createScm(string a_strTypeName)
        {
            return (ISCM)Activator.CreateInstance(Type.GetType(a_strTypeName, true));
        }
    }
}
