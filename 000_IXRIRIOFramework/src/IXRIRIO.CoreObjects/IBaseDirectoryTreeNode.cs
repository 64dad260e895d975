namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// A directory node of the parameter tree.
    /// </summary>
    public interface IBaseDirectoryTreeNode
    {
        /// <summary>
        /// The node above, null at the root.
        /// </summary>
        IBaseDirectoryTreeNode parentDirectoryTreeNode { get; }

        /// <summary>
        /// The directory object of the node.
        /// </summary>
        object treeItemDirectory { get; }
    }
}
