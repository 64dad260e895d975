using System;

namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// The cylindrical shell of a container.
    /// </summary>
    public class CContainerShell : CContainerPart
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_radius">inner radius in m</param>
        /// <param name="a_length">length of the cylinder in m</param>
        /// <param name="a_bottomLevel">level of the shell's lower end in an upright container (the depth of the bottom end)</param>
        /// <param name="a_type">orientation</param>
        public CContainerShell(double a_radius, double a_length, double a_bottomLevel, EContainerType a_type)
        {
            radius = a_radius;
            length = a_length;
            bottomLevel = a_bottomLevel;
            type = a_type;
        }

        /// <summary>
        /// Inner radius in m.
        /// </summary>
        public double radius { get; private set; }

        /// <summary>
        /// Length of the cylinder in m.
        /// </summary>
        public double length { get; private set; }

        /// <summary>
        /// Level of the lower end of an upright shell in m.
        /// </summary>
        public double bottomLevel { get; private set; }

        /// <summary>
        /// Orientation.
        /// </summary>
        public EContainerType type { get; private set; }

        /// <summary>
        /// Upright: πR²·h within the shell; lying: the circle segment below the level times the length.
        /// </summary>
        public override double getVolumeForLevel(double a_level)
        {
            if (type == EContainerType.Horizontal)
            {
                return length * getSegmentArea(radius, a_level);
            }
            return Math.PI * radius * radius * Math.Min(Math.Max(a_level - bottomLevel, 0), length);
        }
    }
}
