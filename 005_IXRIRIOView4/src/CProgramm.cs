using System;
using System.Collections.Generic;
using System.Configuration;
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
        /// The add-ons of the program, started with the first project.
        /// </summary>
        public static readonly CAddOnManager addOnManager = new CAddOnManager();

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
            if (!(a_args.Length > 0 && openFile(a_args[0])) && !startNewFile())
            {
                return;
            }

            startAddOns();

            CMainWindow l_window = new CMainWindow();
            l_application.MainWindow = l_window;
            l_application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            l_application.Run(l_window);
        }

        /// <summary>
        /// Starts the add-ons named in the settings with the database and the program's settings,
        /// and hands them each new project's database.
        /// </summary>
        private static void startAddOns()
        {
            Dictionary<string, string> l_settings = new Dictionary<string, string>();
            foreach (SettingsProperty l_property in Properties.Settings.Default.Properties)
            {
                l_settings[l_property.Name] = Convert.ToString(Properties.Settings.Default[l_property.Name], CultureInfo.InvariantCulture);
            }
            addOnManager.startAddOns(Properties.Settings.Default.addOns.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
                applicationControlManager, l_settings);
        }

        /// <summary>
        /// The start's new project; false when the user chose none or it failed (after telling why).
        /// </summary>
        private static bool startNewFile()
        {
            try
            {
                return applicationControlManager.newFile();
            }
            catch (Exception l_exception)
            {
                CHandledExceptionDlg.show(l_exception);
                return false;
            }
        }

        /// <summary>
        /// Loads a project file and puts it at the top of the recent files; false (after telling
        /// why) when it cannot be loaded.
        /// </summary>
        internal static bool openFile(string a_strFileName)
        {
            try
            {
                if (applicationControlManager.loadFile(a_strFileName))
                {
                    CRecentFileList.openFile(a_strFileName);
                    return true;
                }
                return false;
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
