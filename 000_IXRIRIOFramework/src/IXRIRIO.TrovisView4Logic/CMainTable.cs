using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// Main table of a module database.
    /// </summary>
    public class CMainTable : IBaseMainTable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CMainTable(CSdcProtocolTable a_protocolTable)
        {
            m_protocolTable = a_protocolTable;
        }

        /// <summary>
        /// the module's protocol
        /// </summary>
        private CSdcProtocolTable m_protocolTable;

        /// <summary>
        /// The communication protocol of the module.
        /// </summary>
        public ISdcProtocolTable currentSdcProtocolTable
        {
            get { return m_protocolTable; }
        }
    }
}
