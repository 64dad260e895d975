namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// Result of a module action: false means the action refused.
    /// </summary>
    public class CSimpleActionResult
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CSimpleActionResult(bool a_bSuccess)
        {
            success = a_bSuccess;
        }

        /// <summary>
        /// True when the action accepted.
        /// </summary>
        public bool success { get; private set; }

        public static implicit operator CSimpleActionResult(bool a_bSuccess)
        {
            return new CSimpleActionResult(a_bSuccess);
        }
    }
}
