using System.Collections.Generic;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The versions a module knows, in module order.
    /// </summary>
    public class CVersionTable
    {
        /// <summary>
        /// the version numbers
        /// </summary>
        private List<int> m_versionNrs;

        /// <summary>
        /// the database whose current version is compared
        /// </summary>
        private CTV4BaseDatabase m_database;

        /// <summary>
        /// constructor
        /// </summary>
        public CVersionTable(List<int> a_versionNrs, CTV4BaseDatabase a_database)
        {
            m_versionNrs = a_versionNrs;
            m_database = a_database;
        }

        /// <summary>
        /// Number of versions.
        /// </summary>
        public int getVersionCount()
        {
            return m_versionNrs.Count;
        }

        /// <summary>
        /// Number of version a_nIndex.
        /// </summary>
        public int getVersionNr(int a_nIndex)
        {
            return m_versionNrs[a_nIndex];
        }

        /// <summary>
        /// Whether the current data can be converted to version a_nIndex: every other version
        /// of the module.
        /// </summary>
        public bool isVersionCompatible(int a_nIndex, bool a_bSameVersionToo)
        {
            return a_bSameVersionToo || m_versionNrs[a_nIndex] != m_database.versionNr;
        }
    }
}
