namespace IXRIRIO.View4.Commands {
    using System.Windows.Input;
    
    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Implements the new file command
    /// </summary>
    public class CNewFileCommand : RoutedUICommand {
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void canExecute(object sender, CanExecuteRoutedEventArgs e) {
            // A new file can be started at any time, even while a device is connected.
            e.CanExecute = true;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public static void execute(object parameter) {
            CProgramm.applicationControlManager.newFile();
        }
    }
}
