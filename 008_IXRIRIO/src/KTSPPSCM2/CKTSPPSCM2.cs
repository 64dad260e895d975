/*
 * Drives a controller device through native calls wrapped by CKTCommPInvoke and exposes this
 * through the IBase, IConnection and IProcessDataExchange members of ISCM. Communication
 * parameters must be set first. "DatabaseFilename" and "Topic" fill the fields that
 * connectToDevice uses to open the XML description database and select its table, and "Topic" also
 * sizes the byte image that TestAndPackAbbild packs. Read, write and cyclic requests go to three
 * worker objects. selectRunningThread runs on the thread pool and coordinates them under
 * lock(this), starting cyclic reading only after reading and writing have finished.
 */
using System;
using System.Collections.Generic;

using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.GenericSCM2;
//
using IXRIRIO.CommonWPFControls;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using System.Threading;
using System.Collections;
using System.Diagnostics;


namespace IXRIRIO.KTSPPSCM2 {
	#region class definition of the CKTSPPSCM class
	/*
	 * hier wird nur die interface Funktionalität zur Verfügung gestellt
	 * darüber kann die DLL-DCU-Umsetzerlogik angesteuert werden
	 */
	public class CKTSPPSCM2 : IDisposable, ISCM {

		private String[] m_otherDialogNames;
		private String m_stringServerDialogName;
		private String m_strConnectionDialogName;

		private String m_strAddressingDialogName;
		private String m_strDeviceVersion;
		/// <summary>
		/// File name of the XML description database, set through "DatabaseFilename" and resolved
		/// against the application base directory in connectToDevice.
		/// </summary>
		private string m_strDBFile;
		/// <summary>
		/// Starts empty and is set through "Topic"; connectToDevice may append "_" and the device
		/// version to it.
		/// </summary>
		private string m_strTopic;
		private int m_nGeraetVersion;
		private string m_strTable;
		private string m_strDisplayName;
		private string m_strConnection;
		private int m_nGID;

		#region class CKTSPPSCM2(constructor)
		/// <summary>
		/// The three worker objects get a back reference to this instance and exist before any
		/// request arrives. If creating the logger throws, the exception is swallowed and m_Logger
		/// stays null.
		/// </summary>
		public CKTSPPSCM2() {

			Trace.WriteLine("CKTSPPSCM2");
			this.m_xmlDBase = new CXMLDBase();
			m_readThread = new CReadThread(this);
			m_cycleThread = new CCyclicThread(this);
			m_writeThread = new CWriteThread(this);

			m_strTopic = string.Empty;

			this.m_bOnlineMode = false;
			this.m_bConnected = false;
			this.m_bResetRegler = false;
			this.m_bIs5578_2 = false;
			this.m_bIs5578_E = false;
			try {
				this.m_Logger = new CLogger(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "\\KTSPPSCMLog.txt");
				this.m_Logger.Log("IXRIRIO.KTSPPSCM2::CKTSPPSCM()", 10);
			} catch (System.Exception) { }
			m_rm = new CWPFLanguageResourceManager("SdcKTGUILanguages.xml");
			m_nlastError = 0;

			m_strDisplayName = "KTSCMDisplayName";
			m_strConnection = "KTConnection";
		}
		#endregion class CKTSPPSCM2(constructor)

		#region interface IBase

		public string connection {
			get {
				return m_strConnection;
			}
			set {
				m_strConnection = value;
			}
		}

		/// <summary>
		/// Returns the same field as connection, so the display name follows whatever connection
		/// was last set.
		/// </summary>
		public string connectionDisplayName {
			get {
				return m_strConnection;
			}
		}

		public ILogging log {
			get;
			set;
		}

		public String language {
			get {
				return m_rm.getLanguage();
			}
			set {
				this.m_Logger.Log("IXRIRIO.KTSPPSCM2::setLanguge -> " + value, 10);
				m_rm.setLanguage(value);
			}
		}

