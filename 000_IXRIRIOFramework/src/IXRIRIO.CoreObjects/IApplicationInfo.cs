namespace IXRIRIO.CoreObjects
{
    /// <summary>
    /// What the program hands to module actions and windows.
    /// </summary>
    public interface IApplicationInfo
    {
        /// <summary>
        /// The current device database.
        /// </summary>
        IBaseDatabase getDatabase();

        /// <summary>
        /// A service of the program by key ("EasyCommunicationAdapter", "MessageBoxProvider"), or null.
        /// </summary>
        object getAdditionalValue(string a_strKey);

        /// <summary>
        /// Current language code.
        /// </summary>
        string language { get; }

        /// <summary>
        /// Caption for message boxes.
        /// </summary>
        string applicationTitle { get; }
    }
}
