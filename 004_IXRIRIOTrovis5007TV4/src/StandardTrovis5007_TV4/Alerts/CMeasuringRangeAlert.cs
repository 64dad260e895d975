namespace IXRIRIO.StandardTrovis5007_TV4.Alerts
{
    /// <summary>
    /// The measuring range alert: whether a differential pressure range fits the adjustable span
    /// (lower to upper limit, mbar) of a measuring cell.
    /// </summary>
    public static class CMeasuringRangeAlert
    {
        /// <summary>
        /// The start value may lie anywhere up to the upper limit.
        /// </summary>
        public static bool isMinDpValid(double a_minDp, double a_upperLimit)
        {
            return a_minDp <= a_upperLimit;
        }

        /// <summary>
        /// The end value must lie within the span, both ends included.
        /// </summary>
        public static bool isMaxDpValid(double a_maxDp, double a_lowerLimit, double a_upperLimit)
        {
            return a_lowerLimit <= a_maxDp && a_maxDp <= a_upperLimit;
        }
    }
}
