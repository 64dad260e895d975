// Stand-in for the SCS TCP client of the SbcSCSClient library (outside code). The real client talks
// to an SCS server, a separate program that is not part of this repository. 007 reaches this class
// only from connectToExternalServer, which nothing calls (the KT module needs the WPF host, so 007
// connects in process). Built into IXRIRIO.KTSPPGUI; connectToServer fails with a clear message.
using System;
using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;

namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// Plain stand-in of the TCP connection to an SCS server: it never connects.
    /// </summary>
    public class CTCPClientConnection : IRemoteClientConnection
    {
        // No server, so no password is ever asked for.
#pragma warning disable CS0067
        public event RequestPasswordDelegate requestPasswordEvent;
#pragma warning restore CS0067

        public bool isServerConnected
        {
            get { return false; }
        }

        /// <summary>
        /// a_args: server address, port, options.
        /// </summary>
        public void connectToServer(object[] a_args)
        {
            string l_strServer = a_args == null ? "" : " " + string.Join(":", a_args);
            throw new InvalidOperationException("The SCS server" + l_strServer + " cannot be reached: this build has only a stand-in of the SCS TCP client. Use the local (in-process) connection.");
        }

        public void disconnectFromServer()
        {
        }

        public string connection { get; set; }
        public string language { get; set; }

        public void setScmTypeName(string a_strTypeName) { throw notConnected(); }
        public void setCommunicationParameters(SortedList<string, string> a_communicationParameters) { throw notConnected(); }
        public string getCommunicationParameter(string a_strParameterName) { throw notConnected(); }
        public IList<string> getCommunicationParameterNames() { throw notConnected(); }
        public IList<CConnectionInfo> getPossibleConnections() { throw notConnected(); }
        public void connectToDevice() { throw notConnected(); }
        public void disconnectFromDevice() { throw notConnected(); }
        public void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate) { throw notConnected(); }
        public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate) { throw notConnected(); }
        public void readParametersCyclic(IList<CReadWriteParameter> a_parameterList) { throw notConnected(); }

        private static Exception notConnected()
        {
            return new InvalidOperationException("The SCS TCP client stand-in has no server connection.");
        }
    }
}
