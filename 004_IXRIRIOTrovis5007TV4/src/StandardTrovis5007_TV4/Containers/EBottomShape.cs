namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// Shape of the ends (heads) of a container; both ends have the same shape.
    /// </summary>
    public enum EBottomShape
    {
        /// <summary>
        /// Flat end without depth.
        /// </summary>
        Flat = 0,

        /// <summary>
        /// Dished end: a spherical cap of the crown radius (the crown radius equal to the shell
        /// radius gives a hemisphere).
        /// </summary>
        Dished = 1,

        /// <summary>
        /// 2:1 semi-ellipsoidal end, its depth a quarter of the diameter.
        /// </summary>
        Elliptical = 2,

        /// <summary>
        /// Conical end of the given half apex angle.
        /// </summary>
        Conical = 3
    }
}
