namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// The language strings of the program's windows, from IXRIRIO.View4_Languages.xml in the
    /// program's folder.
    /// </summary>
    public static class CGUIResourceManager
    {
        /// <summary>
        /// The program's language strings.
        /// </summary>
        public static CWPFLanguageResourceManager resourceManager { get; } = new CWPFLanguageResourceManager("IXRIRIO.View4_Languages.xml");

        /// <summary>
        /// The text of a key, the key itself when the file has none.
        /// </summary>
        public static string getText(string a_strKey)
        {
            return resourceManager.getString(a_strKey) ?? a_strKey;
        }
    }
}
