/*
 * Moves the view from the current directory to its parent in the tree. CanExecute depends only on
 * the manager's current directory, so each directory change raises CanExecuteChanged directly,
 * without thread marshalling.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows.Input;
    
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Command to go up to the parent directory
    /// </summary>
    public class CFolderUpCommand : ICommand {
        /// <summary>
        /// constructor
        /// </summary>
        public CFolderUpCommand() {
            CProgramm.applicationControlManager.currentDirectoryChangedEvent += new EventHandler(applicationControlManager_currentDirectoryChangedEvent);
        }

        /// <summary>
        /// currentDirectoryChangedEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void applicationControlManager_currentDirectoryChangedEvent(object sender, EventArgs e) {
            if(CanExecuteChanged != null) {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            // The command is disabled when no directory is open and when the current directory is
            // the root node of the current tree table, so it is enabled only below the root.
            if(CProgramm.applicationControlManager.currentDirectory == null) {
                return false;
            }
            if(CProgramm.applicationControlManager.currentDirectory == CProgramm.database.currentTreeTable.rootNode) {
                return false;
            }
            return true;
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
            // Precondition: a current directory exists, as CanExecute ensures; its parent node is
            // the one opened.
            CProgramm.applicationControlManager.openDirectory(
                CProgramm.applicationControlManager.currentDirectory.parentDirectoryTreeNode);
        }
    }
}
