using System;
using System.Windows;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Reports a caught exception to the user: its message and, below, its details.
    /// </summary>
    public static class CHandledExceptionDlg
    {
        /// <summary>
        /// Shows the exception in a modal box owned by the main window.
        /// </summary>
        public static void show(Exception a_exception)
        {
            Window l_owner = Application.Current == null ? null : Application.Current.MainWindow;
            string l_strText = a_exception.Message + Environment.NewLine + Environment.NewLine + a_exception;
            string l_strCaption = CGUIResourceManager.getText("strErrorTitle");
            if (l_owner != null && l_owner.IsVisible)
            {
                MessageBox.Show(l_owner, l_strText, l_strCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(l_strText, l_strCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
