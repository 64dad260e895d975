using IXRIRIO.StandardTrovis5007_TV4.Alerts;

namespace IXRIRIO.Trovis5007_TV4.ViewModels
{
    /// <summary>
    /// The differential pressure evaluation of the flow view: its start and end value (mbar)
    /// checked against the installed measuring cell.
    /// </summary>
    internal class CDifferentialPressureEvaluationDialogViewModel
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CDifferentialPressureEvaluationDialogViewModel(double a_minDifferentialPressure, double a_maxDifferentialPressure,
            CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo a_measuringCell)
        {
            IsMinDpValid = CMeasuringRangeAlert.isMinDpValid(a_minDifferentialPressure, a_measuringCell.UpperLimit);
            IsMaxDpValid = CMeasuringRangeAlert.isMaxDpValid(a_maxDifferentialPressure, a_measuringCell.LowerLimit, a_measuringCell.UpperLimit);
        }

        /// <summary>
        /// Whether the start value fits the cell.
        /// </summary>
        public bool IsMinDpValid { get; }

        /// <summary>
        /// Whether the end value fits the cell.
        /// </summary>
        public bool IsMaxDpValid { get; }

        /// <summary>
        /// Whether both fit.
        /// </summary>
        public bool IsValid
        {
            get { return IsMinDpValid && IsMaxDpValid; }
        }
    }
}
