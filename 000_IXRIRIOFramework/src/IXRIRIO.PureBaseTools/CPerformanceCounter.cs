using System;

namespace IXRIRIO.PureBaseTools
{
    /// <summary>
    /// Monotonic clock for time stamps and ages.
    /// </summary>
    public static class CPerformanceCounter
    {
        /// <summary>
        /// Milliseconds since system start; only differences are meaningful.
        /// </summary>
        public static long getAbsoluteMS()
        {
            return Environment.TickCount64;
        }
    }
}