		/// <summary>
		/// The getter always returns an empty string and the setter only logs; no module name is
		/// stored.
		/// </summary>
		public string moduleName {
			get {
				this.m_Logger.Log("get moduleName", 10);
				return "";
			}
			set {
				this.m_Logger.Log("set moduleName: " + value, 10);
			}
		}
		#endregion

		#region interface IConnection


		/// <summary>
		/// The order matters. The XML database is opened first, then the topic is completed, then
		/// the table is looked up with that topic, and only then does the native connect run. A
		/// topic without '_' gets "_" plus m_strDeviceVersion appended, and an empty topic becomes
		/// just "_" plus the version.
		/// </summary>
		public void connectToDevice() {
			this.m_Logger.Log(" CKTSPPSCM2::connectToDevice", 10);

			this.m_Logger.Log("CKTSPPSCM2.connectToDevice  entering", 10);

			// Application.Current must not be null here, otherwise GetType throws before the
			// database is opened.
			String typeName = (System.Windows.Application.Current).GetType().FullName;

			this.m_xmlDBase.m_strPath = AppDomain.CurrentDomain.BaseDirectory;
			this.m_xmlDBase.m_strDataBase = string.Format("{0}", m_strDBFile);
			this.m_xmlDBase.XMLOpenDB();

			if (m_strTopic.IndexOf('_') == -1) {
				m_strTopic = m_strTopic + "_" + m_strDeviceVersion;
			}
			this.m_Logger.Log(" CKTSPPSCM2::connectToDevice 1 --> : " + m_strTopic, 10);

			this.m_xmlDBase.m_strTopic = m_strTopic;
			this.m_xmlDBase.XMLGetTable(out this.m_xmlDBase.m_strTable);

			this.m_Logger.Log(" CKTSPPSCM2::connectToDevice 3 --> : " + this.m_xmlDBase.m_strTable, 10);
			this.sendUserCommParams();

			try {
				// A native result of 0 counts as connected. Any other value is kept in
				// m_nlastError, and preCommandAction turns it into a message. An exception is only
				// logged and leaves m_bConnected unchanged.
				this.m_nlastError = CKTCommPInvoke.KTCommPIConnectToDevice();
				this.m_bConnected = (this.m_nlastError == 0);
				String strResult = this.m_bConnected ? "Connected" : " NOT Connected";
				this.m_Logger.Log(" CKTSPPSCM2::connectToDevice result " + strResult, 10);
			} catch (System.Exception e) {
				this.m_Logger.Log("CKTSPPSCM2.connectToDevice \n" + e.Message + "\n" + e.StackTrace, 10);
			}
			this.m_Logger.Log("CKTSPPSCM2.connectToDevice  leaving", 10);
		}

		/*
		 * Schließen der Verbindung.
		 */
		public void disconnectFromDevice() {
			// Online mode is cleared first, so a polling selectRunningThread stops waiting and
			// does not start cyclic reading. Both branches stop the workers and call the native
			// disconnect under lock(this). Only the connected branch sends a pending controller
			// reset and closes the XML database.
			this.m_Logger.Log("CKTSPPSCM2.disconnectFromDevice  entering", 10);

			if (this.m_bOnlineMode) {
				this.m_bOnlineMode = false;
			}

			#region not connected
			if (!this.m_bConnected) {
				this.m_Logger.Log("CKTSPPSCM2.disconnectFromDevice  not connected leaving", 10);
				// synchronized
				lock (this) {
					this.stopAllThreads();

					this.m_Logger.Log(" CKTSPPSCM2::disconnectFromDevice trying to disconnect", 10);
					CKTCommPInvoke.KTCommPIDisconnectFromDevice();
					this.m_Logger.Log(" CKTSPPSCM2::disconnectFromDevice disconnected", 10);
				}
				return;
			}
			#endregion not connected
			#region connected
			// synchronized
			lock (this) {
				this.stopAllThreads();

				// The reset is sent once per request, because the flag is cleared right after the
				// native call.
				if (this.m_bResetRegler) {
					CKTCommPInvoke.KTCommPIResetRegler();
					this.m_bResetRegler = false;
				}
				this.m_Logger.Log(" CKTSPPSCM2::disconnectFromDevice trying to disconnect", 10);
				CKTCommPInvoke.KTCommPIDisconnectFromDevice();
				this.m_Logger.Log(" CKTSPPSCM2::disconnectFromDevice disconnected", 10);
				this.m_bConnected = false;

			}
			#endregion connected
			this.m_Logger.Log("CKTSPPSCM2.disconnectFromDevice  leaving", 10);
			this.m_xmlDBase.XMLCloseDB();
		}

