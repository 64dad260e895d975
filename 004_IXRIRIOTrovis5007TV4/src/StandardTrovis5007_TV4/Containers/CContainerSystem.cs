using System;
using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// The measuring installation on a container: the height of the plus tap, the reference
    /// height (100 % level) and which volume is the 100 % end of the output.
    /// </summary>
    public class CContainerSystem
    {
        /// <summary>
        /// Standard gravity in m/s².
        /// </summary>
        public const double GRAVITY = 9.80665;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_nominalCapacity">which volume is 100 %</param>
        /// <param name="a_tapHeight">level of the plus tap in m, negative below the lowest inner point</param>
        /// <param name="a_referenceHeight">reference height (SCN) in m</param>
        public CContainerSystem(ENominalCapacity a_nominalCapacity, double a_tapHeight, double a_referenceHeight)
        {
            nominalCapacity = a_nominalCapacity;
            tapHeight = a_tapHeight;
            referenceHeight = a_referenceHeight;
        }

        /// <summary>
        /// Which volume is the 100 % (20 mA) end.
        /// </summary>
        public ENominalCapacity nominalCapacity { get; private set; }

        /// <summary>
        /// Level of the plus tap in m.
        /// </summary>
        public double tapHeight { get; private set; }

        /// <summary>
        /// Reference height (SCN) in m: the 100 % level of the differential pressure.
        /// </summary>
        public double referenceHeight { get; private set; }

        /// <summary>
        /// Differential pressure in mbar at a level: the head of liquid above the plus tap against
        /// the gas phase, Δp = (ρL − ρG)·g·(h − h0) / 100 (1 mbar = 100 Pa); the level is
        /// clamped to the container.
        /// </summary>
        public double calculateDifferentialPressure(double a_level, CContainer a_container, CMedium a_medium)
        {
            double l_head = Math.Max(Math.Min(a_level, a_container.totalHeight) - tapHeight, 0);
            return (a_medium.density - a_medium.gasDensity) * GRAVITY * l_head / 100;
        }
    }
}
