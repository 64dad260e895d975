using System;
using IXRIRIO.Common;
using IXRIRIO.StandardTrovis5007_TV4.Containers;

namespace IXRIRIO.StandardTrovis5007_TV4.Media
{
    /// <summary>
    /// A medium measured in a container: its densities, the unit of its filling capacity, the
    /// shrink factor of the cold vessel and its differential pressure range (mbar).
    /// </summary>
    public class CMedium : CNotifyPropertyChangedObject, IListMedium
    {
        /// <summary>
        /// ft³ per m³
        /// </summary>
        private const double CUBIC_FEET_PER_CUBIC_METER = 35.3146667;

        /// <summary>
        /// lbs per kg
        /// </summary>
        private const double POUNDS_PER_KILOGRAM = 2.20462262;

        /// <summary>
        /// validity of the start value
        /// </summary>
        private bool m_isMinDP100Valid = true;

        /// <summary>
        /// validity of the end value
        /// </summary>
        private bool m_isMaxDP100Valid = true;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_name">name of the medium</param>
        /// <param name="a_unit">unit of the filling capacity</param>
        /// <param name="a_density">density of the liquid in kg/m³</param>
        /// <param name="a_gasDensity">density of the gas phase in kg/m³</param>
        /// <param name="a_normDensity">density of the gas at 0 °C and 1.01325 bar in kg/m³</param>
        /// <param name="a_shrinkFactor">linear shrink factor of the vessel</param>
        /// <param name="a_minDifferentialPressure">differential pressure at 0 % in mbar, as stored</param>
        /// <param name="a_maxDifferentialPressure">differential pressure at 100 % in mbar, as stored</param>
        /// <param name="a_flags">options</param>
        public CMedium(string a_name, EMediumUnit a_unit, double a_density, double a_gasDensity, double a_normDensity, double a_shrinkFactor,
            double a_minDifferentialPressure, double a_maxDifferentialPressure, EMediumFlags a_flags)
        {
            name = a_name;
            unit = a_unit;
            density = a_density;
            gasDensity = a_gasDensity;
            normDensity = a_normDensity;
            shrinkFactor = a_shrinkFactor;
            minDifferentialPressure = a_minDifferentialPressure;
            maxDifferentialPressure = a_maxDifferentialPressure;
            flags = a_flags;
        }

        /// <summary>
        /// Name of the medium.
        /// </summary>
        public string name { get; private set; }

        /// <summary>
        /// Unit of the filling capacity.
        /// </summary>
        public EMediumUnit unit { get; private set; }

        /// <summary>
        /// Density of the liquid in kg/m³.
        /// </summary>
        public double density { get; private set; }

        /// <summary>
        /// Density of the gas phase in kg/m³.
        /// </summary>
        public double gasDensity { get; private set; }

        /// <summary>
        /// Density of the gas at 0 °C and 1.01325 bar in kg/m³ (for Nm³).
        /// </summary>
        public double normDensity { get; private set; }

        /// <summary>
        /// Linear shrink factor of the cold vessel; volumes scale by its cube.
        /// </summary>
        public double shrinkFactor { get; private set; }

        /// <summary>
        /// Options.
        /// </summary>
        public EMediumFlags flags { get; private set; }

        /// <summary>
        /// The 100 % reference in m³: the shrink-corrected volume at the reference height (set by init).
        /// </summary>
        public double referenceEndValue { get; private set; }

        /// <summary>
        /// Differential pressure at 0 % in mbar.
        /// </summary>
        public double minDifferentialPressure { get; private set; }

        /// <summary>
        /// Differential pressure at 100 % in mbar.
        /// </summary>
        public double maxDifferentialPressure { get; private set; }

        /// <summary>
        /// Whether the start value fits the measuring cell.
        /// </summary>
        public bool IsMinDP100Valid
        {
            get { return m_isMinDP100Valid; }
            set { setProperty(ref m_isMinDP100Valid, value); }
        }

        /// <summary>
        /// Whether the end value fits the measuring cell.
        /// </summary>
        public bool IsMaxDP100Valid
        {
            get { return m_isMaxDP100Valid; }
            set { setProperty(ref m_isMaxDP100Valid, value); }
        }

        /// <summary>
        /// Computes the differential pressure range in the container: 0 % is the empty container,
        /// 100 % the reference height; and the 100 % reference volume.
        /// </summary>
        public void init(CContainer a_container, CContainerSystem a_containerSystem)
        {
            minDifferentialPressure = a_containerSystem.calculateDifferentialPressure(0, a_container, this);
            maxDifferentialPressure = a_containerSystem.calculateDifferentialPressure(a_containerSystem.referenceHeight, a_container, this);
            referenceEndValue = getCapacityNominalForVolume(a_container.getVolumeForLevel(a_containerSystem.referenceHeight));
        }

        /// <summary>
        /// The nominal capacity in m³ of a volume of the warm vessel: the volume times the cube of
        /// the shrink factor.
        /// </summary>
        public double getCapacityNominalForVolume(double a_volume)
        {
            return a_volume * Math.Pow(shrinkFactor, 3);
        }

        /// <summary>
        /// Converts m³ of the liquid into a unit: % of the reference volume (m³), kg, Nm³ of the
        /// evaporated gas, L, ft³ or lbs.
        /// </summary>
        public double convertFromCubicMetersToUnit(double a_cubicMeters, EMediumUnit a_unit, double a_referenceEndValue)
        {
            switch (a_unit)
            {
                case EMediumUnit.Percent:
                    return a_cubicMeters / a_referenceEndValue * 100;
                case EMediumUnit.Kilogram:
                    return a_cubicMeters * density;
                case EMediumUnit.NormCubicMeter:
                    return a_cubicMeters * density / normDensity;
                case EMediumUnit.Liter:
                    return a_cubicMeters * 1000;
                case EMediumUnit.CubicFeet:
                    return a_cubicMeters * CUBIC_FEET_PER_CUBIC_METER;
                case EMediumUnit.Pound:
                    return a_cubicMeters * density * POUNDS_PER_KILOGRAM;
                default:
                    throw new NotSupportedException(a_unit.ToString());
            }
        }
    }
}
