using System.ComponentModel;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.StandardTrovis5007_TV4
{
    /// <summary>
    /// Texts of a language file by key, for code (the indexer) and for bindings (path
    /// LanguageString[key]), which update when the language changes.
    /// </summary>
    public class CMediaLanguageStrings : INotifyPropertyChanged
    {
        /// <summary>
        /// the language file
        /// </summary>
        private readonly CWPFLanguageResourceManager m_rm;

        /// <summary>
        /// constructor
        /// </summary>
        public CMediaLanguageStrings(CWPFLanguageResourceManager a_rm)
        {
            m_rm = a_rm;
            m_rm.languageChangedEvent += (sender, e) =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LanguageString)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            };
        }

        /// <summary>
        /// Raised for LanguageString and the indexer when the language changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The strings themselves, indexed by key (binding path LanguageString[key]).
        /// </summary>
        public CMediaLanguageStrings LanguageString
        {
            get { return this; }
        }

        /// <summary>
        /// The text of a key, null for an unknown key.
        /// </summary>
        public string this[string a_strKey]
        {
            get { return m_rm.getString(a_strKey); }
        }
    }
}
