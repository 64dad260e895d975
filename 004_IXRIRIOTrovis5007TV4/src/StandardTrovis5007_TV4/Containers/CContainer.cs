using System;
using System.Collections.Generic;
using System.Linq;
using IXRIRIO.StandardTrovis5007_TV4.Containers.ContainerEnds;

namespace IXRIRIO.StandardTrovis5007_TV4.Containers
{
    /// <summary>
    /// A container: a cylindrical shell with two ends of the same shape, upright or lying.
    /// Levels are in m from the lowest inner point, volumes in m³. init builds the parts.
    /// </summary>
    public class CContainer
    {
        /// <summary>
        /// Bisection steps of getLevelForVolume.
        /// </summary>
        private const int BISECTION_STEPS = 60;

        /// <summary>
        /// permissible filling limit in % of the volume
        /// </summary>
        private readonly double m_fillingLimitPercent;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_type">orientation</param>
        /// <param name="a_bottomShape">shape of both ends</param>
        /// <param name="a_diameter">inner diameter in m</param>
        /// <param name="a_height">length of the cylindrical shell in m</param>
        /// <param name="a_endRadius">crown radius of dished ends in m</param>
        /// <param name="a_angle">half apex angle of conical ends in degrees</param>
        /// <param name="a_permissibleHeight">permissible filling height in m</param>
        /// <param name="a_fillingLimitPercent">permissible filling limit in % of the volume</param>
        public CContainer(EContainerType a_type, EBottomShape a_bottomShape, double a_diameter, double a_height, double a_endRadius,
            double a_angle, double a_permissibleHeight, double a_fillingLimitPercent)
        {
            type = a_type;
            bottomShape = a_bottomShape;
            diameter = a_diameter;
            height = a_height;
            endRadius = a_endRadius;
            angle = a_angle;
            permissibleHeight = a_permissibleHeight;
            m_fillingLimitPercent = a_fillingLimitPercent;
            parts = new List<CContainerPart>();
        }

        /// <summary>
        /// Orientation.
        /// </summary>
        public EContainerType type { get; private set; }

        /// <summary>
        /// Shape of both ends.
        /// </summary>
        public EBottomShape bottomShape { get; private set; }

        /// <summary>
        /// Inner diameter in m.
        /// </summary>
        public double diameter { get; private set; }

        /// <summary>
        /// Length of the cylindrical shell in m.
        /// </summary>
        public double height { get; private set; }

        /// <summary>
        /// Crown radius of dished ends in m.
        /// </summary>
        public double endRadius { get; private set; }

        /// <summary>
        /// Half apex angle of conical ends in degrees.
        /// </summary>
        public double angle { get; private set; }

        /// <summary>
        /// Permissible filling height in m.
        /// </summary>
        public double permissibleHeight { get; private set; }

        /// <summary>
        /// Level in m of the permissible filling limit (set by init).
        /// </summary>
        public double permissibleFillingLimit { get; private set; }

        /// <summary>
        /// Shell and ends (set by init).
        /// </summary>
        public List<CContainerPart> parts { get; private set; }

        /// <summary>
        /// Inner height from the lowest to the highest point in m (set by init).
        /// </summary>
        public double totalHeight { get; private set; }

        /// <summary>
        /// Total volume in m³ (set by init).
        /// </summary>
        public double volume { get; private set; }

        /// <summary>
        /// Builds the shell and the ends from the dimensions, then the height, the volume and the
        /// level of the filling limit.
        /// </summary>
        public void init()
        {
            double l_radius = diameter / 2;
            CContainerEnd l_bottom = new CContainerEnd(bottomShape, l_radius, endRadius, angle, type, 0);
            parts.Clear();
            if (type == EContainerType.Horizontal)
            {
                totalHeight = diameter;
                parts.Add(new CContainerShell(l_radius, height, 0, type));
                parts.Add(l_bottom);
                parts.Add(new CContainerEnd(bottomShape, l_radius, endRadius, angle, type, 0));
            }
            else
            {
                totalHeight = 2 * l_bottom.depth + height;
                parts.Add(l_bottom);
                parts.Add(new CContainerShell(l_radius, height, l_bottom.depth, type));
                parts.Add(new CContainerEnd(bottomShape, l_radius, endRadius, angle, type, totalHeight));
            }
            volume = getVolumeForLevel(totalHeight);
            permissibleFillingLimit = getLevelForVolume(volume * m_fillingLimitPercent / 100);
        }

        /// <summary>
        /// Volume in m³ below a level in m: the sum over the parts; the level is clamped to the
        /// container.
        /// </summary>
        public double getVolumeForLevel(double a_level)
        {
            double l_level = Math.Min(Math.Max(a_level, 0), totalHeight);
            return parts.Sum(part => part.getVolumeForLevel(l_level));
        }

        /// <summary>
        /// Level in m at which the container holds a volume in m³: the inverse of
        /// getVolumeForLevel by bisection; the volume is clamped to the container.
        /// </summary>
        public double getLevelForVolume(double a_volume)
        {
            double l_low = 0;
            double l_high = totalHeight;
            for (int i = 0; i < BISECTION_STEPS; i++)
            {
                double l_middle = (l_low + l_high) / 2;
                if (getVolumeForLevel(l_middle) < a_volume)
                {
                    l_low = l_middle;
                }
                else
                {
                    l_high = l_middle;
                }
            }
            return (l_low + l_high) / 2;
        }
    }
}
