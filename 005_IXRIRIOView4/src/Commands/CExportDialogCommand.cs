/*
 * Exports the current tree, starting at its root, to an XML file, and supplies the save-file
 * dialog the manager uses to ask for the target path. The static constructor hands
 * showExportDialog to the manager as a callback before any instance exists. Instances follow the
 * connection state and are disabled while a device connection is open.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    
    using Microsoft.Win32;

    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Command for exporting
    /// </summary>
    public class CExportDialogCommand : ICommand {
        /// <summary>
        /// static constructor
        /// sets callback to the application manager
        /// </summary>
        static CExportDialogCommand() {
            // Runs once, before the first instance is created or a static member is used, so the
            // callback is set when the command is first used.
            CProgramm.applicationControlManager.showExportCallback = showExportDialog;            
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CExportDialogCommand() {
            CProgramm.applicationControlManager.isDeviceConnectionOpenChangedEvent +=
                new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent);
        }

        /// <summary>
        /// isDeviceConnectionOpenChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_isDeviceConnectionOpenChangedEvent(object sender, EventArgs e) {
            if(CanExecuteChanged != null) {
                if(CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
                    CProgramm.applicationControlManager.invokeObject.invoke(
                        new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent), new object[] { sender, e });
                    return;
                }
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            return !CProgramm.applicationControlManager.isDeviceConnectionOpen;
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
                // Any exception from the export is shown as an error message box with the
                // application title instead of escaping the command.
                CProgramm.applicationControlManager.exportFileDialog(CProgramm.database.currentTreeTable.rootNode);
            }
            catch(Exception ex) {
                CMessageBox.Show(ex.Message, CProgramm.database.applicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
             
        }

        private static string showExportDialog() {
            SaveFileDialog l_saveDlg = new SaveFileDialog();
            l_saveDlg.Filter = "*.xml|*.xml";
            l_saveDlg.InitialDirectory = Path.GetDirectoryName(CProgramm.applicationControlManager.fileName);
            // Example: for a current file dir\plant.tro the dialog opens in dir and suggests
            // plant.xml.
            l_saveDlg.FileName = Path.GetFileName(Path.ChangeExtension(CProgramm.applicationControlManager.fileName, ".xml"));
            // Underscores and the ellipsis are stripped from the menu header text, so a header
            // like _Export... becomes Export.
            l_saveDlg.Title = CGUIResourceManager.resourceManager.getString("m_ctrlExportFileMenuItem.Header").Replace("_", "").Replace("...", "");
            if (l_saveDlg.ShowDialog() == true) {
               return l_saveDlg.FileName;
            }
            // Null is returned when the dialog is cancelled.
            return null;
        }        
    }
}
