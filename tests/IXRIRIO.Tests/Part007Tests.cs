/*
 * Checks two behaviours of the KT protocol GUI plug-in: how it turns a parameter's error code into
 * display text, and how its direct connection hosts a communication module named only by type. The
 * second test gives the connection a recording module. That module's calls list shows which
 * settings and calls the connection forwarded, in what order, and whether each arrived before or
 * after connecting.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CoreSCS;
using IXRIRIO.GenericSCM2;
using IXRIRIO.KTSPPGUI;
using IXRIRIO.SbcSCSClient;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 007, the KT protocol GUI plug-in, and the in-process connection it creates. The
    /// registry and dialog paths need Windows and are checked by reading.
    /// </summary>
    public class Part007Tests
    {
        [Fact]
        public void ParameterErrorText_UnknownKeepsItsText_OtherCodesGetTheLanguageText()
        {
            CKTSPPGUI l_gui = new CKTSPPGUI();
            // The language is set before asking for text; with "de" the known codes come back in
            // German.
            l_gui.language = "de";

            // For Unknown the module's own errorText is returned unchanged, whatever the language.
            Assert.Equal("Port closed", l_gui.getParameterErrorText(new CReadWriteParameter { errorEnum = RWParameterErrorEnum.Unknown, errorText = "Port closed" }));
            // For any other code the errorText the module set ("other") is ignored and the
            // language's fixed text is returned instead.
            Assert.Equal("Der Parameter ist schreibgeschützt.", l_gui.getParameterErrorText(new CReadWriteParameter { errorEnum = RWParameterErrorEnum.WriteProtected, errorText = "other" }));
        }

        [Fact]
        public void DirectConnection_HandsKeptSettingsToTheModuleItHosts_AndPassesTheCallersParameters()
        {
            // Set as CKTSPPGUI's static constructor sets it.
            CCoreSCS.provider = new CWindowsCoreSCSProvider();
            CDirectConnectionWrapper l_connection = new CDirectConnectionWrapper(DirectConnectionProvider.Newtonsoft);
            l_connection.connectToServer(null);
            l_connection.language = "de";
            // The connection creates the module itself from this assembly-qualified name, so the
            // test reaches that instance only through CRecordingScm.last once connectToDevice has
            // run.
            l_connection.setScmTypeName(typeof(CRecordingScm).AssemblyQualifiedName);
            l_connection.connection = "COM3";
            l_connection.setCommunicationParameters(new SortedList<string, string> { { "Topic", "5578_2_250" }, { "DatabaseFilename", "KTSPPDatabase.xml" } });

            // Per the expected calls, the language, connection and parameters set before this
            // point reach the module only here, just ahead of its own connectToDevice.
            l_connection.connectToDevice();
            CRecordingScm l_scm = CRecordingScm.last;
            // Once connected, a language change is forwarded at once, which is why "language=en"
            // follows "connectToDevice" in the calls.
            l_connection.language = "en";
            CReadWriteParameter l_parameter = new CReadWriteParameter { id = "101" };
            l_connection.readParametersFromDeviceAsync("read", new List<CReadWriteParameter> { l_parameter }, null);
            l_connection.Dispose();

            // The two parameters arrive sorted by name because SortedList keeps its keys ordered,
            // so DatabaseFilename comes before Topic although it was added second.
            Assert.Equal(new[] { "language=de", "connection=COM3", "DatabaseFilename=KTSPPDatabase.xml", "Topic=5578_2_250",
                "connectToDevice", "language=en", "read", "Dispose" }, l_scm.calls);
            // The data set by the module shows that the caller's own CReadWriteParameter objects
            // reach it: id "101" gives "value of 101".
            Assert.Equal("value of 101", l_parameter.data);
        }

        /// <summary>
        /// Communication module that records what it is handed; a read sets each parameter's data.
        /// </summary>
        public class CRecordingScm : ISCM, IDisposable
        {
            /// <summary>
            /// Set by each constructor call, so a later instance replaces it; the test reads it
            /// right after the connection creates the module.
            /// </summary>
            public static CRecordingScm last;
            /// <summary>
            /// Each setter and call appends one entry, so the list order is the order the
            /// connection used.
            /// </summary>
            public List<string> calls = new List<string>();
            private string m_strConnection;
            private string m_strLanguage;

            public CRecordingScm()
            {
                last = this;
            }

            public string connection { get { return m_strConnection; } set { m_strConnection = value; calls.Add("connection=" + value); } }
            public string language { get { return m_strLanguage; } set { m_strLanguage = value; calls.Add("language=" + value); } }
            public string connectionDisplayName { get { return m_strConnection; } }
            public ILogging log { get; set; }
            public string moduleName { get; set; }
            public void connectToDevice() { calls.Add("connectToDevice"); }
            public void disconnectFromDevice() { calls.Add("disconnectFromDevice"); }
            /// <summary>
            /// Always reports a connected device and a compatible parameter set, so these checks
            /// never stop the connection.
            /// </summary>
            public bool isDeviceConnected() { return true; }
            public IList<CConnectionInfo> getPossibleConnections() { return new List<CConnectionInfo>(); }
            public bool isCommunicationParameterSetCompatible(SortedList<string, string> a_ParameterSet) { return true; }
            public void readParametersCyclic(IList<CReadWriteParameter> a_ParameterList) { calls.Add("cyclic"); }
            public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate) { calls.Add("write"); }
            public void stopAllThreads() { }
            /// <summary>
            /// Records each parameter as name=value, in the order it is handed over.
            /// </summary>
            public void setCommunicationParameter(string a_strParameterName, string a_strParameterValue) { calls.Add(a_strParameterName + "=" + a_strParameterValue); }
            public string getCommunicationParameter(string a_strParameterName) { return ""; }
            public IList<string> getCommunicationParameterNames() { return new List<string>(); }
            public void Dispose() { calls.Add("Dispose"); }

            public void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate)
            {
                calls.Add(a_strActionName);
                foreach (CReadWriteParameter l_parameter in a_ParameterList)
                {
                    // Fills data from the id, so the test can tell which parameter object came
                    // back filled.
                    l_parameter.data = "value of " + l_parameter.id;
                }
            }
        }
    }
}
