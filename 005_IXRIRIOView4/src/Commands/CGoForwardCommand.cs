namespace IXRIRIO.View4.Commands {
    using System.Windows.Input;
    
    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Implements the go forward button
    /// </summary>
    public class CGoForwardCommand : RoutedUICommand {
        /// <summary>
        /// Can execute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void canExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled only when the manager's history has a forward entry.
            e.CanExecute = CProgramm.applicationControlManager.isGoForwardPossible;
        }

        /// <summary>
        /// execte
        /// </summary>
        /// <param name="parameter"></param>
        public static void execute(object parameter) {
            // The parameter is not used; the manager moves forward in its own history.
            CProgramm.applicationControlManager.goForeward();           
        }
    }
}
