using System.Collections.Generic;
using IXRIRIO.StandardTrovis5007_TV4.Containers;

namespace IXRIRIO.StandardTrovis5007_TV4.Characteristics
{
    /// <summary>
    /// The level–volume characteristic of a container as the device keeps it: grid point levels
    /// stored as shares of the container's height; the last point is the MCN.
    /// </summary>
    public class CCharacteristic
    {
        /// <summary>
        /// the stored levels, in 1/fullScale of the container's height
        /// </summary>
        private readonly List<double> m_storedLevels;

        /// <summary>
        /// constructor
        /// </summary>
        public CCharacteristic(IEnumerable<double> a_storedLevels)
        {
            m_storedLevels = new List<double>(a_storedLevels);
            gridPoints = new List<CGridPoint>();
        }

        /// <summary>
        /// The grid points (set by init).
        /// </summary>
        public List<CGridPoint> gridPoints { get; private set; }

        /// <summary>
        /// Number of grid points.
        /// </summary>
        public int gridPointCount
        {
            get { return gridPoints.Count; }
        }

        /// <summary>
        /// Builds the grid points for an initialised container: level = stored value / full scale
        /// × the container's height (full scale 1000: per mille), volume = the container's volume
        /// below that level.
        /// </summary>
        public void init(CContainer a_container, int a_fullScale)
        {
            gridPoints.Clear();
            foreach (double l_storedLevel in m_storedLevels)
            {
                double l_level = l_storedLevel / a_fullScale * a_container.totalHeight;
                gridPoints.Add(new CGridPoint(l_level, a_container.getVolumeForLevel(l_level)));
            }
        }
    }
}
