/*
 * Lists every saved message box answer in a modal dialog owned by the main window, each shown with
 * a display text for the current database language.
 */
namespace IXRIRIO.View4.Commands {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    
    using IXRIRIO.CommonWPFControls;
    using IXRIRIO.TrovisLogic.Database;
    
    /// <summary>
    /// Command for answering messageboxes that are not shown directly but are queued by settings
    /// </summary>
    public class CAnswerMessageBoxDialogCommand : ICommand {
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
        /// Execut Command
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter) {
            CAnsweredMessageBoxDlg l_dlg = new CAnsweredMessageBoxDlg();
            l_dlg.Icon = Application.Current.MainWindow.Icon;
            l_dlg.Owner = Application.Current.MainWindow;
            List<CAnsweredMessageBoxEntry> l_entries = new List<CAnsweredMessageBoxEntry>();

            // Precondition: the database is a CTrovisDatabase and its provider a
            // CWPFMessageBoxProvider, because the as-cast result is used without a null check.
            CWPFMessageBoxProvider l_provider = ((CTrovisDatabase)CProgramm.database).messageBoxProvider as CWPFMessageBoxProvider;
            l_provider.loadAnswers();
            
            foreach (string strDescText in CMessageBox.getAllSavedAnswers()) {
                string strDisplayText = l_provider.getAnswerDescTranslation(strDescText, CProgramm.database.language);
                // When the provider has no translation for the key, the GUI resource string under
                // the same key is used instead, so each entry gets its display text from one of
                // two sources.
                if (strDisplayText == null) {
                    strDisplayText = CGUIResourceManager.resourceManager.getString(strDescText);
                }
                l_entries.Add(new CAnsweredMessageBoxEntry() { strDescText = strDescText, strDisplayText = strDisplayText });
            }

            // The list is filled completely before it is handed to the dialog, and only then is
            // the dialog shown.
            l_dlg.setAnsweredList(l_entries);

            l_dlg.ShowDialog();
        }
    }
}
