namespace IXRIRIO.StandardTrovis5007_TV4.Characteristics
{
    /// <summary>
    /// A point of a container characteristic: a level and the volume below it.
    /// </summary>
    public class CGridPoint
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CGridPoint(double a_level, double a_volume)
        {
            level = a_level;
            volume = a_volume;
        }

        /// <summary>
        /// Level in m.
        /// </summary>
        public double level { get; private set; }

        /// <summary>
        /// Volume in m³ below the level, without shrink.
        /// </summary>
        public double volume { get; private set; }
    }
}
