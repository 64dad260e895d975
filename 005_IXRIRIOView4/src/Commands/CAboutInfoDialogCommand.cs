namespace IXRIRIO.View4.Commands {
    using System;
    using System.Windows;
    using System.Windows.Input;
    
    /// <summary>
    /// Comand to exec the about dialog command
    /// </summary>
    public class CAboutInfoDialogCommand : ICommand {
        /// <summary>
        /// ExecuteChangedEvent
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            return true;
        }

        /// <summary>
        /// execut Command
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter) {
            // The dialog gets the shared control manager and reads its data from there.
            CAboutDlg l_aboutDlg = new CAboutDlg(CProgramm.applicationControlManager);
            // Owner keeps the modal dialog above and centred on the main window; ShowDialog blocks
            // until it closes.
            l_aboutDlg.Owner = Application.Current.MainWindow;
            l_aboutDlg.ShowDialog();
        }
    }
}
