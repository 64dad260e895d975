namespace IXRIRIO.StandardTrovis5007_TV4.Media
{
    /// <summary>
    /// How the density of a medium of the user database is found.
    /// </summary>
    public enum EDensityCalculation
    {
        MANUAL,
        AUTOMATIC_AT_OPERATING_PRESSURE,
        AUTOMATIC_WITH_PRESSURE_SENSOR
    }
}
