namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The parameter tree of a module database.
    /// </summary>
    public class CTreeTable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CTreeTable(CTV4Directory a_root)
        {
            rootNode = a_root;
        }

        /// <summary>
        /// The root directory.
        /// </summary>
        public CTV4Directory rootNode { get; private set; }
    }
}
