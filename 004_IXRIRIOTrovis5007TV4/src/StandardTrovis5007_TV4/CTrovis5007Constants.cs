namespace IXRIRIO.StandardTrovis5007_TV4
{
    /// <summary>
    /// Fixed values of the Trovis 5007 parameter layout.
    /// </summary>
    public static class CTrovis5007Constants
    {
        /// <summary>
        /// Symbols of the filling capacity units, indexed by EMediumUnit.
        /// </summary>
        public static readonly string[] UNITS = { "%", "kg", "Nm³", "L", "ft³", "lbs" };

        /// <summary>
        /// Grid point slots of the characteristic in the parameters.
        /// </summary>
        public const int MAX_GRID_POINTS = 10;

        /// <summary>
        /// Full scale of the stored grid point levels: per mille of the container's height.
        /// </summary>
        public const int CHARACTERISTIC_FULL_SCALE = 1000;

        /// <summary>
        /// Number of media the device keeps.
        /// </summary>
        public const int MEDIA_COUNT = 8;

        /// <summary>
        /// Number of measuring cells the module lists; the cell count says how many are used.
        /// </summary>
        public const int MEASURING_CELL_COUNT = 3;
    }
}
