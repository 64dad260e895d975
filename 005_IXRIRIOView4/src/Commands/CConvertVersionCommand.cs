/*
 * Lets the user convert the loaded data to another version, chosen from those the database's
 * version table reports as compatible. The compatible version numbers are cached in a list that is
 * rebuilt at construction and on every version change. An empty list disables the command, and so
 * does an open device connection. Both manager events end in CanExecuteChanged, marshalled to the
 * UI thread, so bound controls query the state again.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;

using IXRIRIO.TrovisView4Logic;
using IXRIRIO.View4ModuleChooser;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.View4.Commands {
    /// <summary>
    /// Command to convert the current version to another version
    /// </summary>
    public class CConvertVersionCommand : ICommand {
        /// <summary>
        /// version numbers that can be changed to
        /// </summary>
        private List<int> m_nCompatibleVersionNrs = new List<int>();

        /// <summary>
        /// constructor
        /// </summary>
        public CConvertVersionCommand() {
            CProgramm.applicationControlManager.isDeviceConnectionOpenChangedEvent +=
              new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent);
            CProgramm.applicationControlManager.versionChangedEvent += new EventHandler(applicationControlManager_versionChangedEvent);
            // The list is filled once here so CanExecute is correct before the first version
            // change; if the database is not yet set, the list stays empty and the command stays
            // disabled.
            updateCompatibleList();
        }

        /// <summary>
        /// versionChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_versionChangedEvent(object sender, EventArgs e) {
            // The list is rebuilt before marshalling. When the event arrives off the UI thread, it
            // is rebuilt again when the handler re-enters through invoke, so listeners query a
            // list that matches the current version table.
            updateCompatibleList();                            
            if (CanExecuteChanged != null) {
                if (CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
                    CProgramm.applicationControlManager.invokeObject.invoke(
                        new EventHandler(applicationControlManager_versionChangedEvent), new object[] { sender, e });
                    return;
                }
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// applicationControlManager_isDeviceConnectionOpenChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_isDeviceConnectionOpenChangedEvent(object sender, EventArgs e) {
            if (CanExecuteChanged != null) {
                if (CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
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
            // With no compatible target there is nothing to convert to, so the connection state is
            // not even checked.
            if (m_nCompatibleVersionNrs.Count == 0) {
                return false;
            }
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
                // This is repeated here because Execute can be called without CanExecute being
                // checked first.
                if (m_nCompatibleVersionNrs.Count == 0) {
                    return;
                }

                CChooseModuleDlg l_dlg = new CChooseModuleDlg();
                l_dlg.moduleKey = CProgramm.database.moduleKey;
                l_dlg.showLanguageInfoFooter = false;
                l_dlg.showLanguageSelection = false;
                l_dlg.versionNrsShow = m_nCompatibleVersionNrs;
                l_dlg.Title = CGUIResourceManager.resourceManager.getString("strChooseVersion");
                if (l_dlg.ShowDialog() == true) {
                    bool l_bDummy;
                    // The same variable receives all three out flags, so their values are ignored
                    // and only the chosen version is used.
                    CProgramm.applicationControlManager.convertVersion(l_dlg.version, out l_bDummy, out l_bDummy, out l_bDummy);
                }
            } catch (Exception l_exception) {
                // Any failure from the dialog or the conversion is shown in the handled-exception
                // dialog instead of propagating out of the command.
                CHandledExceptionDlg.show(l_exception);
            }
        }

        /// <summary>
        /// updateCompatibleList
        /// </summary>
        private void updateCompatibleList() {
            if (CProgramm.database == null) {
                return;
            }
            // Example: with three versions in the table of which indices 0 and 2 are compatible,
            // the list becomes the version numbers of entries 0 and 2, in table order.
            m_nCompatibleVersionNrs.Clear();
            for (int i = 0; i < CProgramm.database.versionTable.getVersionCount(); i++) {
                if (CProgramm.database.versionTable.isVersionCompatible(i, false)) {
                    m_nCompatibleVersionNrs.Add(CProgramm.database.versionTable.getVersionNr(i));
                }
            }
        }
    }
}
