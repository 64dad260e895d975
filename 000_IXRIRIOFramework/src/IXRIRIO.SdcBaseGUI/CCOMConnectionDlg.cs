using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.SbcSCSClient;

namespace IXRIRIO.SdcBaseGUI
{
    /// <summary>
    /// Serial connection dialog: the user picks one of the given connections and a baud rate; on
    /// OK the chosen connection is set on the remote connection.
    /// </summary>
    public class CCOMConnectionDlg : System.Windows.Window
    {
        private IRemoteClientConnection m_connection;
        private List<string> m_connections = new List<string>();
        private ComboBox m_ctrlConnection = new ComboBox();
        private ComboBox m_ctrlBaudRate = new ComboBox();

        /// <summary>
        /// Offers the first a_nShowCount connections (all if it is not positive) and, if
        /// a_bDetectAvailable, only those the connection's module reports as present.
        /// a_reserved is not used; callers pass null.
        /// </summary>
        public CCOMConnectionDlg(IRemoteClientConnection a_connection, CWPFLanguageResourceManager a_rm, string[] a_strConnections,
            string[] a_strConnectionsDisplayName, int a_nShowCount, bool a_bDetectAvailable, string[] a_strBaudRates,
            int a_nBaudRateIndex, object a_reserved)
        {
            m_connection = a_connection;
            HashSet<string> l_present = a_bDetectAvailable
                ? new HashSet<string>(a_connection.getPossibleConnections().Select(c => c.connection)) : null;
            int l_nCount = a_nShowCount > 0 ? Math.Min(a_nShowCount, a_strConnections.Length) : a_strConnections.Length;
            for (int i = 0; i < l_nCount; i++)
            {
                if (l_present == null || l_present.Contains(a_strConnections[i]))
                {
                    m_connections.Add(a_strConnections[i]);
                    m_ctrlConnection.Items.Add(a_strConnectionsDisplayName[i]);
                }
            }
            m_ctrlConnection.SelectedIndex = m_connections.IndexOf(a_connection.connection);
            foreach (string l_strBaudRate in a_strBaudRates)
            {
                m_ctrlBaudRate.Items.Add(l_strBaudRate);
            }
            m_ctrlBaudRate.SelectedIndex = a_nBaudRateIndex;
            CDialogLayout.setContent(this, a_rm.getString("CCOMConnectionForm"), a_rm.getString("strCancel"), onOK,
                CDialogLayout.row(a_rm.getString("strConnection"), m_ctrlConnection),
                CDialogLayout.row(a_rm.getString("strBaudRate"), m_ctrlBaudRate));
        }

        /// <summary>
        /// The chosen baud rate.
        /// </summary>
        public string baudRate
        {
            get { return (string)m_ctrlBaudRate.SelectedItem; }
        }

        /// <summary>
        /// Closes with OK; without a chosen connection the connection stays unspecified.
        /// </summary>
        private void onOK()
        {
            if (m_ctrlConnection.SelectedIndex >= 0)
            {
                m_connection.connection = m_connections[m_ctrlConnection.SelectedIndex];
            }
            DialogResult = true;
        }
    }
}
