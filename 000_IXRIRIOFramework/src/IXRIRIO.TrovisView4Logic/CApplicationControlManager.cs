using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IXRIRIO.CoreObjects;
using IXRIRIO.TroFileManager;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The program's control of the current project: its module database, file name and project
    /// data, the navigation through the directory tree, export, version conversion and the device
    /// connection state. It asks the user only through the callbacks that the GUI sets, and raises
    /// its events on the thread that calls it.
    /// </summary>
    public class CApplicationControlManager
    {
        /// <summary>
        /// the directories opened, oldest first
        /// </summary>
        private List<IBaseDirectoryTreeNode> m_history = new List<IBaseDirectoryTreeNode>();

        /// <summary>
        /// index of the current directory in m_history, -1 without a project
        /// </summary>
        private int m_nHistoryIndex = -1;

        /// <summary>
        /// whether a device connection is open
        /// </summary>
        private bool m_bDeviceConnectionOpen;

        /// <summary>
        /// Raised after the current directory changed.
        /// </summary>
        public event EventHandler currentDirectoryChangedEvent;

        /// <summary>
        /// Raised after a database appeared (new file, load) or its version changed.
        /// </summary>
        public event EventHandler versionChangedEvent;

        /// <summary>
        /// Raised after a device connection opened or closed, possibly on a worker thread.
        /// </summary>
        public event EventHandler isDeviceConnectionOpenChangedEvent;

        /// <summary>
        /// The database of the current project, null before the first one.
        /// </summary>
        public CTrovisDatabase database { get; private set; }

        /// <summary>
        /// Full name of the current project file, null for a new project.
        /// </summary>
        public string fileName { get; private set; }

        /// <summary>
        /// The project data of the current project.
        /// </summary>
        public CTroProjectData projectData { get; private set; }

        /// <summary>
        /// Runs event handlers on the GUI thread; set by the GUI.
        /// </summary>
        public IInvokeObject invokeObject { get; set; }

        /// <summary>
        /// The message box provider that every database of the program gets.
        /// </summary>
        public IMessageBoxProvider messageBoxProvider { get; set; }

        /// <summary>
        /// The language code every new database of the program gets; null keeps the database's.
        /// </summary>
        public string language { get; set; }

        /// <summary>
        /// Asks for module and version of a new project.
        /// </summary>
        public NewFileAskUserCallback newFileAskUserCallback { get; set; }

        /// <summary>
        /// Asks for a project file and loads it with loadFile(name); returns whether it loaded.
        /// </summary>
        public Func<bool> loadFileAskUserCallback { get; set; }

        /// <summary>
        /// Asks for the export file; null when cancelled.
        /// </summary>
        public Func<string> showExportCallback { get; set; }

        /// <summary>
        /// Prints a directory tree with the project data.
        /// </summary>
        public Action<IBaseDirectoryTreeNode, CTroProjectData> printDirectoryCallback { get; set; }

        /// <summary>
        /// Prints what a directory shows.
        /// </summary>
        public Action<IBaseDirectoryTreeNode> printViewContentCallback { get; set; }

        /// <summary>
        /// True while a device connection is open.
        /// </summary>
        public bool isDeviceConnectionOpen
        {
            get { return m_bDeviceConnectionOpen; }
            private set
            {
                if (m_bDeviceConnectionOpen != value)
                {
                    m_bDeviceConnectionOpen = value;
                    raise(isDeviceConnectionOpenChangedEvent);
                }
            }
        }

        /// <summary>
        /// The directory shown, null without a project.
        /// </summary>
        public IBaseDirectoryTreeNode currentDirectory
        {
            get { return m_nHistoryIndex < 0 ? null : m_history[m_nHistoryIndex]; }
        }

        /// <summary>
        /// True when an earlier directory can be opened again.
        /// </summary>
        public bool isGoBackPossible
        {
            get { return m_nHistoryIndex > 0; }
        }

        /// <summary>
        /// True after going back.
        /// </summary>
        public bool isGoForwardPossible
        {
            get { return m_nHistoryIndex < m_history.Count - 1; }
        }

        /// <summary>
        /// Starts a new project of the module and version the user chooses, with default values.
        /// Returns false when the user cancelled.
        /// </summary>
        public bool newFile()
        {
            string l_strModuleKey;
            int l_nVersionNr;
            if (!newFileAskUserCallback(out l_strModuleKey, out l_nVersionNr))
            {
                return false;
            }
            CTrovisDatabase l_database = createDatabase(l_strModuleKey);
            l_database.versionNr = l_nVersionNr;
            setProject(l_database, null, new CTroProjectData());
            return true;
        }

        /// <summary>
        /// Lets the user choose a project file and loads it.
        /// </summary>
        public bool loadFile()
        {
            return loadFileAskUserCallback();
        }

        /// <summary>
        /// Loads a project file: builds its module's database and applies the values in file order,
        /// each running the module's change actions. The current project stays when the file cannot
        /// be read.
        /// </summary>
        public bool loadFile(string a_strFileName)
        {
            XElement l_file = XDocument.Load(a_strFileName).Root;
            if (l_file.Name.LocalName != "TroFile" || l_file.Attribute("module") == null || l_file.Attribute("version") == null)
            {
                throw new InvalidDataException(a_strFileName + " is no project file.");
            }
            CTrovisDatabase l_database = createDatabase((string)l_file.Attribute("module"));
            l_database.versionNr = (int)l_file.Attribute("version");
            foreach (XElement l_value in l_file.Elements("Value"))
            {
                CTV4Parameter l_parameter = l_database.getParameter((string)l_value.Attribute("id"));
                if (l_parameter != null)
                {
                    l_parameter.Value = l_value.Value;
                }
            }
            setProject(l_database, a_strFileName, new CTroProjectData(l_file.Element("ProjectData")));
            return true;
        }

        /// <summary>
        /// Opens a directory and makes it the newest entry of the history.
        /// </summary>
        public void openDirectory(IBaseDirectoryTreeNode a_node)
        {
            m_history.RemoveRange(m_nHistoryIndex + 1, m_history.Count - m_nHistoryIndex - 1);
            m_history.Add(a_node);
            m_nHistoryIndex = m_history.Count - 1;
            raise(currentDirectoryChangedEvent);
        }

        /// <summary>
        /// Opens the directory before the current one in the history.
        /// </summary>
        public void goBack()
        {
            m_nHistoryIndex--;
            raise(currentDirectoryChangedEvent);
        }

        /// <summary>
        /// Opens the directory after the current one in the history.
        /// </summary>
        public void goForeward()
        {
            m_nHistoryIndex++;
            raise(currentDirectoryChangedEvent);
        }

        /// <summary>
        /// Exports the tree from a_node to the XML file that showExportCallback names; nothing when
        /// it names none.
        /// </summary>
        public void exportFileDialog(IBaseDirectoryTreeNode a_node)
        {
            string l_strFileName = showExportCallback();
            if (l_strFileName == null)
            {
                return;
            }
            exportDirectory((CTV4Directory)a_node.treeItemDirectory).Save(l_strFileName);
        }

        /// <summary>
        /// Prints the tree from a_node with the project data.
        /// </summary>
        public void printDirectory(IBaseDirectoryTreeNode a_node)
        {
            printDirectoryCallback(a_node, projectData);
        }

        /// <summary>
        /// Prints what a directory shows; nothing without a directory.
        /// </summary>
        public void printViewContent(IBaseDirectoryTreeNode a_node)
        {
            if (a_node != null)
            {
                printViewContentCallback(a_node);
            }
        }

        /// <summary>
        /// Sets every parameter to its factory default.
        /// </summary>
        public void loadDefaults()
        {
            database.loadDefaults();
        }

        /// <summary>
        /// True when the project has changed since it was loaded or started.
        /// </summary>
        public bool isModified()
        {
            return database != null && database.modified;
        }

        /// <summary>
        /// Converts the project to another version of its module through the module's convert
        /// actions; a_bSuccess is false when one refused. On a version change the root is opened.
        /// </summary>
        public void convertVersion(int a_nVersionNr, out bool a_bSuccess, out bool a_bValuesChanged, out bool a_bVersionChanged)
        {
            List<string> l_oldValues = database.parameters.Select(p => p.Value).ToList();
            int l_nOldVersionNr = database.versionNr;
            a_bSuccess = database.convertVersion(a_nVersionNr);
            a_bValuesChanged = !l_oldValues.SequenceEqual(database.parameters.Select(p => p.Value));
            a_bVersionChanged = database.versionNr != l_nOldVersionNr;
            if (a_bVersionChanged)
            {
                raise(versionChangedEvent);
                openRoot();
            }
        }

        /// <summary>
        /// Runs menu entry a_nIndex of the module; returns whether its function accepted.
        /// </summary>
        public bool executeMENUEntryFunction(int a_nIndex)
        {
            return database.executeMENUEntryFunction(a_nIndex);
        }

        /// <summary>
        /// Starts the addressing dialog of the module's protocol plug-in for a_strAddress (null: the
        /// plug-in's own) and reports to a_finished (may be null) whether a device was addressed.
        /// The protocol plug-ins come with the device connection; until then no module offers
        /// addressing and the outcome is false.
        /// </summary>
        public void beginShowAddressingDialog(string a_strAddress, Action<bool> a_finished)
        {
            if (a_finished != null)
            {
                a_finished(false);
            }
        }

        /// <summary>
        /// A database of the module with the program's services.
        /// </summary>
        private CTrovisDatabase createDatabase(string a_strModuleKey)
        {
            CTrovisDatabase l_database = new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName(a_strModuleKey));
            l_database.messageBoxProvider = messageBoxProvider;
            if (language != null)
            {
                l_database.language = language;
            }
            return l_database;
        }

        /// <summary>
        /// Makes a database the current project. Its change actions run once, so that what they
        /// derive (read-only flags, dependent values) fits values that were never changed.
        /// </summary>
        private void setProject(CTrovisDatabase a_database, string a_strFileName, CTroProjectData a_projectData)
        {
            a_database.runActions("change", new List<ITreeItem>());
            a_database.modified = false;
            database = a_database;
            fileName = a_strFileName;
            projectData = a_projectData;
            raise(versionChangedEvent);
            openRoot();
        }

        /// <summary>
        /// Opens the root directory with a new history.
        /// </summary>
        private void openRoot()
        {
            m_history.Clear();
            m_nHistoryIndex = -1;
            openDirectory(database.currentTreeTable.rootNode);
        }

        /// <summary>
        /// A directory, its parameters (id, name, value) and its sub-directories as XML.
        /// </summary>
        private static XElement exportDirectory(CTV4Directory a_directory)
        {
            return new XElement("Directory", new XAttribute("name", a_directory.name),
                a_directory.parameters.Select(p => new XElement("Parameter", new XAttribute("id", p.id), new XAttribute("name", p.name), new XAttribute("value", p.Value))),
                a_directory.directories.Select(exportDirectory));
        }

        /// <summary>
        /// raise
        /// </summary>
        private void raise(EventHandler a_event)
        {
            if (a_event != null)
            {
                a_event(this, EventArgs.Empty);
            }
        }
    }
}
