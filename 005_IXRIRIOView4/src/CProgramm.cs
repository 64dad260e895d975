using System;
using System.Globalization;
using System.Windows;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.View4ModuleChooser;

namespace IXRIRIO.View4
{
    /// <summary>
    /// The program: its start, its one application control manager and the database of the
    /// current project.
    /// </summary>
    public static class CProgramm
    {
        /// <summary>
        /// The application control manager, created once for the whole process before any command.
        /// </summary>
        public static readonly CApplicationControlManager applicationControlManager = new CApplicationControlManager();

        /// <summary>
        /// The database of the current project; after the start never null.
        /// </summary>
        public static CTV4BaseDatabase database
        {
            get { return applicationControlManager.database; }
        }

        /// <summary>
        /// The start: the GUI language in the user's language when the language file has it, the
        /// manager's services, the project (the file given as argument, otherwise a new one of the
        /// module the user chooses; none chosen ends the program), then the main window.
        /// </summary>
        [STAThread]
        public static void Main(string[] a_args)
        {
            ApplicationConfiguration.Initialize();
            // Explicit shutdown until the main window exists: the start's dialogs close no program.
            Application l_application = new Application() { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            l_application.DispatcherUnhandledException += (s, e) =>
            {
                CHandledExceptionDlg.show(e.Exception);
                e.Handled = true;
            };

            string l_strLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (CGUIResourceManager.resourceManager.getLanguages().Contains(l_strLanguage))
            {
                CGUIResourceManager.resourceManager.setLanguage(l_strLanguage);
            }

            applicationControlManager.language = CGUIResourceManager.resourceManager.getLanguage();
            applicationControlManager.messageBoxProvider = new CWPFMessageBoxProvider();
            applicationControlManager.newFileAskUserCallback = askNewFile;
            if (!(a_args.Length > 0 && loadStartFile(a_args[0])) && !applicationControlManager.newFile())
            {
                return;
            }

            CMainWindow l_window = new CMainWindow();
            l_application.MainWindow = l_window;
            l_application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            l_application.Run(l_window);
        }

        /// <summary>
        /// Loads the project file the program was started with; false (after telling why) when it
        /// cannot be loaded.
        /// </summary>
        private static bool loadStartFile(string a_strFileName)
        {
            try
            {
                applicationControlManager.loadFile(a_strFileName);
                CRecentFileList.openFile(a_strFileName);
                return true;
            }
            catch (Exception l_exception)
            {
                CHandledExceptionDlg.show(l_exception);
                return false;
            }
        }

        /// <summary>
        /// The manager's newFile question: module, version and language through CChooseModuleDlg.
        /// The language applies to the program's windows and to the new database.
        /// </summary>
        private static bool askNewFile(out string a_strModuleKey, out int a_nVersionNr)
        {
            CChooseModuleDlg l_dlg = new CChooseModuleDlg();
            Window l_owner = Application.Current.MainWindow;
            if (l_owner != null && l_owner.IsVisible)
            {
                l_dlg.Owner = l_owner;
            }
            if (l_dlg.ShowDialog() != true)
            {
                a_strModuleKey = null;
                a_nVersionNr = 0;
                return false;
            }
            a_strModuleKey = l_dlg.moduleKey;
            a_nVersionNr = l_dlg.version;
            applicationControlManager.language = l_dlg.language;
            CGUIResourceManager.resourceManager.setLanguage(l_dlg.language);
            return true;
        }
    }
}
