using System;
using System.Collections.Generic;
using System.Linq;
using IXRIRIO.Common;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.Trovis5007_TV4.ViewModels
{
    /// <summary>
    /// The filling level evaluation: one row per medium of the container, its differential
    /// pressure range checked against the installed measuring cell.
    /// </summary>
    internal class CFillingLevelEvaluationDialogViewModel : CNotifyPropertyChangedObject
    {
        /// <summary>
        /// constructor: builds and validates the rows
        /// </summary>
        public CFillingLevelEvaluationDialogViewModel(CContainer a_container, CContainerSystem a_containerSystem, IEnumerable<CMedium> a_media, MeasuringCellInfo a_measuringCell)
        {
            TankData = new List<CTankDataViewModel>();
            foreach (CMedium l_medium in a_media)
            {
                CTankDataViewModel l_row = new CTankDataViewModel(a_container, l_medium, a_containerSystem) { Identifier = l_medium.name };
                l_row.ValidateMeasuringRange(a_measuringCell);
                TankData.Add(l_row);
            }
        }

        /// <summary>
        /// One row per medium.
        /// </summary>
        public List<CTankDataViewModel> TankData { get; }

        /// <summary>
        /// True when every medium fits the measuring cell.
        /// </summary>
        public bool IsValid
        {
            get { return TankData.All(row => row.IsValid); }
        }

        /// <summary>
        /// A measuring cell: its range and the adjustable span of the 100 % value (mbar).
        /// </summary>
        internal class MeasuringCellInfo
        {
            /// <summary>
            /// constructor
            /// </summary>
            public MeasuringCellInfo(int a_measuringRange, double a_lowerLimit, double a_upperLimit)
            {
                MeasuringRange = a_measuringRange;
                LowerLimit = a_lowerLimit;
                UpperLimit = a_upperLimit;
            }

            /// <summary>
            /// Measuring range in mbar.
            /// </summary>
            public int MeasuringRange { get; }

            /// <summary>
            /// Lowest adjustable 100 % value in mbar.
            /// </summary>
            public double LowerLimit { get; }

            /// <summary>
            /// Highest adjustable value in mbar.
            /// </summary>
            public double UpperLimit { get; }

            /// <summary>
            /// Reads the installed cell's range, the number of cells and per listed cell range, lower
            /// and upper limit (of which the first cell count are used), and returns the installed
            /// cell; a range not in the table gives the span 0 up to the range, as in the overview.
            /// </summary>
            public static MeasuringCellInfo createFromData(IList<ITreeItem> a_data, ref int a_index)
            {
                int l_installedRange = a_data[a_index].intValue;
                int l_count = Math.Min(a_data[a_index + 1].intValue, CTrovis5007Constants.MEASURING_CELL_COUNT);
                MeasuringCellInfo l_cell = new MeasuringCellInfo(l_installedRange, 0, l_installedRange);
                for (int i = 0; i < l_count; i++)
                {
                    int l_offset = a_index + 2 + 3 * i;
                    if (a_data[l_offset].intValue == l_installedRange)
                    {
                        l_cell = new MeasuringCellInfo(l_installedRange, a_data[l_offset + 1].doubleValue, a_data[l_offset + 2].doubleValue);
                    }
                }
                a_index += 2 + 3 * CTrovis5007Constants.MEASURING_CELL_COUNT;
                return l_cell;
            }
        }
    }
}
