namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// Result category of one parameter read or write. Ok (0) means success.
    /// </summary>
    public enum RWParameterErrorEnum
    {
        Ok = 0,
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
