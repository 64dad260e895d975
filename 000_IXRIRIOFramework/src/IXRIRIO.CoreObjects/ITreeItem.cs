namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// One item of the device database tree: a value seen as text, integer or double.
    /// </summary>
    public interface ITreeItem
    {
        /// <summary>
        /// Name of the item as shown to the user.
        /// </summary>
        string name { get; }

        /// <summary>
        /// The value as text; intValue and doubleValue follow it.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// The value as integer.
        /// </summary>
        int intValue { get; set; }

        /// <summary>
        /// The value as double.
        /// </summary>
        double doubleValue { get; set; }

        /// <summary>
        /// State flags of the item, for example read-only.
        /// </summary>
        TTreeItemFlags treeItemFlags { get; set; }

        /// <summary>
        /// Id of the item in the device communication.
        /// </summary>
        string communicationItem { get; }

        /// <summary>
        /// Unit of the value as shown to the user, or null.
        /// </summary>
        string unit { get; }
    }
}
