using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;

namespace IXRIRIO.SbcSCSClient
{
    /// <summary>
    /// A client's connection to an SCS server and, through it, to the communication module (SCM)
    /// of a device.
    /// </summary>
    public interface IRemoteClientConnection
    {
        /// <summary>
        /// Connects to the server; a_args are the server's address, port and options, or null
        /// for a direct connection.
        /// </summary>
        void connectToServer(object[] a_args);
        void disconnectFromServer();
        bool isServerConnected { get; }
        event RequestPasswordDelegate requestPasswordEvent;

        /// <summary>
        /// Assembly-qualified type name of the communication module; set before connection.
        /// </summary>
        void setScmTypeName(string a_strTypeName);
        string connection { get; set; }
        string language { get; set; }
        void setCommunicationParameters(SortedList<string, string> a_communicationParameters);
        string getCommunicationParameter(string a_strParameterName);
        IList<string> getCommunicationParameterNames();
        IList<CConnectionInfo> getPossibleConnections();

        void connectToDevice();
        void disconnectFromDevice();

        /// <summary>
        /// The module sets data, errorEnum, errorText and timeStamp of the given objects when
        /// the job has run.
        /// </summary>
        void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate);
        void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate);
        void readParametersCyclic(IList<CReadWriteParameter> a_parameterList);
    }
}
