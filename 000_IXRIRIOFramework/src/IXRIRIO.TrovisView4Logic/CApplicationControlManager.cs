using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CoreObjects;
using IXRIRIO.SbcSCSClient;
using IXRIRIO.SdcBaseGUI;
using IXRIRIO.TroFileManager;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.TrovisView4Logic
{
    /// <summary>
    /// The program's control of the current project: its module database, file name and project
    /// data, the navigation through the directory tree, export, version conversion and the device
    /// connection through the module's protocol plug-in. It asks the user only through the
    /// callbacks that the GUI sets, and raises its events on the thread that calls it.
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
        /// the protocol plug-in of the current module, null until it is needed
        /// </summary>
        private ISdcBaseGUI m_sdcBaseGUI;

        /// <summary>
        /// the parameters read cyclically while online, each with the value last taken from the device
        /// </summary>
        private Dictionary<CTV4Parameter, KeyValuePair<CReadWriteParameter, string>> m_cyclicParameters;

        /// <summary>
        /// applies the cyclically read values while online
        /// </summary>
        private Timer m_cyclicTimer;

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
        /// The protocol plug-in of the current module (its Protocol gui), created by type name on
        /// first use with its connection set up (showServerDialog(false)); null without a project.
        /// </summary>
        public ISdcBaseGUI sdcBaseGUI
        {
            get
            {
                if (m_sdcBaseGUI == null && database != null)
                {
                    CSdcProtocolTable l_protocol = (CSdcProtocolTable)database.currentMainTable.currentSdcProtocolTable;
                    m_sdcBaseGUI = (ISdcBaseGUI)Activator.CreateInstance(Type.GetType(l_protocol.guiTypeName, true));
                    m_sdcBaseGUI.language = database.language;
                    m_sdcBaseGUI.showServerDialog(false);
                }
                return m_sdcBaseGUI;
            }
        }

        /// <summary>
        /// Connects the device and reads its parameters cyclically; values the device changes are
        /// taken into the database until goOffline.
        /// </summary>
        public void goOnline()
        {
            openConnection();
            m_cyclicParameters = database.parameters.Where(p => p.communicationItem != null).ToDictionary(p => p,
                p => new KeyValuePair<CReadWriteParameter, string>(new CReadWriteParameter() { id = p.communicationItem }, p.Value));
            m_sdcBaseGUI.remoteClientConnection.readParametersCyclic(m_cyclicParameters.Values.Select(p => p.Key).ToList());
            m_cyclicTimer = new Timer(s => invoke(new Action(applyCyclicValues)), null, 1000, 1000);
        }

        /// <summary>
        /// Disconnects the device and drops the protocol plug-in.
        /// </summary>
        public void goOffline()
        {
            if (m_cyclicTimer != null)
            {
                m_cyclicTimer.Dispose();
                m_cyclicTimer = null;
            }
            m_cyclicParameters = null;
            if (m_sdcBaseGUI != null)
            {
                // A plug-in whose server dialog was cancelled has no connection to close.
                if (m_sdcBaseGUI.remoteClientConnection != null)
                {
                    m_sdcBaseGUI.remoteClientConnection.disconnectFromDevice();
                }
                if (m_sdcBaseGUI is IDisposable)
                {
                    ((IDisposable)m_sdcBaseGUI).Dispose();
                }
                m_sdcBaseGUI = null;
            }
            isDeviceConnectionOpen = false;
        }

        /// <summary>
        /// Reads the module's parameters from the device into the database; a connection is opened
        /// for it when offline. Errors are shown; returns true when all were read.
        /// </summary>
        public bool readFromDevice()
        {
            List<CTV4Parameter> l_parameters = database.parameters.Where(p => p.communicationItem != null).ToList();
            List<CReadWriteParameter> l_values = l_parameters.Select(p => new CReadWriteParameter() { id = p.communicationItem }).ToList();
            bool l_bOpened = !isDeviceConnectionOpen;
            if (l_bOpened)
            {
                openConnection();
            }
            try
            {
                transfer(m_sdcBaseGUI.remoteClientConnection, l_values, false);
                for (int i = 0; i < l_parameters.Count; i++)
                {
                    if (l_values[i].errorEnum == RWParameterErrorEnum.Ok)
                    {
                        l_parameters[i].Value = l_values[i].data;
                    }
                }
                return showErrors(l_parameters, l_values);
            }
            finally
            {
                if (l_bOpened)
                {
                    goOffline();
                }
            }
        }

        /// <summary>
        /// Writes the parameters of the current directory and its sub-directories (from the root:
        /// all of the module's) to the device between its prewrite and postwrite actions (the
        /// parameters first, then the action's items); a refused prewrite writes nothing. A
        /// connection is opened for it when offline. Errors are shown; returns true when all were
        /// written.
        /// </summary>
        public bool writeToDevice()
        {
            HashSet<CTV4Parameter> l_shown = new HashSet<CTV4Parameter>(treeParameters((CTV4Directory)currentDirectory.treeItemDirectory));
            List<CTV4Parameter> l_parameters = database.parameters.Where(p => p.communicationItem != null && l_shown.Contains(p)).ToList();
            bool l_bOpened = !isDeviceConnectionOpen;
            if (l_bOpened)
            {
                openConnection();
            }
            try
            {
                if (!database.runActions("prewrite", l_parameters.ToList<ITreeItem>()))
                {
                    return false;
                }
                List<CReadWriteParameter> l_values = l_parameters.Select(p => new CReadWriteParameter() { id = p.communicationItem, data = p.Value }).ToList();
                transfer(m_sdcBaseGUI.remoteClientConnection, l_values, true);
                return showErrors(l_parameters, l_values) && database.runActions("postwrite", l_parameters.ToList<ITreeItem>());
            }
            finally
            {
                if (l_bOpened)
                {
                    goOffline();
                }
            }
        }

        /// <summary>
        /// Shows the addressing dialog of the module's protocol plug-in for a_strAddress (null: the
        /// plug-in's own) and reports to a_finished (may be null) whether a device was addressed;
        /// false when the plug-in has no addressing dialog.
        /// </summary>
        public void beginShowAddressingDialog(string a_strAddress, Action<bool> a_finished)
        {
            bool l_bAddressed = sdcBaseGUI != null && sdcBaseGUI.hasAddressingDialog && !string.IsNullOrEmpty(sdcBaseGUI.showAddressingDialog(a_strAddress));
            if (a_finished != null)
            {
                a_finished(l_bAddressed);
            }
        }

        /// <summary>
        /// Runs a read or write job and waits until the module has set the result of every
        /// parameter (its timeStamp); results still missing after a minute get Timeout.
        /// </summary>
        internal static void transfer(IRemoteClientConnection a_connection, IList<CReadWriteParameter> a_parameters, bool a_bWrite)
        {
            foreach (CReadWriteParameter l_parameter in a_parameters)
            {
                l_parameter.timeStamp = 0;
            }
            if (a_bWrite)
            {
                a_connection.writeParametersToDeviceAsync("write", a_parameters, null);
            }
            else
            {
                a_connection.readParametersFromDeviceAsync("read", a_parameters, null);
            }
            DateTime l_end = DateTime.UtcNow.AddMinutes(1);
            while (a_parameters.Any(p => p.timeStamp == 0))
            {
                if (DateTime.UtcNow > l_end)
                {
                    foreach (CReadWriteParameter l_parameter in a_parameters.Where(p => p.timeStamp == 0))
                    {
                        l_parameter.errorEnum = RWParameterErrorEnum.Timeout;
                    }
                    return;
                }
                Thread.Sleep(10);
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
            l_database.createEasyCommunicationAdapter = () => new CEasyCommunicationAdapter(isDeviceConnectionOpen ? m_sdcBaseGUI : null);
            return l_database;
        }

        /// <summary>
        /// Makes a database the current project. Its change actions run once, so that what they
        /// derive (read-only flags, dependent values) fits values that were never changed.
        /// </summary>
        private void setProject(CTrovisDatabase a_database, string a_strFileName, CTroProjectData a_projectData)
        {
            goOffline();
            a_database.runActions("change", new List<ITreeItem>());
            a_database.modified = false;
            database = a_database;
            fileName = a_strFileName;
            projectData = a_projectData;
            raise(versionChangedEvent);
            openRoot();
        }

        /// <summary>
        /// Hands the plug-in the module's communication parameters and connects the device.
        /// </summary>
        private void openConnection()
        {
            ISdcBaseGUI l_gui = sdcBaseGUI;
            l_gui.setCommunicationParameters(new SortedList<string, string>(((CSdcProtocolTable)database.currentMainTable.currentSdcProtocolTable).communicationParameters));
            l_gui.remoteClientConnection.connectToDevice();
            isDeviceConnectionOpen = true;
        }

        /// <summary>
        /// Takes the values that the device changed since they were last taken into the database.
        /// </summary>
        private void applyCyclicValues()
        {
            Dictionary<CTV4Parameter, KeyValuePair<CReadWriteParameter, string>> l_parameters = m_cyclicParameters;
            foreach (CTV4Parameter l_parameter in l_parameters == null ? new List<CTV4Parameter>() : l_parameters.Keys.ToList())
            {
                CReadWriteParameter l_value = l_parameters[l_parameter].Key;
                string l_strData = l_value.data;
                if (l_value.errorEnum == RWParameterErrorEnum.Ok && l_value.timeStamp != 0 && l_strData != l_parameters[l_parameter].Value)
                {
                    l_parameters[l_parameter] = new KeyValuePair<CReadWriteParameter, string>(l_value, l_strData);
                    l_parameter.Value = l_strData;
                }
            }
        }

        /// <summary>
        /// Shows the read or write errors through the message box provider; true when there are none.
        /// </summary>
        private bool showErrors(List<CTV4Parameter> a_parameters, List<CReadWriteParameter> a_values)
        {
            List<string> l_errors = new List<string>();
            for (int i = 0; i < a_parameters.Count; i++)
            {
                if (a_values[i].errorEnum != RWParameterErrorEnum.Ok)
                {
                    l_errors.Add(a_parameters[i].name + ": " + errorText(m_sdcBaseGUI, a_values[i]));
                }
            }
            if (l_errors.Count > 0 && messageBoxProvider != null)
            {
                messageBoxProvider.Show(string.Join(Environment.NewLine, l_errors), database.applicationTitle, ProviderMessageBoxButtons.OK, ProviderMessageBoxIcon.Exclamation);
            }
            return l_errors.Count == 0;
        }

        /// <summary>
        /// The plug-in's text of a read or write error; where it has none, the text that the
        /// communication module gave the parameter; never null.
        /// </summary>
        internal static string errorText(ISdcBaseGUI a_gui, CReadWriteParameter a_parameter)
        {
            string l_strText = a_gui.getParameterErrorText(a_parameter);
            return string.IsNullOrEmpty(l_strText) ? a_parameter.errorText ?? "" : l_strText;
        }

        /// <summary>
        /// Runs a_method through invokeObject when set, otherwise on the calling thread.
        /// </summary>
        private void invoke(Delegate a_method)
        {
            if (invokeObject != null)
            {
                invokeObject.beginInvoke(a_method, new object[0]);
            }
            else
            {
                a_method.DynamicInvoke();
            }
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
        /// The parameters of a directory and of its sub-directories.
        /// </summary>
        private static IEnumerable<CTV4Parameter> treeParameters(CTV4Directory a_directory)
        {
            return a_directory.parameters.Concat(a_directory.directories.SelectMany(treeParameters));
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
        /// Raises an event of the manager on the calling thread.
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
