namespace IXRIRIO.StandardTrovis5007_TV4.Media
{
    /// <summary>
    /// Unit of a medium's filling capacity; the order matches CTrovis5007Constants.UNITS.
    /// </summary>
    public enum EMediumUnit
    {
        Percent = 0,
        Kilogram = 1,
        NormCubicMeter = 2,
        Liter = 3,
        CubicFeet = 4,
        Pound = 5
    }
}
