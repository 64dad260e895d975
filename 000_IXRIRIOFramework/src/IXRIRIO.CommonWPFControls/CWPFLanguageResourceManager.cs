using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Language strings of one language file in the program's folder:
    /// &lt;Languages&gt;&lt;String key="..." en="..." de="..."/&gt;&lt;/Languages&gt;.
    /// </summary>
    public class CWPFLanguageResourceManager
    {
        /// <summary>
        /// Language used when a string has no text in the current language.
        /// </summary>
        private const string DEFAULT_LANGUAGE = "en";

        /// <summary>
        /// key -> (language code -> text)
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_strings = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// current language code
        /// </summary>
        private string m_strLanguage = DEFAULT_LANGUAGE;

        /// <summary>
        /// Raised after the language has changed.
        /// </summary>
        public event EventHandler languageChangedEvent;

        /// <summary>
        /// Loads the language file; a relative name is taken from the program's folder.
        /// </summary>
        public CWPFLanguageResourceManager(string a_strFileName)
        {
            string l_strPath = Path.Combine(AppContext.BaseDirectory, a_strFileName);
            foreach (XElement l_string in XDocument.Load(l_strPath).Root.Elements("String"))
            {
                Dictionary<string, string> l_texts = new Dictionary<string, string>();
                foreach (XAttribute l_attribute in l_string.Attributes())
                {
                    if (l_attribute.Name.LocalName != "key")
                    {
                        l_texts[l_attribute.Name.LocalName] = l_attribute.Value;
                    }
                }
                m_strings[(string)l_string.Attribute("key")] = l_texts;
            }
        }

        /// <summary>
        /// The text of a key in the current language (or English), null for an unknown key.
        /// </summary>
        public string getString(string a_strKey)
        {
            Dictionary<string, string> l_texts;
            if (a_strKey == null || !m_strings.TryGetValue(a_strKey, out l_texts))
            {
                return null;
            }
            string l_strText;
            if (l_texts.TryGetValue(m_strLanguage, out l_strText) || l_texts.TryGetValue(DEFAULT_LANGUAGE, out l_strText))
            {
                return l_strText;
            }
            return null;
        }

        /// <summary>
        /// The current language code.
        /// </summary>
        public string getLanguage()
        {
            return m_strLanguage;
        }

        /// <summary>
        /// The language codes the file has texts in.
        /// </summary>
        public List<string> getLanguages()
        {
            return m_strings.Values.SelectMany(t => t.Keys).Distinct().ToList();
        }

        /// <summary>
        /// The text of the string that has a_strText in some language, in language a_strLanguage;
        /// null when no string has that text or the string has no text in that language.
        /// </summary>
        public string translateText(string a_strText, string a_strLanguage)
        {
            string l_strText = null;
            Dictionary<string, string> l_texts = m_strings.Values.FirstOrDefault(t => t.ContainsValue(a_strText));
            return l_texts != null && l_texts.TryGetValue(a_strLanguage, out l_strText) ? l_strText : null;
        }

        /// <summary>
        /// Sets the current language code and tells the listeners when it changed.
        /// </summary>
        public void setLanguage(string a_strLanguage)
        {
            if (string.IsNullOrEmpty(a_strLanguage) || a_strLanguage == m_strLanguage)
            {
                return;
            }
            m_strLanguage = a_strLanguage;
            if (languageChangedEvent != null)
            {
                languageChangedEvent(this, EventArgs.Empty);
            }
        }

        #region translateControl
        /// <summary>
        /// Translates a WPF window or user control: for every key "name.Property[.Sub...]" whose
        /// name is an element of the control, the text is set into that property path
        /// ("m_ctrlX.Header", "m_ctrlY.Content.Text"). Where the path goes on beyond a value that
        /// has no such property (a plain string content and ".Text"), the property before it is set.
        /// </summary>
        public void translateControl(object a_control)
        {
            System.Windows.FrameworkElement l_control = (System.Windows.FrameworkElement)a_control;
            foreach (string l_strKey in m_strings.Keys)
            {
                string[] l_path = l_strKey.Split('.');
                object l_target = l_path.Length > 1 ? l_control.FindName(l_path[0]) : null;
                object l_owner = null;
                PropertyInfo l_property = null;
                for (int i = 1; i < l_path.Length && l_target != null; i++)
                {
                    PropertyInfo l_next = l_target.GetType().GetProperty(l_path[i]);
                    if (l_next == null)
                    {
                        break;
                    }
                    l_owner = l_target;
                    l_property = l_next;
                    l_target = l_next.GetValue(l_target);
                }
                if (l_property != null && l_property.CanWrite && l_property.PropertyType.IsAssignableFrom(typeof(string)))
                {
                    l_property.SetValue(l_owner, getString(l_strKey));
                }
            }
        }

        /// <summary>
        /// Translates a WPF user control like translateControl.
        /// </summary>
        public void translateObject(object a_object)
        {
            translateControl(a_object);
        }
        #endregion translateControl
    }
}
