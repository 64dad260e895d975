using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisCommonSIF;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.View4.Commands;

namespace IXRIRIO.View4
{
    /// <summary>
    /// The main window: the program's commands in menus, toolbar and keys, the module's menu
    /// entries, the recent files and the current directory of the parameter tree, whose
    /// sub-directories open and whose parameter values are edited through the database.
    /// </summary>
    public partial class CMainWindow : Window
    {
        // One instance of each command, bound in CMainWindow.xaml; the routed ones are bound to
        // their static canExecute/execute in the constructor.
        public static readonly RoutedUICommand newFileCommand = new CNewFileCommand();
        public static readonly RoutedUICommand loadFileCommand = new CLoadFileCommand();
        public static readonly RoutedUICommand printCommand = new CPrintCommand();
        public static readonly RoutedUICommand goBackCommand = new CGoBackCommand();
        public static readonly RoutedUICommand goForwardCommand = new CGoForwardCommand();
        public static readonly ICommand exportCommand = new CExportDialogCommand();
        public static readonly ICommand printViewContentCommand = new CPrintViewContentCommand();
        public static readonly ICommand fileNameCommand = new CFilenameDialogCommand();
        public static readonly ICommand customerDataCommand = new CCustomerDataCommand();
        public static readonly ICommand loadDefaultsCommand = new CLoadDefaultsCommand();
        public static readonly ICommand convertVersionCommand = new CConvertVersionCommand();
        public static readonly ICommand folderUpCommand = new CFolderUpCommand();
        public static readonly ICommand communicationOptionsCommand = new CCommunicationOptionsDialogCommand();
        public static readonly ICommand addressingCommand = new CAddressingCommand();
        public static readonly ICommand answerMessageBoxCommand = new CAnswerMessageBoxDialogCommand();
        public static readonly ICommand aboutCommand = new CAboutInfoDialogCommand();
        public static readonly ICommand helpCommand = new CHelpCommand(0);
        public static readonly ICommand help2Command = new CHelpCommand(1);
        public static readonly ICommand helpLinkCommand = new CHelpCommand(2);
        /// <summary>
        /// Keeps the placeholder of an empty module menu disabled.
        /// </summary>
        public static readonly ICommand dummyCommand = new CDummyCommand();

        /// <summary>
        /// the GUI object of the SIF directory shown, null for another directory
        /// </summary>
        private ISifWPFGui m_sif;

        /// <summary>
        /// constructor: binds the commands, makes the window the manager's invoke object and
        /// shows the current project.
        /// </summary>
        public CMainWindow()
        {
            InitializeComponent();
            CApplicationControlManager l_manager = CProgramm.applicationControlManager;
            l_manager.invokeObject = (CWPFInvokeWrapper)this;
            CommandBindings.Add(new CommandBinding(newFileCommand, (s, e) => CNewFileCommand.execute(e.Parameter), CNewFileCommand.canExecute));
            CommandBindings.Add(new CommandBinding(loadFileCommand, (s, e) => CLoadFileCommand.execute(e.Parameter), CLoadFileCommand.canExecute));
            CommandBindings.Add(new CommandBinding(printCommand, (s, e) => CPrintCommand.execute(e.Parameter), CPrintCommand.canExecute));
            CommandBindings.Add(new CommandBinding(goBackCommand, (s, e) => CGoBackCommand.execute(e.Parameter), CGoBackCommand.canExecute));
            CommandBindings.Add(new CommandBinding(goForwardCommand, (s, e) => CGoForwardCommand.execute(e.Parameter), CGoForwardCommand.canExecute));
            l_manager.currentDirectoryChangedEvent += (s, e) => onGUIThread(showCurrentDirectory);
            l_manager.versionChangedEvent += (s, e) => onGUIThread(showDatabase);
            l_manager.isDeviceConnectionOpenChangedEvent += (s, e) => onGUIThread(() =>
            {
                if (m_sif != null)
                {
                    m_sif.isOnlineModeActive = l_manager.isDeviceConnectionOpen;
                }
                m_ctrlGoOnlineMenuItem.IsEnabled = !l_manager.isDeviceConnectionOpen;
                m_ctrlGoOfflineMenuItem.IsEnabled = l_manager.isDeviceConnectionOpen;
            });
            CGUIResourceManager.resourceManager.languageChangedEvent += (s, e) => onGUIThread(translate);
            foreach (ITV4AddOn l_addOn in CProgramm.addOnManager.addOns)
            {
                foreach (IAddOnWindow l_addOnWindow in l_addOn.addOnWindows ?? new IAddOnWindow[0])
                {
                    MenuItem l_item = new MenuItem() { Header = l_addOnWindow.Title };
                    l_item.Click += (s, e) => l_addOnWindow.Show();
                    m_ctrlExtrasMenuItem.Items.Add(l_item);
                }
            }
            translate();
        }

        /// <summary>
        /// Runs a_action now on the GUI thread, or queues it there.
        /// </summary>
        private void onGUIThread(Action a_action)
        {
            if (Dispatcher.CheckAccess())
            {
                a_action();
            }
            else
            {
                Dispatcher.BeginInvoke(a_action);
            }
        }

        /// <summary>
        /// Sets the texts of the current language and shows the project again.
        /// </summary>
        private void translate()
        {
            CGUIResourceManager.resourceManager.translateControl(this);
            showDatabase();
            showCurrentDirectory();
        }

