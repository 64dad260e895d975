using System;

namespace IXRIRIO.StandardTrovis5007_TV4.Containers.ContainerEnds
{
    /// <summary>
    /// An end (head) of a container: a solid of revolution whose radius at the distance x from
    /// its vertex is r(x) = √(c1·x + c2·x²) up to its depth, where it meets the shell.
    /// </summary>
    public class CContainerEnd : CContainerPart
    {
        /// <summary>
        /// Simpson steps over the depth of a lying end.
        /// </summary>
        private const int INTEGRATION_STEPS = 200;

        /// <summary>
        /// linear coefficient of r(x)²
        /// </summary>
        private readonly double m_c1;

        /// <summary>
        /// quadratic coefficient of r(x)²
        /// </summary>
        private readonly double m_c2;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_shape">shape of the end</param>
        /// <param name="a_shellRadius">inner radius of the shell in m</param>
        /// <param name="a_crownRadius">crown radius of a dished end in m (at least the shell radius)</param>
        /// <param name="a_angle">half apex angle of a conical end in degrees</param>
        /// <param name="a_type">orientation of the container</param>
        /// <param name="a_topVertexLevel">level of the vertex of the top end of an upright container; 0 for a bottom end or an end of a lying container</param>
        public CContainerEnd(EBottomShape a_shape, double a_shellRadius, double a_crownRadius, double a_angle, EContainerType a_type, double a_topVertexLevel)
        {
            shape = a_shape;
            shellRadius = a_shellRadius;
            type = a_type;
            topVertexLevel = a_topVertexLevel;
            switch (a_shape)
            {
                case EBottomShape.Dished:
                    double l_crownRadius = Math.Max(a_crownRadius, a_shellRadius);
                    depth = l_crownRadius - Math.Sqrt(l_crownRadius * l_crownRadius - a_shellRadius * a_shellRadius);
                    m_c1 = 2 * l_crownRadius;
                    m_c2 = -1;
                    break;
                case EBottomShape.Elliptical:
                    depth = a_shellRadius / 2;
                    m_c1 = 2 * a_shellRadius * a_shellRadius / depth;
                    m_c2 = -a_shellRadius * a_shellRadius / (depth * depth);
                    break;
                case EBottomShape.Conical:
                    double l_tan = Math.Tan(a_angle * Math.PI / 180);
                    depth = a_shellRadius / l_tan;
                    m_c2 = l_tan * l_tan;
                    break;
            }
            // The radius of the arc through the joint and the vertex: the crown radius of a dished
            // end, an approximation for an elliptical one; none for flat and conical ends.
            radius = depth > 0 && a_shape != EBottomShape.Conical ? (a_shellRadius * a_shellRadius + depth * depth) / (2 * depth) : 0;
        }

        /// <summary>
        /// Shape of the end.
        /// </summary>
        public EBottomShape shape { get; private set; }

        /// <summary>
        /// Inner radius of the shell in m.
        /// </summary>
        public double shellRadius { get; private set; }

        /// <summary>
        /// Orientation of the container.
        /// </summary>
        public EContainerType type { get; private set; }

        /// <summary>
        /// Level of the vertex of an upright top end, 0 otherwise.
        /// </summary>
        public double topVertexLevel { get; private set; }

        /// <summary>
        /// Depth of the end from its joint with the shell to its vertex in m.
        /// </summary>
        public double depth { get; private set; }

        /// <summary>
        /// Radius of the end's arc in m (crown radius of a dished end), 0 for flat and conical ends.
        /// </summary>
        public double radius { get; private set; }

        /// <summary>
        /// Volume of the whole end in m³.
        /// </summary>
        public double volume
        {
            get { return getVolumeFromVertex(depth); }
        }

        /// <summary>
        /// Volume of the end below a level of the container.
        /// </summary>
        public override double getVolumeForLevel(double a_level)
        {
            if (depth <= 0)
            {
                return 0;
            }
            if (type == EContainerType.Vertical)
            {
                if (topVertexLevel > 0)
                {
                    return volume - getVolumeFromVertex(Math.Min(Math.Max(topVertexLevel - a_level, 0), depth));
                }
                return getVolumeFromVertex(Math.Min(Math.Max(a_level, 0), depth));
            }
            // Lying: the slice at x is a circle of radius r(x) around the axis (at the shell
            // radius); its part below the level is a circle segment. Simpson over the depth.
            double l_step = depth / INTEGRATION_STEPS;
            double l_sum = 0;
            for (int i = 0; i <= INTEGRATION_STEPS; i++)
            {
                double l_radius = getRadiusAt(i * l_step);
                double l_area = getSegmentArea(l_radius, a_level - (shellRadius - l_radius));
                l_sum += (i == 0 || i == INTEGRATION_STEPS ? 1 : (i % 2 == 1 ? 4 : 2)) * l_area;
            }
            return l_sum * l_step / 3;
        }

        /// <summary>
        /// r(x) at the distance x from the vertex.
        /// </summary>
        private double getRadiusAt(double a_x)
        {
            return Math.Sqrt(Math.Max(m_c1 * a_x + m_c2 * a_x * a_x, 0));
        }

        /// <summary>
        /// Volume from the vertex to the distance z: π∫r(x)²dx = π(c1·z²/2 + c2·z³/3).
        /// </summary>
        private double getVolumeFromVertex(double a_z)
        {
            return Math.PI * (m_c1 * a_z * a_z / 2 + m_c2 * a_z * a_z * a_z / 3);
        }
    }
}
