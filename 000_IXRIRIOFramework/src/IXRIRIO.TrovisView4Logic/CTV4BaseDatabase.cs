using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRIRIO.CoreObjects;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The database of one device module, read from its description Modules/&lt;key&gt;.xml:
    /// the parameter tree, the protocol, the versions and the module's actions and menu entries.
    /// It is also the application info that the actions get.
    /// </summary>
    public class CTV4BaseDatabase : IBaseDatabase, IApplicationInfo
    {
        /// <summary>
        /// parameters by id
        /// </summary>
        private Dictionary<string, CTV4Parameter> m_parameters = new Dictionary<string, CTV4Parameter>();

        /// <summary>
        /// actions that are running now; an action is not started again from its own changes
        /// </summary>
        private HashSet<CTV4Action> m_runningActions = new HashSet<CTV4Action>();

        /// <summary>
        /// Reads the module description file.
        /// </summary>
        public CTV4BaseDatabase(string a_strModuleFile)
        {
            XElement l_module = XDocument.Load(a_strModuleFile).Root;
            moduleKey = (string)l_module.Attribute("key");
            moduleTitle = (string)l_module.Attribute("title");
            moduleLanguageFile = (string)l_module.Attribute("languageFile");
            applicationTitle = moduleTitle;
            language = "en";

            List<int> l_versionNrs = l_module.Elements("Version").Select(v => (int)v.Attribute("nr")).ToList();
            versionTable = new CVersionTable(l_versionNrs, this);
            versionNr = l_versionNrs.Count > 0 ? l_versionNrs[l_versionNrs.Count - 1] : 0;

            XElement l_protocol = l_module.Element("Protocol");
            CSdcProtocolTable l_protocolTable = new CSdcProtocolTable(l_protocol == null ? null : (string)l_protocol.Attribute("library"),
                l_protocol == null ? null : (string)l_protocol.Attribute("gui"));
            if (l_protocol != null)
            {
                foreach (XElement l_parameter in l_protocol.Elements("CommunicationParameter"))
                {
                    l_protocolTable.communicationParameters[(string)l_parameter.Attribute("name")] = (string)l_parameter.Attribute("value");
                }
            }
            currentMainTable = new CMainTable(l_protocolTable);

            parameters = new List<CTV4Parameter>();
            CTV4Directory l_root = new CTV4Directory(moduleTitle, null, null, this);
            readDirectory(l_module, l_root);
            currentTreeTable = new CTreeTable(l_root);

            actions = l_module.Elements("Action").Select(a => new CTV4Action((string)a.Attribute("on"), null,
                (string)a.Attribute("function"), (string)a.Attribute("items"))).ToList();
            menuEntries = l_module.Elements("MenuEntry").Select(a => new CTV4Action(null, (string)a.Attribute("name"),
                (string)a.Attribute("function"), (string)a.Attribute("items"))).ToList();
            foreach (CTV4Action l_action in actions.Concat(menuEntries))
            {
                getItems(l_action);
            }
        }

        /// <summary>
        /// Full name of the description of a module in the program's folder.
        /// </summary>
        public static string getModuleFileName(string a_strModuleKey)
        {
            return Path.Combine(AppContext.BaseDirectory, "Modules", a_strModuleKey + ".xml");
        }

        /// <summary>
        /// Key of the module.
        /// </summary>
        public string moduleKey { get; private set; }

        /// <summary>
        /// Title of the module.
        /// </summary>
        public string moduleTitle { get; private set; }

        /// <summary>
        /// Language file of the module (names of its menu entries), or null.
        /// </summary>
        public string moduleLanguageFile { get; private set; }

        /// <summary>
        /// Caption for message boxes.
        /// </summary>
        public string applicationTitle { get; set; }

        /// <summary>
        /// Current language code.
        /// </summary>
        public string language { get; set; }

        /// <summary>
        /// Version number of the current data.
        /// </summary>
        public int versionNr { get; set; }

        /// <summary>
        /// True once a value has changed since the data was loaded or saved.
        /// </summary>
        public bool modified { get; set; }

        /// <summary>
        /// The versions of the module.
        /// </summary>
        public CVersionTable versionTable { get; private set; }

        /// <summary>
        /// The main table with the protocol.
        /// </summary>
        public IBaseMainTable currentMainTable { get; private set; }

        /// <summary>
        /// The parameter tree.
        /// </summary>
        public CTreeTable currentTreeTable { get; private set; }

        /// <summary>
        /// All parameters in module order.
        /// </summary>
        public List<CTV4Parameter> parameters { get; private set; }

        /// <summary>
        /// The module's actions.
        /// </summary>
        public List<CTV4Action> actions { get; private set; }

        /// <summary>
        /// The module's menu entries.
        /// </summary>
        public List<CTV4Action> menuEntries { get; private set; }

        /// <summary>
        /// The parameter with the given id, or null.
        /// </summary>
        public CTV4Parameter getParameter(string a_strId)
        {
            CTV4Parameter l_parameter;
            return m_parameters.TryGetValue(a_strId, out l_parameter) ? l_parameter : null;
        }

        /// <summary>
        /// IApplicationInfo: the database itself.
        /// </summary>
        public IBaseDatabase getDatabase()
        {
            return this;
        }

        /// <summary>
        /// IApplicationInfo: a service of the program by key, null when unknown.
        /// </summary>
        public virtual object getAdditionalValue(string a_strKey)
        {
            return null;
        }

        /// <summary>
        /// Called by a parameter after its value changed: marks the data modified and runs the
        /// change actions that name it. A refused change puts the old value back.
        /// </summary>
        internal void valueChanged(CTV4Parameter a_parameter, string a_strOldValue)
        {
            modified = true;
            foreach (CTV4Action l_action in actions.Where(a => a.on == "change" && a.itemIds.Contains(a_parameter.id)).ToList())
            {
                if (m_runningActions.Contains(l_action))
                {
                    continue;
                }
                if (!runAction(l_action, new List<ITreeItem>()))
                {
                    a_parameter.setValueSilent(a_strOldValue);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs every action of the given kind with a_firstItems before the action's own items;
        /// stops at the first refusal and returns false then.
        /// </summary>
        public bool runActions(string a_strOn, IList<ITreeItem> a_firstItems)
        {
            foreach (CTV4Action l_action in actions.Where(a => a.on == a_strOn).ToList())
            {
                if (!runAction(l_action, a_firstItems))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets every parameter to its factory default.
        /// </summary>
        public void loadDefaults()
        {
            foreach (CTV4Parameter l_parameter in parameters)
            {
                l_parameter.Value = l_parameter.defaultValue;
            }
        }

        /// <summary>
        /// Converts the data to another version of the module: the convert actions get the old
        /// and the new version number before their items.
        /// </summary>
        public bool convertVersion(int a_nVersionNr)
        {
            List<ITreeItem> l_versions = new List<ITreeItem>();
            l_versions.Add(new CTV4Parameter("oldVersion", "oldVersion", "int", versionNr.ToString(CultureInfo.InvariantCulture), null));
            l_versions.Add(new CTV4Parameter("newVersion", "newVersion", "int", a_nVersionNr.ToString(CultureInfo.InvariantCulture), null));
            if (!runActions("convert", l_versions))
            {
                return false;
            }
            versionNr = a_nVersionNr;
            modified = true;
            return true;
        }

        /// <summary>
        /// Runs menu entry a_nIndex.
        /// </summary>
        public bool executeMENUEntryFunction(int a_nIndex)
        {
            return runAction(menuEntries[a_nIndex], new List<ITreeItem>());
        }

        /// <summary>
        /// Runs one action with a_firstItems before its own items; returns whether it accepted.
        /// </summary>
        private bool runAction(CTV4Action a_action, IList<ITreeItem> a_firstItems)
        {
            List<ITreeItem> l_items = new List<ITreeItem>(a_firstItems);
            l_items.AddRange(getItems(a_action));
            m_runningActions.Add(a_action);
            try
            {
                return a_action.execute(l_items, this);
            }
            finally
            {
                m_runningActions.Remove(a_action);
            }
        }

        /// <summary>
        /// The parameters an action names, in its order.
        /// </summary>
        private List<ITreeItem> getItems(CTV4Action a_action)
        {
            List<ITreeItem> l_items = new List<ITreeItem>();
            foreach (string l_strId in a_action.itemIds)
            {
                CTV4Parameter l_parameter = getParameter(l_strId);
                if (l_parameter == null)
                {
                    throw new InvalidDataException("Module " + moduleKey + ": " + a_action.function + " names the unknown item " + l_strId + ".");
                }
                l_items.Add(l_parameter);
            }
            return l_items;
        }

        /// <summary>
        /// Reads the directories and parameters below a description element.
        /// </summary>
        private void readDirectory(XElement a_element, CTV4Directory a_directory)
        {
            foreach (XElement l_child in a_element.Elements())
            {
                if (l_child.Name.LocalName == "Parameter")
                {
                    CTV4Parameter l_parameter = new CTV4Parameter((string)l_child.Attribute("id"), (string)l_child.Attribute("name"),
                        (string)l_child.Attribute("type"), (string)l_child.Attribute("default"), (string)l_child.Attribute("comm"));
                    l_parameter.database = this;
                    l_parameter.unit = (string)l_child.Attribute("unit");
                    m_parameters.Add(l_parameter.id, l_parameter);
                    parameters.Add(l_parameter);
                    a_directory.parameters.Add(l_parameter);
                }
                else if (l_child.Name.LocalName == "Directory")
                {
                    CTV4Directory l_directory = new CTV4Directory((string)l_child.Attribute("name"), a_directory, (string)l_child.Attribute("sif"), this);
                    a_directory.directories.Add(l_directory);
                    readDirectory(l_child, l_directory);
                }
            }
        }
    }
}
