/*
 * Prints what is shown for the current directory: either the directory itself or the content
 * produced by its view method. The static constructor registers printViewContent as the manager's
 * callback, and Execute only passes the current directory to the manager. Instances follow the
 * device connection state and raise CanExecuteChanged on the UI thread.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows;
    using System.Windows.Input;
    
    using IXRIRIO.CoreObjects;
    using IXRIRIO.TrovisView4Logic;
    using IXRIRIO.TV4DatabasePrinter;
    
    /// <summary>
    /// Command to print the view content
    /// </summary>
    public class CPrintViewContentCommand : ICommand {
        /// <summary>
        /// static constructor
        /// sets the callback 
        /// </summary>
        static CPrintViewContentCommand() {            
            CProgramm.applicationControlManager.printViewContentCallback = printViewContent;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CPrintViewContentCommand() {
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
                    // The synchronous invoke is followed by a return, so the event is raised
                    // exactly once and on the UI thread.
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
            CProgramm.applicationControlManager.printViewContent(CProgramm.applicationControlManager.currentDirectory);
        }

        /// <summary>
        /// printViewContent
        /// </summary>
        /// <param name="a_directoryTreeNode"></param>
        private static void printViewContent(IBaseDirectoryTreeNode a_directoryTreeNode) {
            // Precondition: the node's directory item is a CTV4Directory; any other type makes
            // this cast throw.
            CTV4Directory l_dir = (CTV4Directory)a_directoryTreeNode.treeItemDirectory;
            // Directories with the hasSIF flag are printed directly from their data; all others
            // are rendered first and printed as a visual element.
            if (l_dir.hasSIF) {
                CTV4DatabasePrinter l_printer = new CTV4DatabasePrinter();
                l_printer.print(l_dir, CProgramm.database, TPrintOptions.NONE);
            } else {
                FrameworkElement l_viewContent = null;
                // The public method named view is looked up by reflection on the directory's
                // runtime type.
                System.Reflection.MethodInfo l_viewFunction = l_dir.GetType().GetMethod("view");
                CBaseViewContentPresenter presenter = new CBaseViewContentPresenter();
                // The database is set first, then the view function runs, and the content is read
                // only afterwards.
                presenter.setDatabase(l_dir.database);
                presenter.executeViewFunction(l_viewFunction, l_dir);
                l_viewContent = presenter.getContent();
                // When the view yields no content, nothing is printed and no error is shown.
                if (l_viewContent != null) {
                    CTV4DatabasePrinter l_printer = new CTV4DatabasePrinter();
                    l_printer.print(l_viewContent, CProgramm.database, TPrintOptions.NONE);
                }
            }            
        }
    }
}
