namespace IXRIRIO.StandardTrovis5007_TV4
{
    /// <summary>
    /// A medium as a row of the overview: its differential pressure range and whether it fits
    /// the measuring cell.
    /// </summary>
    public interface IListMedium
    {
        /// <summary>
        /// Whether the start value fits the measuring cell.
        /// </summary>
        bool IsMinDP100Valid { get; set; }

        /// <summary>
        /// Whether the end value fits the measuring cell.
        /// </summary>
        bool IsMaxDP100Valid { get; set; }

        /// <summary>
        /// Differential pressure at 0 % in mbar.
        /// </summary>
        double minDifferentialPressure { get; }

        /// <summary>
        /// Differential pressure at 100 % in mbar.
        /// </summary>
        double maxDifferentialPressure { get; }
    }
}
