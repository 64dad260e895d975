/*
 * Reloads factory defaults through the manager after the user confirms, and only while no device
 * connection is open. Connection changes are turned into CanExecuteChanged on the UI thread so
 * bound controls update.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows.Input;

    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Implements the load defaults command
    /// </summary>
    public class CLoadDefaultsCommand : ICommand {
        /// <summary>
        /// constructor
        /// </summary>
        public CLoadDefaultsCommand() {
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
                    // With the synchronous invoke, the background thread waits until the UI thread
                    // has raised the event, then returns so the event is not raised twice.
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
            // Several commands in this namespace read the same connection flag, so they enable and
            // disable together.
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
            // The question offers OK and Cancel with OK as the default; any result other than OK
            // leaves the data untouched.
            if(CMessageBox.Show(CGUIResourceManager.resourceManager.getString("strLoadFactoryDefaults"),
                CGUIResourceManager.resourceManager.getString("strLoadFactoryDefaultsDesc"),
                CProgramm.database.applicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != MessageBoxResultEx.OK) {
                return;
            }

            // This line is reached only after explicit confirmation, so this command never loads
            // defaults without asking.
            CProgramm.applicationControlManager.loadDefaults();
        }
    }
}
