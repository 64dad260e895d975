using System.Windows.Controls;

namespace IXRIRIO.SdcBaseGUI
{
    /// <summary>
    /// Asks for the password the SCS server requests while connecting.
    /// </summary>
    public class CPasswordDlg : System.Windows.Window
    {
        private PasswordBox m_ctrlPassword = new PasswordBox();

        public CPasswordDlg()
        {
            CDialogLayout.setContent(this, "Password", "Cancel", () => DialogResult = true,
                CDialogLayout.row("Password", m_ctrlPassword));
            m_ctrlPassword.Focus();
        }

        public string password
        {
            get { return m_ctrlPassword.Password; }
        }
    }
}
