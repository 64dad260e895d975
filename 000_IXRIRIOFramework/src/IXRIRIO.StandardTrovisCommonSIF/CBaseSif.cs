using System;
using System.ComponentModel;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.StandardTrovisCommonSIF
{
    /// <summary>
    /// Base of the data cores of SIF directories: the program's application info (whose database
    /// holds the module's parameters), the language of the page and the online state.
    /// </summary>
    public abstract class CBaseSif : INotifyPropertyChanged
    {
        /// <summary>
        /// language code of the page
        /// </summary>
        private string m_strLanguage;

        /// <summary>
        /// whether a device connection is open
        /// </summary>
        private bool m_bOnlineModeActive;

        /// <summary>
        /// Raised after the language changed.
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// Raised after isOnlineModeActive changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The program's application info, set by init.
        /// </summary>
        public IApplicationInfo applicationInfo { get; private set; }

        /// <summary>
        /// Language code of the page; a change raises LanguageChanged.
        /// </summary>
        public string language
        {
            get { return m_strLanguage; }
            set
            {
                if (m_strLanguage != value)
                {
                    m_strLanguage = value;
                    LanguageChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// True while the program has a device connection open; set by the program.
        /// </summary>
        public bool isOnlineModeActive
        {
            get { return m_bOnlineModeActive; }
            set
            {
                if (m_bOnlineModeActive != value)
                {
                    m_bOnlineModeActive = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(isOnlineModeActive)));
                }
            }
        }

        /// <summary>
        /// Takes the program's application info and its language.
        /// </summary>
        public virtual void init(IApplicationInfo a_applicationInfo)
        {
            applicationInfo = a_applicationInfo;
            language = a_applicationInfo.language;
        }

        /// <summary>
        /// Sets the modified flag of the program's database (the project asks to be saved).
        /// </summary>
        public void setModifiedFlag(bool a_bModified)
        {
            ((CTV4BaseDatabase)applicationInfo.getDatabase()).modified = a_bModified;
        }

        /// <summary>
        /// The module parameter with the given id, null when the module has none.
        /// </summary>
        protected CTV4Parameter getParameter(string a_strId)
        {
            return ((CTV4BaseDatabase)applicationInfo.getDatabase()).getParameter(a_strId);
        }
    }
}
