using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.StandardTrovis5007_TV4
{
    /// <summary>
    /// The language texts of the media, containers and overview, from the module's language file.
    /// </summary>
    public static class CMediaResources
    {
        /// <summary>
        /// The module's language resource manager.
        /// </summary>
        public static CWPFLanguageResourceManager languageResourceManager { get; private set; }

        /// <summary>
        /// The texts by key, in the manager's current language.
        /// </summary>
        public static CMediaLanguageStrings languageStrings { get; private set; }

        /// <summary>
        /// Takes the module's language resource manager.
        /// </summary>
        public static void init(CWPFLanguageResourceManager a_rm)
        {
            languageResourceManager = a_rm;
            languageStrings = new CMediaLanguageStrings(a_rm);
        }
    }
}
