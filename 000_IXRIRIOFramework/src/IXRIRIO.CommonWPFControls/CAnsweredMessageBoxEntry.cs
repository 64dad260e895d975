namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// A remembered message box answer as listed in CAnsweredMessageBoxDlg.
    /// </summary>
    public class CAnsweredMessageBoxEntry
    {
        /// <summary>
        /// The description the answer is kept under.
        /// </summary>
        public string strDescText { get; set; }

        /// <summary>
        /// The description as shown.
        /// </summary>
        public string strDisplayText { get; set; }
    }
}
