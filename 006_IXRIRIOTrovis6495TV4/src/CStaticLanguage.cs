using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.Trovis6495_TV4
{
    /// <summary>
    /// Static class to manage the translatable strings of the Trovis 6495 module.
    /// </summary>
    public class CStaticLanguage
    {
        /// <summary>
        /// The language resource manager of the module
        /// </summary>
        public static CWPFLanguageResourceManager rm { get; private set; }

        /// <summary>
        /// Loads the module's language file on first access to rm.
        /// </summary>
        static CStaticLanguage()
        {
            rm = new CWPFLanguageResourceManager("Trovis6495_TV4_Languages.xml");
        }
    }
}
