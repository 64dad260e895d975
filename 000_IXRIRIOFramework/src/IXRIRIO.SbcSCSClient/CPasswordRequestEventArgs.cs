using System;

namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// Arguments of RequestPasswordDelegate.
    /// </summary>
    public class CPasswordRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Set by the handler: the entered password, or null if the user cancelled.
        /// </summary>
        public string password { get; set; }
    }
}
