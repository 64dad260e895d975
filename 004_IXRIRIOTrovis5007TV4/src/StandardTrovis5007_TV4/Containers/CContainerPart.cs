namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// A part of a container (its shell or an end) that holds a share of the contents.
    /// </summary>
    public abstract class CContainerPart
    {
        /// <summary>
        /// Volume in m³ of the part below a level in m, measured from the container's lowest
        /// inner point.
        /// </summary>
        public abstract double getVolumeForLevel(double a_level);

        /// <summary>
        /// Area in m² of a circle of radius a_radius below a chord at a_depth above its lowest
        /// point (a_depth between 0 and 2·a_radius).
        /// </summary>
        public static double getSegmentArea(double a_radius, double a_depth)
        {
            if (a_depth <= 0 || a_radius <= 0)
            {
                return 0;
            }
            if (a_depth >= 2 * a_radius)
            {
                return System.Math.PI * a_radius * a_radius;
            }
            double l_distance = a_radius - a_depth;
            return a_radius * a_radius * System.Math.Acos(l_distance / a_radius) - l_distance * System.Math.Sqrt(2 * a_radius * a_depth - a_depth * a_depth);
        }
    }
}