		/// <summary>
		/// Asks the native layer directly instead of returning m_bConnected, so the answer can
		/// differ from the flag set by connectToDevice.
		/// </summary>
		public bool isDeviceConnected() {
			this.m_Logger.Log("CKTSPPSCM2::isDeviceConnected", 10);
			return CKTCommPInvoke.KTCommPIIsDeviceConnected();
		}

		/// <summary>
		/// When not connected, returns CommunicationOperationPending with a localized hint. The
		/// hint is "strCheckKeyCode" if the last connect result was 6, and "strCheckParameter" for
		/// any other value, including 0 before any connect attempt.
		/// </summary>
		internal RWParameterErrorEnum preCommandAction(out string a_strErrorText) {
			a_strErrorText = "";

			if (!m_bConnected) {
				this.m_Logger.Log("CKTSPPSCM2::preCommandAction ==> not connected error(" + m_nlastError.ToString() + ")", 10);
				if (m_nlastError == 6)
					a_strErrorText = m_rm.getString("strCheckKeyCode");
				else
					a_strErrorText = m_rm.getString("strCheckParameter");

				return RWParameterErrorEnum.CommunicationOperationPending;
			}
			this.m_Logger.Log("CKTSPPSCM2::preCommandAction ==> connected", 10);
			return RWParameterErrorEnum.Ok;
		}

		/*
		 * bestimmte Verbindungen "Schnittstellen/Ports" - melden was da ist ?
		 * 
		 */
		public IList<CConnectionInfo> getPossibleConnections() {

			// The list of COM0 to COM255 is returned only if an exception occurs before Clear.
			// Otherwise the result holds the entries of strCom, which stays empty here, followed
			// by the COM numbers found under HKLM\HARDWARE\DEVICEMAP\SERIALCOMM. These are sorted
			// as numbers, so "COM10" and "COM3" yield COM3 then COM10. A value starting with COM
			// but with no number after it is logged and skipped.
			this.m_Logger.Log("CKTSPPSCM2::getPossibleConnections", 10);

			List<CConnectionInfo> connectionInfos = new List<CConnectionInfo>();
			for (Int32 i = 0; i < 256; i++) {
				connectionInfos.Add(new CConnectionInfo(("COM" + i.ToString()), ("COM" + i.ToString())));
			}
			try {
				// erstmal die HKLM-Comp vorbereiten
				List<int> listHKLMCOM = new List<int>();
				RegistryKey HKLM_DEVICE = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
				if (HKLM_DEVICE != null) {
					foreach (string item in HKLM_DEVICE.GetValueNames()) {
						string com = HKLM_DEVICE.GetValue(item).ToString();
						if (com.StartsWith("COM"))
							try {
								listHKLMCOM.Add(int.Parse(com.Substring(3)));
							} catch (System.Exception e) { this.m_Logger.Log("getPossibleConnection Exception with HKLM\\HARDWARE\\DEVICEMAP\\SERIALCOMM: " + e.ToString(), 10); }
					}
					HKLM_DEVICE.Close();
				}
				listHKLMCOM.Sort();  // aufsteigend sortieren

				// soll dann die Agregation sein
				List<string> strCom = new List<string>();
				try {
				} catch (System.Exception e) { this.m_Logger.Log("getPossibleConnection Exception with FTDI Devices: " + e.ToString(), 10); }
				connectionInfos.Clear();  // meine Listen löschen

				foreach (string value in strCom) {
					connectionInfos.Add(new CConnectionInfo(value, value));
				}
				/* ab hier kommt dann die HKLM-Comp Geschichte */
				foreach (int value in listHKLMCOM) {
					connectionInfos.Add(new CConnectionInfo("COM" + value.ToString(), "COM" + value.ToString()));
				}
			} catch (System.Exception e) { this.m_Logger.Log("getPossibleConnection Exception: " + e.ToString(), 10); }
			return connectionInfos;
		}

