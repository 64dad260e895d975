namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// Orientation of a container's cylindrical shell.
    /// </summary>
    public enum EContainerType
    {
        /// <summary>
        /// Upright: the bottom end below, the shell, the top end above.
        /// </summary>
        Vertical = 0,

        /// <summary>
        /// Lying: the shell and both ends span the whole diameter.
        /// </summary>
        Horizontal = 1
    }
}
