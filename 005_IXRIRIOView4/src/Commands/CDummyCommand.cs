namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows.Input;
    
    /// <summary>
    /// Implements the dummy command
    /// </summary>
    public class CDummyCommand : ICommand {
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            // Always disabled, so a control bound to it stays greyed out and Execute is never
            // triggered by the UI.
            return false;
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
        }
    }
}
