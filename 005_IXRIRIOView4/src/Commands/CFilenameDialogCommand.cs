using System;
using System.Windows;
using System.Windows.Input;

using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4.Commands {
    /// <summary>
    /// Filename of the current file dialog Command
    /// </summary>
    public class CFilenameDialogCommand : ICommand {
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
            // Modal dialog for the current file name, owned by the main window.
            CFileNameDlg l_filenameDlg = new CFileNameDlg(CProgramm.applicationControlManager);
            l_filenameDlg.Owner = Application.Current.MainWindow;
            l_filenameDlg.ShowDialog();
        }
    }
}
