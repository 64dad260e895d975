namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows.Input;
    
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Command for executing Menu commands
    /// </summary>
    public class CMENUEntryExecuteCommand : ICommand {
        /// <summary>
        /// index
        /// </summary>
        private int m_nIndex;
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_nIndex"></param>
        public CMENUEntryExecuteCommand(int a_nIndex) {
            // The index is passed on unchanged to the manager when the command runs.
            m_nIndex = a_nIndex;
        }
        
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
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
            // The command is always enabled; the index must be one the manager knows.
            CProgramm.applicationControlManager.executeMENUEntryFunction(m_nIndex);
        }        
    }
}
