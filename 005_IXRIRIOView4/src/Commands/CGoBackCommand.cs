namespace IXRIRIO.View4.Commands {
    using System.Windows.Input;
    
    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Implements the go back button
    /// </summary>
    public class CGoBackCommand : RoutedUICommand {
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void canExecute(object sender, CanExecuteRoutedEventArgs e) {
            // The state comes from the manager's navigation history; WPF queries it again on
            // requery.
            e.CanExecute = CProgramm.applicationControlManager.isGoBackPossible;
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public static void execute(object parameter) {
            // Static handler; the parameter is ignored.
            CProgramm.applicationControlManager.goBack();         
        }
    }
}
