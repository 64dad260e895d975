using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;

namespace IXRIRIO.GenericSCM2
{
    /// <summary>
    /// A communication module (SCM): the host sets its communication parameters, connects it to
    /// the device and reads and writes parameters through it.
    /// </summary>
    public interface ISCM
    {
        #region IBase
        string connection { get; set; }
        string connectionDisplayName { get; }
        ILogging log { get; set; }
        string language { get; set; }
        string moduleName { get; set; }
        #endregion

        #region IConnection
        void connectToDevice();
        void disconnectFromDevice();
        bool isDeviceConnected();
        IList<CConnectionInfo> getPossibleConnections();
        bool isCommunicationParameterSetCompatible(SortedList<string, string> a_ParameterSet);
        #endregion

        #region IProcessDataExchange
        /// <summary>
        /// Keeps the parameters' values up to date until the next call or stopAllThreads.
        /// </summary>
        void readParametersCyclic(IList<CReadWriteParameter> a_ParameterList);
        void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate);
        void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate);
        void stopAllThreads();
        void setCommunicationParameter(string a_strParameterName, string a_strParameterValue);
        string getCommunicationParameter(string a_strParameterName);
        IList<string> getCommunicationParameterNames();
        #endregion
    }
}
