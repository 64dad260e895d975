using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4ModuleChooser
{
    /// <summary>
    /// Lets the user choose a device module of the program's Modules folder, one of its versions
    /// and the language. Setting moduleKey fixes the module; versionNrsShow limits the versions.
    /// </summary>
    public class CChooseModuleDlg : CSimpleDialog
    {
        /// <summary>
        /// the modules: key and title
        /// </summary>
        private ComboBox m_ctrlModules = new ComboBox() { DisplayMemberPath = "Value", SelectedValuePath = "Key" };

        /// <summary>
        /// the version numbers of the chosen module
        /// </summary>
        private ComboBox m_ctrlVersions = new ComboBox();

        /// <summary>
        /// the language codes
        /// </summary>
        private ComboBox m_ctrlLanguages = new ComboBox();

        /// <summary>
        /// the text about the language
        /// </summary>
        private TextBlock m_ctrlLanguageInfoFooter = new TextBlock() { Text = CGUIResourceManager.getText("strLanguageInfoFooter"), TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };

        /// <summary>
        /// versions offered, null for all of the module
        /// </summary>
        private List<int> m_versionNrsShow;

        /// <summary>
        /// constructor
        /// </summary>
        public CChooseModuleDlg() : base("strChooseModule")
        {
            foreach (string l_strFile in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Modules"), "*.xml"))
            {
                m_ctrlModules.Items.Add(new KeyValuePair<string, string>(Path.GetFileNameWithoutExtension(l_strFile),
                    (string)XDocument.Load(l_strFile).Root.Attribute("title")));
            }
            m_ctrlModules.SelectionChanged += (s, e) => fillVersions();
            m_ctrlLanguages.ItemsSource = CGUIResourceManager.resourceManager.getLanguages();
            m_ctrlLanguages.SelectedItem = CGUIResourceManager.resourceManager.getLanguage();
            addRow("strModule", m_ctrlModules);
            addRow("strVersion", m_ctrlVersions);
            addRow("strLanguage", m_ctrlLanguages);
            addRow(null, m_ctrlLanguageInfoFooter);
            addButtons(null, true);
            m_ctrlModules.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen module; set, it is the only module offered.
        /// </summary>
        public string moduleKey
        {
            get { return (string)m_ctrlModules.SelectedValue; }
            set
            {
                m_ctrlModules.SelectedValue = value;
                m_ctrlModules.IsEnabled = false;
            }
        }

        /// <summary>
        /// The chosen version number.
        /// </summary>
        public int version
        {
            get { return (int)m_ctrlVersions.SelectedItem; }
        }

        /// <summary>
        /// The chosen language code.
        /// </summary>
        public string language
        {
            get { return (string)m_ctrlLanguages.SelectedItem; }
        }

        /// <summary>
        /// The only version numbers offered.
        /// </summary>
        public List<int> versionNrsShow
        {
            set
            {
                m_versionNrsShow = value;
                fillVersions();
            }
        }

        /// <summary>
        /// Whether the text about the language shows.
        /// </summary>
        public bool showLanguageInfoFooter
        {
            set { m_ctrlLanguageInfoFooter.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Whether the language can be chosen.
        /// </summary>
        public bool showLanguageSelection
        {
            set { m_ctrlLanguages.Visibility = ((Label)m_ctrlContent.Children[m_ctrlContent.Children.IndexOf(m_ctrlLanguages) - 1]).Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Offers the versions of the chosen module, the newest chosen.
        /// </summary>
        private void fillVersions()
        {
            m_ctrlVersions.Items.Clear();
            if (moduleKey == null)
            {
                return;
            }
            XElement l_module = XDocument.Load(CTV4BaseDatabase.getModuleFileName(moduleKey)).Root;
            foreach (int l_nVersionNr in l_module.Elements("Version").Select(v => (int)v.Attribute("nr")))
            {
                if (m_versionNrsShow == null || m_versionNrsShow.Contains(l_nVersionNr))
                {
                    m_ctrlVersions.Items.Add(l_nVersionNr);
                }
            }
            m_ctrlVersions.SelectedIndex = m_ctrlVersions.Items.Count - 1;
        }
    }
}
