/*
 * Opens one of three help targets, selected by an index into a table of resource keys whose
 * strings are resolved in the current GUI language. Indices 0 and 1 name files next to the
 * executable and are enabled only when that file exists; index 2 is handed to the shell unchanged.
 * A language change raises CanExecuteChanged because the resolved file name can differ per
 * language.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Input;

    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;

    /// <summary>
    /// Implements the Help command
    /// </summary>
    public class CHelpCommand : ICommand {
        /// <summary>
        /// Index of the help resource string in HELP_STRINGS
        /// </summary>
        private int m_nHelpUriString;
        /// <summary>
        /// Order matters: entries below index 2 are file names relative to the program folder, and
        /// the entry at index 2 is used unchanged.
        /// </summary>
        private readonly string[] HELP_STRINGS = { "strHelpFileName", "strHelpFileName2", "strHelpLinkName" };

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_nHelpURIString"></param>
        public CHelpCommand(int a_nHelpURIString) {
            CGUIResourceManager.resourceManager.languageChangedEvent += new EventHandler(resourceManager_languageChangedEvent);
            m_nHelpUriString = a_nHelpURIString;
        }

        /// <summary>
        /// languageChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resourceManager_languageChangedEvent(object sender, EventArgs e) {
            if (CanExecuteChanged != null) {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            try {
                // Example: index 2 is enabled without any check, while index 0 is enabled only if
                // the file named by its resource string exists beside the executable.
                if (m_nHelpUriString >= 2) {
                    return true;
                }
                string strPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                return File.Exists(Path.Combine(strPath, CGUIResourceManager.resourceManager.getString(HELP_STRINGS[m_nHelpUriString])));
            } catch (Exception) {
                // Any exception during the check disables the command instead of propagating.
                return false;
            }
        }

        /// <summary>
        /// CanExecuteChanged
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter) {
            try {
                string strPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                string strHelpFile = CGUIResourceManager.resourceManager.getString(HELP_STRINGS[m_nHelpUriString]);
                if (m_nHelpUriString < 2) {
                    strHelpFile = Path.Combine(strPath, strHelpFile);
                }
                using Process p = new Process();
                ProcessStartInfo pInfo = new ProcessStartInfo(strHelpFile);
                // Shell execution lets the operating system open the target with its associated
                // program rather than starting it as an executable.
                pInfo.UseShellExecute = true;
                p.StartInfo = pInfo;
                p.Start();
            } catch (Exception ex) {
                CMessageBox.Show(ex.Message, CProgramm.database.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
