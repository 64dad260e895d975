/*
 * Prints the whole tree from the root of the current tree table, and registers print as the
 * manager's directory-print callback, which takes a tree node and project data. Printing is
 * enabled only while no device connection is open. Connection changes make WPF query all commands
 * again on the UI thread.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows.Input;

    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.CoreObjects;
    using IXRIRIO.TrovisView4Logic;
    using IXRIRIO.TroFileManager;
    using IXRIRIO.TV4DatabasePrinter;
    
    /// <summary>
    /// Implements command for printing
    /// </summary>
    public class CPrintCommand : RoutedUICommand {
        /// <summary>
        /// static contructor
        /// sets callback
        /// </summary>
        static CPrintCommand() {            
            // Set once for the type, before the first instance is made or a static member is used.
            CProgramm.applicationControlManager.printDirectoryCallback = print;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CPrintCommand() {
            CProgramm.applicationControlManager.isDeviceConnectionOpenChangedEvent +=
                new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent);
        }
               
        /// <summary>
        /// isDeviceConnectionOpenChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_isDeviceConnectionOpenChangedEvent(object sender, EventArgs e) {
            // The call is queued with beginInvoke, so the background thread continues at once and
            // the requery happens later on the UI thread.
            if (CProgramm.applicationControlManager.invokeObject.isInvokeRequired) {
                CProgramm.applicationControlManager.invokeObject.beginInvoke(
                    new EventHandler(applicationControlManager_isDeviceConnectionOpenChangedEvent), new object[] { sender, e });
                return;
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// canExecute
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
            CProgramm.applicationControlManager.printDirectory(CProgramm.database.currentTreeTable.rootNode);
        }

        private static void print(IBaseDirectoryTreeNode a_directoryTreeNode, CTroProjectData a_projectData) {
            CTV4DatabasePrinter l_printer = new CTV4DatabasePrinter();
            // Before printing, unsaved changes stamp the manager's project data with the current
            // time as the last modification.
            if (CProgramm.applicationControlManager.isModified()) {
                CProgramm.applicationControlManager.projectData.lastModifiedTime = DateTime.Now;
            }
            // Node images come from the shared parameter image provider, and TPrintOptions.NONE is
            // passed as the options.
            l_printer.print(a_directoryTreeNode, a_projectData, CTV4ParameterImageProvider.imgProvider, TPrintOptions.NONE);
        }
    }
}
