using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// Result of one read or write of the easy communication adapter.
    /// </summary>
    public class CCommunicationResultEventArgs : IReadItemEventArg, IWriteItemEventArg, IErrorEventArg
    {
        /// <summary>
        /// The value read; 0 for a write or an error.
        /// </summary>
        public int intValue { get; set; }

        /// <summary>
        /// The error of a failed read or write for the user, otherwise null.
        /// </summary>
        public string errorText { get; set; }
    }
}
