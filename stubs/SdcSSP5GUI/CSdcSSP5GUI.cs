// Stand-in: the SSP protocol GUI plug-in SdcSSP5GUI (Protocol gui="IXRIRIO.SdcSSP5GUI.CSdcSSP5GUI,
// SdcSSP5GUI" of the Trovis 6495 and 5007 modules), which is not part of this program. It has no
// dialogs; its connection is CSSPConnection with the simulated device.
using System;
using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.SbcSCSClient;
using IXRIRIO.SdcBaseGUI;

namespace IXRIRIO.SdcSSP5GUI
{
    /// <summary>
    /// SSP protocol plug-in: sets up the connection to the simulated SSP device.
    /// </summary>
    public class CSdcSSP5GUI : ISdcBaseGUI, IDisposable
    {
        private CSSPConnection m_connection;
        private string m_strLanguage = "en";

        public IRemoteClientConnection remoteClientConnection
        {
            get { return m_connection; }
        }

        public string language
        {
            get { return m_strLanguage; }
            set
            {
                m_strLanguage = value;
                if (m_connection != null)
                {
                    m_connection.language = value;
                }
            }
        }

        /// <summary>
        /// Sets up a new connection; the stand-in has no server to choose.
        /// </summary>
        public void showServerDialog(bool a_bShowAlways)
        {
            Dispose();
            m_connection = new CSSPConnection();
            m_connection.connectToServer(null);
            m_connection.language = m_strLanguage;
        }

        public void showServerDialog(bool a_bShowAlways, string a_strLocalStartReg)
        {
            showServerDialog(a_bShowAlways);
        }

        public string serverDialogName
        {
            get { return null; }
        }

        public void setCommunicationParameters(SortedList<string, string> a_communicationParameters)
        {
            if (m_connection != null)
            {
                m_connection.setCommunicationParameters(a_communicationParameters);
            }
        }

        public string getCommunicationParameter(string a_strParameterName)
        {
            return m_connection != null ? m_connection.getCommunicationParameter(a_strParameterName) : "";
        }

        public IList<string> getCommunicationParameterNames()
        {
            return m_connection != null ? m_connection.getCommunicationParameterNames() : new List<string>();
        }

        public bool hasConnectionDialog
        {
            get { return false; }
        }

        public string connectionDialogName
        {
            get { return null; }
        }

        public void showConnectionDialog()
        {
            throw new NotSupportedException("The SSP stand-in has no connection dialog.");
        }

        public bool hasAddressingDialog
        {
            get { return false; }
        }

        public string addressingDialogName
        {
            get { return null; }
        }

        public string showAddressingDialog(string a_strCurrentAddress)
        {
            throw new NotSupportedException("The SSP stand-in has no addressing dialog.");
        }

        public string[] otherDialogNames
        {
            get { return new string[0]; }
        }

        public void showOtherDeviceDialog(int a_nIndex)
        {
            throw new ArgumentOutOfRangeException("a_nIndex", "The SSP stand-in has no other dialogs.");
        }

        public string getParameterErrorText(CReadWriteParameter a_readWriteParameter)
        {
            return a_readWriteParameter.errorEnum == RWParameterErrorEnum.Unknown ? a_readWriteParameter.errorText : getParameterErrorEnumText(a_readWriteParameter.errorEnum);
        }

        /// <summary>
        /// "" for success, otherwise the error's name.
        /// </summary>
        public string getParameterErrorEnumText(RWParameterErrorEnum a_error)
        {
            return a_error == RWParameterErrorEnum.Ok ? "" : "SSP: " + a_error;
        }

        /// <summary>
        /// Disconnects and drops the connection.
        /// </summary>
        public void Dispose()
        {
            if (m_connection != null)
            {
                m_connection.disconnectFromServer();
                m_connection = null;
            }
        }
    }
}
