/*
 * Edits the connection settings for a KT device in a WPF window built entirely in code: the
 * transport choice, serial, modem and network fields, the key code and the AES options. Each
 * control is a private field, and a public property reads or writes that control directly, so the
 * caller fills the properties before showing the window and reads them back afterwards. Nothing is
 * checked or converted; text comes back exactly as typed. The caller learns whether the user
 * accepted from DialogResult.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.SdcBaseGUI;

namespace IXRIRIO.Trovis55xxGUIs
{
    /// <summary>
    /// Connection settings of a KT device: the transport (USB, TCP/IP or RS-232) and its
    /// settings, the key code and the encryption. The caller fills and reads the properties.
    /// </summary>
    public class CDeviceConnectionDialog : System.Windows.Window
    {
        /// <summary>
        /// The three transport buttons share the GroupName "Transport", so checking one unchecks
        /// the others. Setting one property to false alone can leave no transport checked.
        /// </summary>
        private RadioButton m_ctrlUsb = new RadioButton { Content = "USB", GroupName = "Transport" };
        private RadioButton m_ctrlTcpip = new RadioButton { Content = "TCP/IP", GroupName = "Transport" };
        private RadioButton m_ctrlRs232 = new RadioButton { Content = "RS-232", GroupName = "Transport" };
        /// <summary>
        /// The combo box is editable, so its Text can hold a port that is not among the SerialPorts
        /// items. Port reads and writes that Text.
        /// </summary>
        private ComboBox m_ctrlPort = new ComboBox { IsEditable = true };
        private CheckBox m_ctrlBaudIs9600 = new CheckBox { Content = "9600 Baud" };
        private TextBox m_ctrlStation = new TextBox();
        private TextBox m_ctrlPhone = new TextBox();
        private TextBox m_ctrlStationModem = new TextBox();
        private CheckBox m_ctrlIsHostname = new CheckBox();
        private TextBox m_ctrlIPAddress = new TextBox();
        private TextBox m_ctrlHostname = new TextBox();
        private TextBox m_ctrlGatewayPort = new TextBox();
        private TextBox m_ctrlKeyCode = new TextBox();
        private TextBox m_ctrlAESKey = new TextBox();
        private CheckBox m_ctrlIsAES256 = new CheckBox { Content = "AES-256" };

        public CDeviceConnectionDialog(CWPFLanguageResourceManager a_rm)
        {
            StackPanel l_transport = new StackPanel { Orientation = Orientation.Horizontal };
            l_transport.Children.Add(m_ctrlUsb);
            l_transport.Children.Add(m_ctrlTcpip);
            l_transport.Children.Add(m_ctrlRs232);
            // The accept action sets DialogResult to true. This closes a window shown with
            // ShowDialog and makes that call return true. The transport buttons are placed first,
            // above the labelled rows; the rows with an empty label hold a checkbox whose own
            // Content names it.
            CDialogLayout.setContent(this, a_rm.getString("CCOMConnectionForm"), a_rm.getString("strCancel"), () => DialogResult = true,
                l_transport,
                CDialogLayout.row(a_rm.getString("strSerialPort"), m_ctrlPort),
                CDialogLayout.row("", m_ctrlBaudIs9600),
                CDialogLayout.row(a_rm.getString("strStation"), m_ctrlStation),
                CDialogLayout.row(a_rm.getString("strPhone"), m_ctrlPhone),
                CDialogLayout.row(a_rm.getString("strStationModem"), m_ctrlStationModem),
                CDialogLayout.row(a_rm.getString("strUseHostname"), m_ctrlIsHostname),
                CDialogLayout.row(a_rm.getString("strIPAddress"), m_ctrlIPAddress),
                CDialogLayout.row(a_rm.getString("strHostname"), m_ctrlHostname),
                CDialogLayout.row(a_rm.getString("strGatewayPort"), m_ctrlGatewayPort),
                CDialogLayout.row(a_rm.getString("strKeyCode"), m_ctrlKeyCode),
                CDialogLayout.row(a_rm.getString("strAESKey"), m_ctrlAESKey),
                CDialogLayout.row("", m_ctrlIsAES256));
        }

        /// <summary>
        /// IsChecked is a nullable bool, so comparing it with true maps both false and null to
        /// false. For example, an indeterminate box reads as false.
        /// </summary>
        public bool Usb { get { return m_ctrlUsb.IsChecked == true; } set { m_ctrlUsb.IsChecked = value; } }
        public bool Tcpip { get { return m_ctrlTcpip.IsChecked == true; } set { m_ctrlTcpip.IsChecked = value; } }
        public bool Rs232 { get { return m_ctrlRs232.IsChecked == true; } set { m_ctrlRs232.IsChecked = value; } }
        public bool BaudIs9600 { get { return m_ctrlBaudIs9600.IsChecked == true; } set { m_ctrlBaudIs9600.IsChecked = value; } }
        public bool IsHostname { get { return m_ctrlIsHostname.IsChecked == true; } set { m_ctrlIsHostname.IsChecked = value; } }
        public bool IsAES256 { get { return m_ctrlIsAES256.IsChecked == true; } set { m_ctrlIsAES256.IsChecked = value; } }

        /// <summary>
        /// The serial port, chosen from SerialPorts or typed in.
        /// </summary>
        public string Port { get { return m_ctrlPort.Text; } set { m_ctrlPort.Text = value; } }
        /// <summary>
        /// These return the raw text of their boxes, with no trimming or parsing. For example, a
        /// GatewayPort of "abc" comes back as "abc".
        /// </summary>
        public string Station { get { return m_ctrlStation.Text; } set { m_ctrlStation.Text = value; } }
        public string Phone { get { return m_ctrlPhone.Text; } set { m_ctrlPhone.Text = value; } }
        public string StationModem { get { return m_ctrlStationModem.Text; } set { m_ctrlStationModem.Text = value; } }
        public string IPAddress { get { return m_ctrlIPAddress.Text; } set { m_ctrlIPAddress.Text = value; } }
        public string Hostname { get { return m_ctrlHostname.Text; } set { m_ctrlHostname.Text = value; } }
        public string GatewayPort { get { return m_ctrlGatewayPort.Text; } set { m_ctrlGatewayPort.Text = value; } }
        public string KeyCode { get { return m_ctrlKeyCode.Text; } set { m_ctrlKeyCode.Text = value; } }
        public string AESKey { get { return m_ctrlAESKey.Text; } set { m_ctrlAESKey.Text = value; } }

        /// <summary>
        /// The ports offered for Port.
        /// </summary>
        public IList<string> SerialPorts
        {
            // Returns null until SerialPorts is set. The cast holds because this class assigns
            // ItemsSource only in the setter below, from an IList<string>.
            get { return (IList<string>)m_ctrlPort.ItemsSource; }
            set
            {
                // Setting the items can clear the typed port, so it is kept.
                string l_strPort = Port;
                m_ctrlPort.ItemsSource = value;
                // Writing the saved text back restores a port that was typed in but is absent from
                // the new list.
                Port = l_strPort;
            }
        }
    }
}