		/// <summary>
		/// Always reports false, whatever the parameter set holds.
		/// </summary>
		public bool isCommunicationParameterSetCompatible(SortedList<String, String> a_ParameterSet) {
			this.m_Logger.Log("CKTSPPSCM2::isCommunicationParameterSetCompatible", 10);
			return false;
		}

		#endregion interface IConnection

		#region interface IProcessDataExchange
		/*
		 * @copy IProcessDataExchange
		 */
		public void readParametersCyclic(IList<CReadWriteParameter> a_ParameterList) {
			// Hands the list to the cyclic worker and queues the scheduler, so it returns before
			// any reading happens.
			this.m_Logger.Log("CKTSPPSCM2::readParametersCyclic", 10);
			m_cycleThread.readParametersCyclic(a_ParameterList);

			this.selectRunningThreadAsync();
		}

		/*
		 * @copy IProcessDataExchange
		 */
		public void readParametersFromDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate) {
			this.m_Logger.Log("CKTSPPSCM2::readParametersFromDeviceAsync()", 10);
			m_readThread.readParametersFromDevice(a_strActionName, a_ParameterList, a_progressDelegate);
			this.selectRunningThreadAsync();
		}

		/// <summary>
		/// Stops cyclic reading first. A read or write that still reports unfinished gets up to
		/// five more start calls while finished() stays false, and is then stopped whatever its
		/// state.
		/// </summary>
		public void stopAllThreads() {
			lock (this) {
				if (this.m_writeThread == null || this.m_readThread == null || this.m_cycleThread == null)
					return;

				this.m_Logger.Log("CKTSPPSCM2::stopAllThreads 1", 10);
				m_cycleThread.stop();
				if (!this.m_readThread.finished()) {
					for (int ii = 0; ii < 5 && (!m_readThread.finished()); ii++)
						m_readThread.start();
					m_readThread.stop();
				}

				if (!this.m_writeThread.finished()) {
					for (int ii = 0; ii < 5 && (!m_writeThread.finished()); ii++)
						m_writeThread.start();
					m_writeThread.stop();
				}

				this.m_Logger.Log("CKTSPPSCM2::stopAllThreads 2", 10);
			}
		}

		/// <summary>
		/// Every name and value is passed on to the native layer, and a native exception is shown
		/// in a message box rather than thrown. "Topic" is split at '_'. "5578_2_250" gets a
		/// 5250-byte image, while "5578_2_240" or "5578_E_253" get 4096 bytes. When the first two
		/// parts match, a non-numeric third part throws FormatException before the native call.
		/// </summary>
		public void setCommunicationParameter(string a_strParameterName, string a_strParameterValue) {
			this.m_Logger.Log("CKTSPPSCM2::setCommunicationParameter Name: " + a_strParameterName + ", Value: " + a_strParameterValue, 10);

			if (a_strParameterName == "DatabaseFilename") {
				m_strDBFile = a_strParameterValue;
			}

			if (a_strParameterName == "Topic") {
				m_strTopic = a_strParameterValue;
				String[] topicIs = m_strTopic.Split('_');
				if ((topicIs.Length == 3) && (topicIs[0] == "5578") && ((topicIs[1] == "2") || (topicIs[1] == "3")) && (Int32.Parse(topicIs[2]) >= 250)) {
					m_aDatentraegerabbild = new byte[5250];
				} else {
					m_aDatentraegerabbild = new byte[4096];
				}
				//leeres Datenträgerabbild
				for (int i = 0; i < m_aDatentraegerabbild.Length; i++) {
					// An empty image has every byte set to 0xFF.
					m_aDatentraegerabbild[i] = 0xFF;
				}
			}

			// hier wird der Setzer wider eingefügt
			try {
				CKTCommPInvoke.KTCommSetCommParameter(a_strParameterName, a_strParameterValue);
			} catch (System.Exception e) {
				MessageBox.Show("setCommunicationParameter  : " + e.Message);
			}
		}

