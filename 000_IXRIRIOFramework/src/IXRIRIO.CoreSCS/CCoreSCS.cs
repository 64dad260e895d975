using System;
using IXRIRIO.GenericSCM2;

namespace IXRIRIO.CoreSCS
{
    /// <summary>
    /// Core of the in-process SCS server: hosts the communication modules through the platform
    /// provider, which the protocol plug-in sets before it creates a connection.
    /// </summary>
    public static class CCoreSCS
    {
        public static ICoreSCSProvider provider { get; set; }

        /// <summary>
        /// Creates the communication module of the given assembly-qualified type name.
        /// </summary>
        public static ISCM createScm(string a_strTypeName)
        {
            if (provider == null)
            {
                throw new InvalidOperationException("CCoreSCS.provider must be set before a communication module is created.");
            }
            return provider.createScm(a_strTypeName);
        }
    }
}
