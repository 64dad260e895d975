using System;

namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// One connection (port) a communication module offers.
    /// </summary>
    public class CConnectionInfo
    {
        public CConnectionInfo(string a_strConnection, string a_strDisplayName)
        {
            connection = a_strConnection;
            m_strDisplayName = a_strDisplayName;
        }

        /// <summary>
        /// Value to set as the module's connection.
        /// </summary>
        public string connection { get; }

        [Obsolete("Use connection.")]
        public string connectionDisplayName
        {
            get { return m_strDisplayName; }
        }

        private string m_strDisplayName;
    }
}
