using System;

namespace IXRIRIO.BaseInterfacesAndTypes
{
    /// <summary>
    /// Progress of a read or write job (ProgressDelegate).
    /// </summary>
    public class CProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the action the job was started for.
        /// </summary>
        public string actionName { get; set; }

        /// <summary>
        /// Set by the handler to stop the job.
        /// </summary>
        public bool cancel { get; set; }
    }
}
