namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// Result category of one parameter read or write. 0 means success; Ok, NoError, kOK and
    /// IsOK are names of that one value.
    /// </summary>
    public enum RWParameterErrorEnum
    {
        Ok = 0,
        NoError = 0,
        kOK = 0,
        IsOK = 0,
        /// <summary>
        /// errorText holds a description for the user.
        /// </summary>
        Unknown = 1,
        NotConnected,
        Timeout,
        WriteProtected,
        Busy,
        /// <summary>
        /// No value, or a write refused in the current mode.
        /// </summary>
        NotAvailable,
        CommunicationOperationPending,
        kErrorReadingParameterFromDevice,
        WriteFailed
    }
}
