using System;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.SdcBaseGUI
{
    /// <summary>
    /// Server dialog: whether the SCS server runs on this computer or on another, its address
    /// and its port.
    /// </summary>
    public class CServerDlg : System.Windows.Window
    {
        /// <summary>
        /// Stored in the registry as a number; a missing value means LocalServer.
        /// </summary>
        public enum TConnectionMethod
        {
            LocalServer = 0,
            RemoteServer
        }

        private ComboBox m_ctrlMethod = new ComboBox();
        private TextBox m_ctrlAddress = new TextBox();
        private TextBox m_ctrlPort = new TextBox();
        private int m_nPort;

        public CServerDlg(CWPFLanguageResourceManager a_rm)
        {
            m_ctrlMethod.Items.Add(a_rm.getString("strLocalServer"));
            m_ctrlMethod.Items.Add(a_rm.getString("strRemoteServer"));
            // The address is entered for a server on another computer only.
            m_ctrlMethod.SelectionChanged += (s, e) => m_ctrlAddress.IsEnabled = (connectionMethod == TConnectionMethod.RemoteServer);
            CDialogLayout.setContent(this, a_rm.getString("CServerForm"), a_rm.getString("strCancel"), onOK,
                CDialogLayout.row(a_rm.getString("strConnectionMethod"), m_ctrlMethod),
                CDialogLayout.row(a_rm.getString("strServerAddress"), m_ctrlAddress),
                CDialogLayout.row(a_rm.getString("strServerPort"), m_ctrlPort));
        }

        public TConnectionMethod connectionMethod
        {
            get { return (TConnectionMethod)Math.Max(0, m_ctrlMethod.SelectedIndex); }
            set { m_ctrlMethod.SelectedIndex = (int)value; }
        }

        public string serverAddress
        {
            get { return m_ctrlAddress.Text; }
            set { m_ctrlAddress.Text = value; }
        }

        public int serverPort
        {
            get { return m_nPort; }
            set
            {
                m_nPort = value;
                m_ctrlPort.Text = value.ToString();
            }
        }

        /// <summary>
        /// Closes with OK only if the port is a number.
        /// </summary>
        private void onOK()
        {
            if (int.TryParse(m_ctrlPort.Text, out m_nPort))
            {
                DialogResult = true;
            }
            else
            {
                m_ctrlPort.Focus();
            }
        }
    }
}
