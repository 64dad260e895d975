/*
 * Loads a data file chosen in an open-file dialog and records successful loads in the recent file
 * list. As a RoutedUICommand, its enabled state comes from the static canExecute. An instance only
 * asks WPF to query all commands again when the connection state changes. The static constructor
 * also gives loadFile to the manager as the callback for asking the user.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.IO;
    using System.Security;
    using System.Windows;
    using System.Windows.Input;
    
    using Microsoft.Win32;

    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Command for loading files
    /// </summary>
    public class CLoadFileCommand : RoutedUICommand {
        /// <summary>
        /// static constructor
        /// </summary>
        static CLoadFileCommand() {
            // The callback is set as soon as the type is first used, whether through an instance
            // or through its static members.
            CProgramm.applicationControlManager.loadFileAskUserCallback = loadFile;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CLoadFileCommand() {
            CProgramm.applicationControlManager.isDeviceConnectionOpenChangedEvent +=
                new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent);
        }

        /// <summary>
        /// isDeviceConnectionOpenChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_isDeviceConnectionOpenChangedEvent(object sender, EventArgs e) {
            if (CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
                CProgramm.applicationControlManager.invokeObject.beginInvoke(
                    new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent), new object[] { sender, e });
                return;
            }
            // InvalidateRequerySuggested makes WPF call canExecute again for the commands; it runs
            // after an asynchronous beginInvoke, so the background thread does not wait.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void canExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = !CProgramm.applicationControlManager.isDeviceConnectionOpen;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public static void execute(object parameter) {
            // The specific catches must stay before the general one: access, security and I/O
            // errors become plain error messages, and anything else goes to the handled-exception
            // dialog.
            try {
                CProgramm.applicationControlManager.loadFile();
            } catch(UnauthorizedAccessException ex) {
                CMessageBox.Show(ex.Message, CProgramm.database.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } catch(SecurityException ex) {
                CMessageBox.Show(ex.Message, CProgramm.database.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } catch(IOException ex) {
                CMessageBox.Show(ex.Message, CProgramm.database.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } catch (Exception ex) {
                CHandledExceptionDlg.show(ex);
            }
        }

        public static bool loadFile() {
            OpenFileDialog l_openDlg = new OpenFileDialog();
            string l_strFilter = CGUIResourceManager.resourceManager.getString("strLoadTroFilesFilter");
            // The localized filter text is paired with a pattern matching every extension that
            // starts with .tro.
            l_openDlg.Filter = l_strFilter + "|*.tro*";
            if (l_openDlg.ShowDialog() == true) {
                bool bOk = CProgramm.applicationControlManager.loadFile(l_openDlg.FileName);
                // Only a load that reports success is added to the recent files; a cancelled
                // dialog returns false without loading.
                if (bOk)
                    CRecentFileList.openFile(l_openDlg.FileName);
                return bOk;
            }
            return false;
        }       
    }
}
