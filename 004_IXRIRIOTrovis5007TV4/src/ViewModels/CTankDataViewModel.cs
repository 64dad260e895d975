/*
 * Represents one row of the user tank database table: a medium evaluated in a given container and
 * container system. It exposes minimum and maximum differential pressure, a validity flag and a
 * warning text for binding, with every setter going through the base class's setProperty. The
 * constructor initialises the medium and copies its rounded pressures. ValidateMeasuringRange
 * initialises it again, compares the pressures with a measuring cell's limits, and stores the
 * outcome both on the medium and in IsValid.
 */
using IXRIRIO.Common;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using System;

namespace IXRIRIO.Trovis5007_TV4.ViewModels
{
    /// <summary>
    /// Holds container and medium information for user tank database tables.
    /// </summary>
    internal class CTankDataViewModel : CNotifyPropertyChangedObject
    {
        /********************************************************************
         data members
         ********************************************************************/
        private string m_identifier;

        private double m_maxValue;
        private CMedium m_medium;
        private CContainer m_container;
        private CContainerSystem m_containerSystem;
        private double m_minValue;
        private string m_warningText;
        /// <summary>
        /// A row counts as valid until ValidateMeasuringRange says otherwise.
        /// </summary>
        private bool m_isValid = true;

        /********************************************************************
        properties
        ********************************************************************/
        /// <summary>
        /// Identifier property for container configuration table.
        /// Value: String
        /// </summary>
        public string Identifier
        {
            get { return m_identifier; }
            set { setProperty<string>(ref m_identifier, value); }
        }

        /// <summary>
        /// MaxDifferentialPressure property for Medium configuration table.
        /// Value: double
        /// </summary>
        public double MaxDifferentialPressure
        {
            get
            {
                return m_maxValue;
            }
            set
            {
                setProperty<double>(ref m_maxValue, value);
            }
        }

        /// <summary>
        /// MinDifferentialPressure property for Medium configuration table.
        /// Value: double
        /// </summary>
        public double MinDifferentialPressure
        {
            get
            {
                return m_minValue;
            }
            set
            {
                setProperty<double>(ref m_minValue, value);
            }
        }

        /// <summary>
        /// Indicator for input validity
        /// </summary>
        public bool IsValid
        {
            get
            {
                return m_isValid;
            }

            set
            {
                setProperty<bool>(ref m_isValid, value);
            }
        }

        /// <summary>
        /// Warning property for Medium configuration table.
        /// Value: string
        /// </summary>
        public string WarningText
        {
            get { return m_warningText; }
            set { setProperty<string>(ref m_warningText, value); }
        }

        public CTankDataViewModel(CContainer a_container, CMedium a_mediumInfo, CContainerSystem a_containerSystem)
        {
            m_medium = a_mediumInfo;
            m_container = a_container;
            m_containerSystem = a_containerSystem;
            // init runs before the pressures are read from the medium below.
            m_medium.init(a_container, a_containerSystem);
            // Pressures are rounded to two decimals, here and in ValidateMeasuringRange, e.g.
            // 12.346 shows as 12.35.
            MinDifferentialPressure = Math.Round(m_medium.minDifferentialPressure, 2);
            MaxDifferentialPressure = Math.Round(m_medium.maxDifferentialPressure, 2);
        }

        public void ValidateMeasuringRange(CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo a_measuringCellInfo)
        {
            // Runs init again, as the constructor does, before pressures are compared and copied.
            m_medium.init(m_container, m_containerSystem);
            // The minimum only has to stay at or below the upper limit, while the maximum must lie
            // within both limits. Example: limits 100 to 1000, minimum 50 and maximum 1200 give a
            // valid minimum, an invalid maximum and IsValid false. The comparisons use the
            // unrounded pressures.
            m_medium.IsMinDP100Valid = a_measuringCellInfo.UpperLimit >= m_medium.minDifferentialPressure;
            m_medium.IsMaxDP100Valid = a_measuringCellInfo.LowerLimit <= m_medium.maxDifferentialPressure && a_measuringCellInfo.UpperLimit >= m_medium.maxDifferentialPressure;

            MinDifferentialPressure = Math.Round(m_medium.minDifferentialPressure, 2);
            MaxDifferentialPressure = Math.Round(m_medium.maxDifferentialPressure, 2);

            // The flags also stay on the medium, so code reading the medium sees the same outcome.
            IsValid = m_medium.IsMinDP100Valid && m_medium.IsMaxDP100Valid;
        }
    }
}
