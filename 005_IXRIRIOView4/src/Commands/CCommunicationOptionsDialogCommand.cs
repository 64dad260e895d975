/*
 * Opens the communication options dialog, modal and owned by the main window, and allows it only
 * while no device connection is open. A subscription made in the constructor turns each change of
 * the manager's connection state into CanExecuteChanged. Buttons bound to this command therefore
 * enable or disable themselves.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Command for openig CCommunicationOptionsDialog
    /// </summary>
    public class CCommunicationOptionsDialogCommand : ICommand {
        /// <summary>
        /// constructor
        /// </summary>
        public CCommunicationOptionsDialogCommand() {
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
                // Off the UI thread the handler re-runs itself there through the synchronous
                // invoke, so the calling thread waits until listeners have been notified. It then
                // returns, so the event is not raised a second time.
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
            // Example: with a connection open this returns false and the dialog cannot be opened.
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
            CCommunicationOptionsDlg l_communicationOptionsDlg = new CCommunicationOptionsDlg(CProgramm.applicationControlManager);
            l_communicationOptionsDlg.Owner = Application.Current.MainWindow;
            l_communicationOptionsDlg.ShowDialog();
        }
    }
}
