namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// One parameter handed to a communication module: the host sets id (and data for a write),
    /// the module sets data, errorEnum, errorText and timeStamp as the result.
    /// </summary>
    public class CReadWriteParameter
    {
        /// <summary>
        /// Parameter key of the device.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Value as text: read from the device, or to be written to it.
        /// </summary>
        public string data { get; set; }

        public RWParameterErrorEnum errorEnum { get; set; }

        /// <summary>
        /// Text for the user when errorEnum is Unknown, otherwise null.
        /// </summary>
        public string errorText { get; set; }

        /// <summary>
        /// Time of the result in milliseconds (CPerformanceCounter.getAbsoluteMS).
        /// </summary>
        public long timeStamp { get; set; }
    }
}