        /// <summary>
        /// Shows the database: the title and the module's menu entries, named through the module's
        /// language file.
        /// </summary>
        private void showDatabase()
        {
            CTV4BaseDatabase l_database = CProgramm.database;
            string l_strFileName = CProgramm.applicationControlManager.fileName;
            Title = CGUIResourceManager.getText("strProgramName") + " - " + l_database.moduleTitle + " " + l_database.versionNr + " - "
                + (l_strFileName == null ? CGUIResourceManager.getText("strNewFile") : System.IO.Path.GetFileName(l_strFileName));
            CWPFLanguageResourceManager l_moduleTexts = null;
            if (l_database.moduleLanguageFile != null)
            {
                l_moduleTexts = new CWPFLanguageResourceManager(l_database.moduleLanguageFile);
                l_moduleTexts.setLanguage(l_database.language);
            }
            m_ctrlModuleMenuItem.Items.Clear();
            for (int i = 0; i < l_database.menuEntries.Count; i++)
            {
                string l_strName = l_database.menuEntries[i].name;
                m_ctrlModuleMenuItem.Items.Add(new MenuItem()
                {
                    Header = (l_moduleTexts == null ? null : l_moduleTexts.getString(l_strName)) ?? l_strName,
                    Command = new CMENUEntryExecuteCommand(i)
                });
            }
            if (l_database.menuEntries.Count == 0)
            {
                m_ctrlModuleMenuItem.Items.Add(new MenuItem() { Header = CGUIResourceManager.getText("strNoModuleFunctions"), Command = dummyCommand });
            }
        }

        /// <summary>
        /// Shows the current directory: its path, and its SIF GUI object or its sub-directories
        /// and parameters.
        /// </summary>
        private void showCurrentDirectory()
        {
            CTV4Directory l_directory = (CTV4Directory)CProgramm.applicationControlManager.currentDirectory;
            object l_sif = l_directory.createSIF();
            m_sif = l_sif as ISifWPFGui;
            if (m_sif != null)
            {
                m_sif.isOnlineModeActive = CProgramm.applicationControlManager.isDeviceConnectionOpen;
                l_sif = m_sif.getGuiObject(CProgramm.database);
            }
            m_ctrlSifHost.Content = l_sif;
            m_ctrlSifHost.Visibility = l_directory.hasSIF ? Visibility.Visible : Visibility.Collapsed;
            m_ctrlDirectoryView.Visibility = l_directory.hasSIF ? Visibility.Collapsed : Visibility.Visible;
            string l_strPath = l_directory.name;
            for (CTV4Directory l_parent = l_directory.parentDirectory; l_parent != null; l_parent = l_parent.parentDirectory)
            {
                l_strPath = l_parent.name + " > " + l_strPath;
            }
            m_ctrlPathText.Text = l_strPath;
            m_ctrlDirectoryList.ItemsSource = l_directory.directories;
            m_ctrlParameterGrid.ItemsSource = l_directory.parameters;
        }

        /// <summary>
        /// Opens the sub-directory selected in the list.
        /// </summary>
        private void openSelectedDirectory()
        {
            CTV4Directory l_directory = m_ctrlDirectoryList.SelectedItem as CTV4Directory;
            if (l_directory != null)
            {
                CProgramm.applicationControlManager.openDirectory(l_directory);
            }
        }

        /// <summary>
        /// A double click opens the sub-directory.
        /// </summary>
        private void directoryList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            openSelectedDirectory();
        }

        /// <summary>
        /// Enter opens the sub-directory.
        /// </summary>
        private void directoryList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                openSelectedDirectory();
            }
        }

        /// <summary>
        /// Read-only parameters are not edited.
        /// </summary>
        private void parameterGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            e.Cancel = (((CTV4Parameter)e.Row.Item).treeItemFlags & TTreeItemFlags.TI_READ_ONLY) != 0;
        }

        /// <summary>
        /// Fills the recent files when the file menu opens; they open while no device is connected.
        /// </summary>
        private void fileMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != m_ctrlFileMenuItem)
            {
                return;
            }
            m_ctrlRecentFilesMenuItem.Items.Clear();
            foreach (string l_strFile in CRecentFileList.files)
            {
                MenuItem l_item = new MenuItem() { Header = l_strFile.Replace("_", "__"), Tag = l_strFile };
                l_item.Click += recentFileMenuItem_Click;
                m_ctrlRecentFilesMenuItem.Items.Add(l_item);
            }
            m_ctrlRecentFilesMenuItem.IsEnabled = m_ctrlRecentFilesMenuItem.Items.Count > 0 && !CProgramm.applicationControlManager.isDeviceConnectionOpen;
        }

        /// <summary>
        /// Loads a recent file and puts it at the top of the list.
        /// </summary>
        private void recentFileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CProgramm.openFile((string)((MenuItem)sender).Tag);
        }

        /// <summary>
        /// Goes online or offline, reads from or writes to the device; the manager shows the
        /// device's errors, anything else is reported here.
        /// </summary>
        private void deviceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CApplicationControlManager l_manager = CProgramm.applicationControlManager;
            try
            {
                if (sender == m_ctrlGoOnlineMenuItem)
                {
                    l_manager.goOnline();
                }
                else if (sender == m_ctrlGoOfflineMenuItem)
                {
                    l_manager.goOffline();
                }
                else if (sender == m_ctrlReadFromDeviceMenuItem)
                {
                    l_manager.readFromDevice();
                }
                else
                {
                    l_manager.writeToDevice();
                }
            }
            catch (Exception l_exception)
            {
                CHandledExceptionDlg.show(l_exception);
            }
        }

        /// <summary>
        /// Closes the window and with it the program.
        /// </summary>
        private void exitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
