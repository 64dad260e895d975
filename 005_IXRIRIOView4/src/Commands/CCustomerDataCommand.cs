namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows;
    using System.Windows.Input;
    
    using IXRIRIO.TrovisView4Logic;
    
    /// <summary>
    /// Command for exevution the customer data dialog
    /// </summary>
    public class CCustomerDataCommand : ICommand {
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
            // Modal dialog owned by the main window; always available.
            CCustomerDataDlg l_customerDataDlg = new CCustomerDataDlg(CProgramm.applicationControlManager);
            l_customerDataDlg.Owner = Application.Current.MainWindow;
            l_customerDataDlg.ShowDialog();
        }
    }
}
