using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.Trovis5007_TV4
{
    /// <summary>
    /// Static class to manage translatable strings in Ixririo.TrovisView4Logic context.
    /// </summary>
    public class CStaticLanguage
    {
        /// <summary>
        /// The Ixririo.TrovisView4Logic language resource manager
        /// </summary>
        public static CWPFLanguageResourceManager rm { get; private set; }

        /// <summary>
        /// Initializes sIxririo.TrovisView4Logic language resource manager to use Ixririo.TrovisView4Logic media language words
        /// </summary>
        static CStaticLanguage()
        {
            // The static constructor runs once on first access to rm, so the resource file is
            // loaded and handed to the media resources before any window translates its controls.
            rm = new CWPFLanguageResourceManager("Trovis500x_TV4_Languages.xml");
            StandardTrovis5007_TV4.CMediaResources.init(rm);
        }

    }
}
