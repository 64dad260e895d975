using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// A medium of the user database.
    /// </summary>
    public class CUserDatabaseMediumInfo
    {
        /// <summary>
        /// Name of the gas.
        /// </summary>
        public string gas { get; set; }

        /// <summary>
        /// Medium of the density correction table, 255 for none.
        /// </summary>
        public int mediumForDensityCorrection { get; set; }

        /// <summary>
        /// How the density is found.
        /// </summary>
        public EDensityCalculation densityCalculation { get; set; }

        /// <summary>
        /// Density of the liquid in kg/m³ (manual mode).
        /// </summary>
        public double fluidDensity { get; set; }

        /// <summary>
        /// Operating pressure in bar.
        /// </summary>
        public double operatingPressure { get; set; }

        /// <summary>
        /// Operating filling limit as a fraction, or none.
        /// </summary>
        public double? operatingFillingLimit { get; set; }
    }
}
