// Stand-in: the connection of the SSP protocol plug-in SdcSSP5GUI to an SSP device, which is not
// part of this program. The device is simulated in process: one parameter memory (id -> value,
// "0" for an id never written) that lives as long as the process.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.PureBaseTools;
using IXRIRIO.SbcSCSClient;

namespace IXRIRIO.SdcSSP5GUI
{
    /// <summary>
    /// Connection to the simulated SSP device: reads and writes complete within the call;
    /// readParametersCyclic refreshes its list every 500 ms until the next call or the disconnect.
    /// </summary>
    public class CSSPConnection : IRemoteClientConnection
    {
        /// <summary>
        /// the device's parameter memory; also the lock of every device access
        /// </summary>
        private static readonly Dictionary<string, string> m_device = new Dictionary<string, string>();

        private SortedList<string, string> m_communicationParameters = new SortedList<string, string>();
        private bool m_bDeviceConnected;
        private Timer m_cyclicTimer;

        // The stand-in asks for no password.
#pragma warning disable CS0067
        public event RequestPasswordDelegate requestPasswordEvent;
#pragma warning restore CS0067

        public bool isServerConnected { get; private set; }
        public string connection { get; set; }
        public string language { get; set; }

        public void connectToServer(object[] a_args)
        {
            isServerConnected = true;
        }

        public void disconnectFromServer()
        {
            disconnectFromDevice();
            isServerConnected = false;
        }

        /// <summary>
        /// The device is built in; no module type is needed.
        /// </summary>
        public void setScmTypeName(string a_strTypeName)
        {
        }

        public void setCommunicationParameters(SortedList<string, string> a_communicationParameters)
        {
            foreach (KeyValuePair<string, string> l_parameter in a_communicationParameters)
            {
                m_communicationParameters[l_parameter.Key] = l_parameter.Value;
            }
        }

        public string getCommunicationParameter(string a_strParameterName)
        {
            string l_strValue;
            return m_communicationParameters.TryGetValue(a_strParameterName, out l_strValue) ? l_strValue : "";
        }

        public IList<string> getCommunicationParameterNames()
        {
            return m_communicationParameters.Keys.ToList();
        }

        public IList<CConnectionInfo> getPossibleConnections()
        {
            return new List<CConnectionInfo>();
        }

        public void connectToDevice()
        {
            m_bDeviceConnected = isServerConnected;
        }

        public void disconnectFromDevice()
        {
            readParametersCyclic(null);
            m_bDeviceConnected = false;
        }

        public void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate)
        {
            transfer(a_parameterList, false);
        }

        public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_parameterList, ProgressDelegate a_progressDelegate)
        {
            transfer(a_parameterList, true);
        }

        /// <summary>
        /// Reads a_parameterList now and every 500 ms; null stops.
        /// </summary>
        public void readParametersCyclic(IList<CReadWriteParameter> a_parameterList)
        {
            if (m_cyclicTimer != null)
            {
                m_cyclicTimer.Dispose();
                m_cyclicTimer = null;
            }
            if (a_parameterList != null)
            {
                m_cyclicTimer = new Timer(s => transfer(a_parameterList, false), null, 0, 500);
            }
        }

        /// <summary>
        /// Reads the parameters from the device memory or writes them into it and sets their
        /// results; NotConnected without a device connection.
        /// </summary>
        private void transfer(IList<CReadWriteParameter> a_parameterList, bool a_bWrite)
        {
            lock (m_device)
            {
                foreach (CReadWriteParameter l_parameter in a_parameterList)
                {
                    l_parameter.errorEnum = m_bDeviceConnected ? RWParameterErrorEnum.Ok : RWParameterErrorEnum.NotConnected;
                    l_parameter.errorText = null;
                    if (m_bDeviceConnected && a_bWrite)
                    {
                        m_device[l_parameter.id] = l_parameter.data;
                    }
                    else if (m_bDeviceConnected)
                    {
                        string l_strValue;
                        l_parameter.data = m_device.TryGetValue(l_parameter.id, out l_strValue) ? l_strValue : "0";
                    }
                    l_parameter.timeStamp = CPerformanceCounter.getAbsoluteMS();
                }
            }
        }
    }
}
