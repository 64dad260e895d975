/*
 * Enables the addressing command only while no device connection is open, and opens the addressing
 * dialog through the shared application control manager. The constructor subscribes to the
 * manager's connection-state event. That handler raises CanExecuteChanged on the UI thread so
 * bound controls query CanExecute again.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows;
    using System.Windows.Input;

    using IXRIRIO.TrovisView4Logic;
    using IXRIRIO.TrovisLogic.Database;
    using IXRIRIO.CoreObjects;
    using IXRIRIO.TV4Interfaces;

    /// <summary>
    /// Summary description for CAddressingCommand.
    /// </summary>
    public class CAddressingCommand : ICommand {
        /// <summary>
        /// constructor
        /// </summary>
        public CAddressingCommand() {
            CProgramm.applicationControlManager.isDeviceConnectionOpenChangedEvent +=
              new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent);
        }

        /// <summary>
        /// isDeviceConnectionOpenChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_isDeviceConnectionOpenChangedEvent(object sender, EventArgs e) {
            // With no subscribers the event is neither marshalled nor raised.
            if(CanExecuteChanged != null) {
                // Off the UI thread the handler queues itself through beginInvoke with the same
                // arguments and returns at once without waiting, so the event fires later on the
                // UI thread.
                if(CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
                    CProgramm.applicationControlManager.invokeObject.beginInvoke(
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
            // Both arguments are passed as null; the manager starts the dialog, not this command.
            CProgramm.applicationControlManager.beginShowAddressingDialog(null, null);
        }
    }
}
