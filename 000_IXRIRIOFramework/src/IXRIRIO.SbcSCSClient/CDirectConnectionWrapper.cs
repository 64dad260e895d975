using System;
using System.Collections.Generic;
using System.Linq;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CoreSCS;
using IXRIRIO.GenericSCM2;

namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// Direct connection: the communication module runs in this process and is called directly,
    /// so it works on the caller's own CReadWriteParameter objects. The module is created through
    /// CCoreSCS when it is first needed (at the latest on connectToDevice); the connection,
    /// language and communication parameters set before that are kept and handed to it then.
    /// </summary>
    public class CDirectConnectionWrapper : IRemoteClientConnection, IDisposable
    {
        private string m_strScmTypeName;
        private ISCM m_scm;
        private string m_strConnection;
        private string m_strLanguage;
        private SortedList<string, string> m_communicationParameters = new SortedList<string, string>();

        /// <summary>
        /// a_provider names the serializer of the SCS messages; calls in process need none.
        /// </summary>
        public CDirectConnectionWrapper(DirectConnectionProvider a_provider)
        {
        }

        // The in-process server asks for no password.
#pragma warning disable CS0067
        public event RequestPasswordDelegate requestPasswordEvent;
#pragma warning restore CS0067

        public bool isServerConnected { get; private set; }

        /// <summary>
        /// Starts the session with the in-process server; a_args are not used.
        /// </summary>
        public void connectToServer(object[] a_args)
        {
            isServerConnected = true;
        }

        /// <summary>
        /// Ends the session: the hosted module is disposed, which disconnects its device.
        /// </summary>
        public void disconnectFromServer()
        {
            if (m_scm is IDisposable)
            {
                ((IDisposable)m_scm).Dispose();
            }
            m_scm = null;
            isServerConnected = false;
        }

        public void Dispose()
        {
            disconnectFromServer();
        }

        public void setScmTypeName(string a_strTypeName)
        {
            m_strScmTypeName = a_strTypeName;
        }

        /// <summary>
        /// The hosted module, created with the kept settings on first use.
        /// </summary>
        private ISCM scm
        {
            get
            {
                if (m_scm == null)
                {
                    if (!isServerConnected || m_strScmTypeName == null)
                    {
                        throw new InvalidOperationException("The connection has no server session or no module type name.");
                    }
                    ISCM l_scm = CCoreSCS.createScm(m_strScmTypeName);
                    if (m_strLanguage != null)
                    {
                        l_scm.language = m_strLanguage;
                    }
                    if (m_strConnection != null)
                    {
                        l_scm.connection = m_strConnection;
                    }
                    foreach (KeyValuePair<string, string> l_parameter in m_communicationParameters)
                    {
                        l_scm.setCommunicationParameter(l_parameter.Key, l_parameter.Value);
                    }
                    m_scm = l_scm;
                }
                return m_scm;
            }
        }

        public string connection
        {
            get { return m_scm != null ? m_scm.connection : m_strConnection; }
            set
            {
                m_strConnection = value;
                if (m_scm != null)
                {
                    m_scm.connection = value;
                }
            }
        }

        public string language
        {
            get { return m_strLanguage; }
            set
            {
                m_strLanguage = value;
                if (m_scm != null)
                {
                    m_scm.language = value;
                }
            }
        }

        /// <summary>
        /// Keeps the values (a later value of a name replaces the earlier one) and hands them to
        /// the module if it exists.
        /// </summary>
        public void setCommunicationParameters(SortedList<string, string> a_communicationParameters)
        {
            foreach (KeyValuePair<string, string> l_parameter in a_communicationParameters)
            {
                m_communicationParameters[l_parameter.Key] = l_parameter.Value;
                if (m_scm != null)
                {
                    m_scm.setCommunicationParameter(l_parameter.Key, l_parameter.Value);
                }
            }
        }

        /// <summary>
        /// The module's value, or the kept value ("" if none) while there is no module.
        /// </summary>
        public string getCommunicationParameter(string a_strParameterName)
        {
            if (m_scm != null)
            {
                return m_scm.getCommunicationParameter(a_strParameterName);
            }
            string l_strValue;
            return m_communicationParameters.TryGetValue(a_strParameterName, out l_strValue) ? l_strValue : "";
        }

        public IList<string> getCommunicationParameterNames()
        {
            return m_scm != null ? m_scm.getCommunicationParameterNames() : m_communicationParameters.Keys.ToList();
        }

        public IList<CConnectionInfo> getPossibleConnections()
        {
            return scm.getPossibleConnections();
        }

        public void connectToDevice()
        {
            scm.connectToDevice();
        }

        public void disconnectFromDevice()
        {
            if (m_scm != null)
            {
                m_scm.disconnectFromDevice();
            }
        }

        public void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate)
        {
            scm.readParametersFromDeviceAsync(a_strActionName, a_parameterList, a_progressDelegate);
        }

        public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate)
        {
            scm.writeParametersToDeviceAsync(a_strActionName, a_parameterList, a_progressDelegate);
        }

        public void readParametersCyclic(IList<CReadWriteParameter> a_parameterList)
        {
            scm.readParametersCyclic(a_parameterList);
        }
    }
}