		/*
		 * @copy IProcessDataExchange
		 */
		public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate) {

			// Count is read for the log, so a null list throws here before reaching the write
			// worker.
			this.m_Logger.Log("CKTSPPSCM2::writeParametersToDeviceAsync", 10);
			this.m_Logger.Log(" CKTSPPSCM2::writeParametersToDeviceAsync: Anzahl der Parameter " + a_ParameterList.Count.ToString(), 10);


			this.m_writeThread.writeParametersToDeviceAsync(a_strActionName, a_ParameterList, a_progressDelegate);
			this.selectRunningThreadAsync();
		}

		/// <summary>
		/// Returns an empty string for every name; values are only pushed to the native layer,
		/// never read back.
		/// </summary>
		public String getCommunicationParameter(String a_strParameterName) {
			this.m_Logger.Log("CKTSPPSCM2::getCommunicationParameter Name: " + a_strParameterName, 10);
			return "";
		}

		/// <summary>
		/// Returns null rather than an empty list, so callers must check before iterating.
		/// </summary>
		public IList<String> getCommunicationParameterNames() {
			this.m_Logger.Log("CKTSPPSCM2::getCommunicationParameterNames", 10);
			return null;
		}

		#endregion interface IProcessDataExchange

		#region internal methods: selectRunningThreadAsync() and selectRunningThread()
		/// <summary>
		/// Runs the scheduler on a pool thread, so callers are not blocked by its one-second
		/// polling.
		/// </summary>
		private void selectRunningThreadAsync() {
			ThreadPool.QueueUserWorkItem(delegate (object o) { selectRunningThread(); });
		}

		/*
		 * hier wird versucht einsichtiger zu machen wie die Kommunikation zum CKT-Gerät funktioniert
		 * schreiben wird über m_writeThread abgewickelt der dann aufgerufen wird
		 * wobei der m_cyclethread gestoppt wird
		 * 
		 * hier wird in einer Warteschleife gewartet bis die m_writeThread.finished() und m_readThread.finished() gemeldet wird
		 * und dann das zyklische Lesen über m_cycleThread.start() gestartet
		 * 
		 */
		internal void selectRunningThread() {
			// synchronized
			lock (this) {
				// Inside the lock, a pending read is started in preference to a pending write.
				// After the lock is released, it polls every 1000 ms while online mode is set and
				// either worker is unfinished. Cyclic reading starts only if online mode is still
				// set; with online mode off, it returns at once.
				if (this.m_writeThread == null || this.m_readThread == null || this.m_cycleThread == null)
					return;

				this.stopAllThreads();

				this.m_Logger.Log("CKTSPPSCM2::selectRunningThread 1", 10);
				if (!m_readThread.finished()) {
					m_readThread.start();
				} else if (!this.m_writeThread.finished()) {
					m_writeThread.start();
				}
				this.m_Logger.Log("CKTSPPSCM2::selectRunningThread 2", 10);
			}
			// zyklisches Lesen erst starten, wenn Schreiben und Lesen beendet sind
			while ((this.m_bOnlineMode) && (!this.m_writeThread.finished() || !this.m_readThread.finished())) {
				Thread.Sleep(1000);
			}
			if (this.m_bOnlineMode) {
				m_cycleThread.start();
			}
		}
		#endregion internal methods: selectRunningThreadAsync() and selectRunningThread()

		private void sendUserCommParams() {
		}

		/// <summary>
		/// packedArray needs at least image length plus one bytes; index 0 is left untouched.
		/// "Topic" must be set first so the image exists. Even-index bytes go to packedArray[1 +
		/// i/2] until a nonzero odd byte appears. If some even byte is nonzero and every odd byte
		/// is zero, indices from 1 + length/2 are filled with 0xFF, so an image of 5,0,7,0 gives
		/// 5,7,FF,FF. Otherwise, as for the all-0xFF start image, the whole image is copied from
		/// index 1.
		/// </summary>
		public void TestAndPackAbbild(ref byte[] packedArray) {
			bool bHighByteSet = false;
			bool bFirstZero = true;
			// The loop steps two bytes at a time over the image. It stops at the first pair whose
			// second byte is nonzero.
			for (int i = 0; i < m_aDatentraegerabbild.Length; i += 2) {
				if (bFirstZero && (m_aDatentraegerabbild[i] != 0))
					bFirstZero = false;
				packedArray[1 + i / 2] = m_aDatentraegerabbild[i];
				if (m_aDatentraegerabbild[i + 1] != 0) {
					bHighByteSet = true;
					break;
				}
			}
			if (!(bFirstZero || bHighByteSet)) {
				for (int j = m_aDatentraegerabbild.Length / 2; j < m_aDatentraegerabbild.Length; j++) {
					packedArray[1 + j] = 0xFF;
				}
				return;
			}
			Buffer.BlockCopy(m_aDatentraegerabbild, 0, packedArray, 1, m_aDatentraegerabbild.Length);
		}

		#region IDisposable Members
		/// <summary>
		/// Closes the XML database only if it is still open, which covers the not-connected
		/// disconnect path that leaves it open. An exception from the close is logged, while one
		/// from disconnectFromDevice propagates.
		/// </summary>
		public void Dispose() {
			this.m_Logger.Log("CKTSPPSCM2::Dispose entering", 10);

			StackTrace st = new StackTrace();
			this.m_Logger.Log("CKTSPPSCM2::Dispose called from :" + st.ToString(), 10);
			if (m_bOnlineMode) {
				this.m_bOnlineMode = false;
			}

			this.m_Logger.Log("CKTSPPSCM2::Dispose", 10);
			this.disconnectFromDevice();
			try {
				if (this.m_xmlDBase.IsOpened())
					this.m_xmlDBase.XMLCloseDB();
			} catch (System.Exception) {
				this.m_Logger.Log("CKTSPPSCM2::Dispose exception catched", 10);
			}
			this.m_Logger.Log("CKTSPPSCM2::Dispose leaving", 10);
		}
		#endregion

		#region private members
		private CReadThread m_readThread;
		private CCyclicThread m_cycleThread;
		/// <summary>
		/// Read by the wait loop in selectRunningThread, and cleared by disconnectFromDevice and
		/// Dispose.
		/// </summary>
		public bool m_bOnlineMode;
		public bool m_bConnected;
		/// <summary>
		/// Stays null until "Topic" is set, then holds 5250 or 4096 bytes.
		/// </summary>
		public byte[] m_aDatentraegerabbild;
		private CWriteThread m_writeThread;
		private CWPFLanguageResourceManager m_rm;
		public CLogger m_Logger;
		/// <summary>
		/// Holds the last native connect result; preCommandAction treats 6 specially.
		/// </summary>
		private int m_nlastError;
		public bool m_bUpdateEEPROM = true;
		/// <summary>
		/// When set, disconnectFromDevice sends a native controller reset on its connected path and
		/// then clears the flag.
		/// </summary>
		public bool m_bResetRegler;
		public bool m_bIs5578_2;
		public bool m_bIs5578_E;
		#endregion private members

		/*
		 * von dem wird das xmlDBase erzeugt, wo die Descriptions drin gehalten werden*/
		public CXMLDBase m_xmlDBase;
	}
	#endregion class definition of the CKTSPPSCM class
}
