namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// Which volume is the 100 % (20 mA) end of the output.
    /// </summary>
    public enum ENominalCapacity
    {
        /// <summary>
        /// The volume of the characteristic's last grid point (MCN).
        /// </summary>
        ByTrovis = 0,

        /// <summary>
        /// The shrink-corrected volume at the reference height (SCN).
        /// </summary>
        ByReferenceHeight = 1
    }
}
