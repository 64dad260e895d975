//----------------------------------------------------------------------------
/// <summary>
/// Various managed GUI for devices supporting the KTComm Protocol
/// </summary>
//----------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreSCS;
using IXRIRIO.SdcBaseGUI;
using IXRIRIO.SbcSCSClient;
using IXRIRIO.Trovis55xxGUIs;
using System.Diagnostics;
using System.Threading;

namespace IXRIRIO.KTSPPGUI
{
  public class CKTSPPGUI : ISdcBaseGUI, IDisposable
  {
        /// <summary>
        /// Runs once before any instance exists, so the core provider is set before the constructor
        /// or any static member of this class can reach CCoreSCS.
        /// </summary>
        static CKTSPPGUI()
        {
            CCoreSCS.provider = new CWindowsCoreSCSProvider();
        }

    private IRemoteClientConnection m_remoteClientConnection;
    private CWPFLanguageResourceManager m_rm = null;
    private CLogger m_Logger = null;

    protected bool useInProcessLocalServer { get; set; } = false;

    public CKTSPPGUI()
    {
            Trace.WriteLine("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI()");
            // The resource manager is created outside the try block, so a failure here propagates
            // to the host instead of being logged.
            m_rm = new CWPFLanguageResourceManager("SdcKTGUILanguages.xml");

            try
            {
                // The log file sits directly in the user's Documents folder. The catch below
                // relies on m_Logger, so the logger must be assigned before anything in this block
                // can throw.
                m_Logger = new CLogger(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\KTSPPGUILog.txt");
                m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI()");
            }
            catch (Exception ex)
            {
                // Reached only if the constructor call or Log threw. If the constructor itself
                // threw, m_Logger is still null here and this line throws in turn.
                m_Logger.Log("CKTSPPGUI::CKTSPPGUI() " + ex.Message + " :\n" + ex.StackTrace + " :\n" + ex.Source + " :\n" + ex.InnerException);
            }
    }


    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets the remote client connection
    /// </summary>
    /// <value>The remote client connection.</value>
    //----------------------------------------------------------------------------
    public IRemoteClientConnection remoteClientConnection
    {
      get
      {
        return m_remoteClientConnection;
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Handle the PasswordRequest event from the Client.  Used to place a dialog on the 
    /// GUI thread upon a PasswordRequest from the Client.
    /// </summary>
    /// <param name="a_sender">object sending the event</param>
    /// <param name="a_args">a_args.password will contain the entered password</param>
    //----------------------------------------------------------------------------
    private void m_remoteClientConnection_requestPasswordEvent(object a_sender, CPasswordRequestEventArgs a_args)
    {
      // Raised by the client connection; the handler shows a modal dialog, so it must run on the
      // GUI thread.
      CPasswordDlg dlg = new CPasswordDlg();
      if (dlg.ShowDialog() == true)
      {
        a_args.password = dlg.password;
      }
      else
      {				// cancelled
        // A null password tells the client that the user cancelled, as distinct from entering an
        // empty password.
        a_args.password = null;
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Overridden function to return name of Dialog used in Server overview tree.  
    /// </summary>
    /// <value>The name of the server dialog.</value>
    //----------------------------------------------------------------------------
    public string serverDialogName
    {
      get
      {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::serverDialogName --> " + m_rm.getString("CServerForm"));
        return m_rm.getString("CServerForm");
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets the parameter error text.
    /// </summary>
    /// <value>The parameter error text.</value>
    //----------------------------------------------------------------------------
    public virtual string getParameterErrorText(CReadWriteParameter a_readWriteParameter)
    {
      // Only the Unknown category carries its own free text. Every other category is mapped to
      // localized text, so errorText is not read for them.
      if (a_readWriteParameter.errorEnum == RWParameterErrorEnum.Unknown)
        return a_readWriteParameter.errorText;
      else
        return getParameterErrorEnumText(a_readWriteParameter.errorEnum);
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Sets the communication parameters. 
    /// </summary>
    /// <param name="a_communicationParameters">The list of communication parameters to set.</param>
    /// <remarks>
    /// The parameter exchange is used to pass information from the GUI to the 
    /// Client in a general and plugin independant manner.  For information on
    /// inteded usage see ISdcBaseGUI::getCommunicationParameters.  This function
    /// is esentially a public interface to a private method of the remote client
    /// connection with added functionality. 
    /// </remarks>
    //----------------------------------------------------------------------------
    public void setCommunicationParameters(SortedList<string, string> a_communicationParameters)
    {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:setCommunicationParameters entering");

            // The keys are added to a copy, so the caller's list stays as it was.
            SortedList<string, string> alternativeList = new SortedList<string, string>(a_communicationParameters);

            bool bIsTcp = loadBoolParam("KTSPPGUI", "IsTcp", false);
            // SortedList.Add throws ArgumentException on a duplicate key. A list that already
            // holds any of these keys makes this method throw before the client is reached.
            alternativeList.Add("IsTcp", bIsTcp.ToString());
            // USB is the default transport when nothing is stored yet. TCP and RS232 default to
            // off.
            bool bIsUSB = loadBoolParam("KTSPPGUI", "IsUSB", true);
            alternativeList.Add("IsUSB", bIsUSB.ToString());
            bool bIsRS232 = loadBoolParam("KTSPPGUI", "IsRS232", false);
            alternativeList.Add("IsRS232", bIsRS232.ToString());
            bool bIsHostname = loadBoolParam("KTSPPGUI", "IsHostname", false);
            alternativeList.Add("IsHostname", bIsHostname.ToString());

            bool bIsBaud9600 = loadBoolParam("KTSPPGUI", "IsBaud9600", true);
            alternativeList.Add("IsBaud9600", bIsBaud9600.ToString());
            // These defaults must stay in step with those in showOtherDeviceDialog, so the dialog
            // and the client see the same values for unset keys.
            string strKeyCode = loadStringParam("KTSPPGUI", "KeyCode", "1732");
            alternativeList.Add("KeyCode", strKeyCode);
            string strPhone = loadStringParam("KTSPPGUI", "Phone", "");
            alternativeList.Add("Phone", strPhone);
            string strStation = loadStringParam("KTSPPGUI", "Station", "255");
            alternativeList.Add("Station", strStation);
            string strStationModem = loadStringParam("KTSPPGUI", "StationModem", "255");
            alternativeList.Add("StationModem", strStationModem);
            // The registry value names differ in case from the keys passed to the client, for
            // example "hostname" becomes "Hostname" and "COM" becomes "Port".
            string strHostname = loadStringParam("KTSPPGUI", "hostname", "");
            alternativeList.Add("Hostname", strHostname);
            string strHostAddress = loadStringParam("KTSPPGUI", "ipaddress", "");
            alternativeList.Add("Ipaddress", strHostAddress);
            string strPort = loadStringParam("KTSPPGUI", "COM", "COM1");
            alternativeList.Add("Port", strPort);
            string strGatewayPort = loadStringParam("KTSPPGUI", "GatewayPort", "502");
            alternativeList.Add("GatewayPort", strGatewayPort);
            string strAESKey = loadStringParam("KTSPPGUI", "AESKey", "");
            alternativeList.Add("AESKey", strAESKey);
            bool bIsAES256 = loadBoolParam("KTSPPGUI", "IsAES256", true);
            alternativeList.Add("IsAES256", bIsAES256.ToString());

            try
            {
                m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:setCommunicationParameters  --- calling m_remoteClientConnection.setCommunicationParameters(alternativeList)");
                // With no connection yet, the parameters are gathered but are not passed on to
                // any client.
                if (m_remoteClientConnection != null)
                    m_remoteClientConnection.setCommunicationParameters(alternativeList);
            } catch (Exception ex)
            {
                m_Logger.Log("setCommunicationParameters " + ex.Message + " :\n" + ex.StackTrace + " :\n" + ex.ToString()+ " :\n" + ex.TargetSite);
                throw;
            }
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:setCommunicationParameters leaving");
    }
    //end setCommunicationParameters
    
    //----------------------------------------------------------------------------
    /// <summary>
    /// Get the current communication parameters been set.
    /// </summary>
    /// <param name="a_strParameterName">Name of the parameter.</param>
    /// <remarks>
    /// The commuication parameters allow for a client stored value to be retrieved
    /// from the server, using a generic call, in a plugin independantly way.  The 
    /// intended use is to support secondary connections and extended functionality.
    /// 
    /// Please see ISdcBaseGUI::getCommunicationParameter for intended use.
    /// </remarks>
    //----------------------------------------------------------------------------
    public string getCommunicationParameter(string a_strParameterName)
    {
            // Returns an empty string, not null, when there is no connection or the server is not
            // connected, so callers cannot tell an unset value from no connection.
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:getCommunicationParameters");
            if(m_remoteClientConnection != null)
            {
                if(m_remoteClientConnection.isServerConnected)
                {
                    return m_remoteClientConnection.getCommunicationParameter(a_strParameterName);
                }
            }
            return "";
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets the communication parameter names. 
    /// </summary>
    /// <remarks>
    /// getCommunicationParameterNames
    /// 
    /// This function is essentially a public wrapper function of a private
    /// connection method on the remote client connection.  
    /// 
    /// Please see ISdcBaseGUI:getCommunicationParamaeterNames
    /// for a description of intended usage.
    /// </remarks>
    //----------------------------------------------------------------------------
    public IList<string> getCommunicationParameterNames()
    {
      if (m_remoteClientConnection != null)
      {
        if (m_remoteClientConnection.isServerConnected)
        {
          return m_remoteClientConnection.getCommunicationParameterNames();
        }
      }
      // Returns an empty list rather than null when there is no usable server connection.
      return new string[] { };
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    /// <value>The language.</value>
    /// <remarks>
    /// If the connection is valid, it is passed the value.
    /// </remarks>
    //----------------------------------------------------------------------------
    public string language
    {
      get
      {
        // The language is read from the resource manager, not from the connection, so it stays
        // readable even when no connection exists.
        return m_rm.getLanguage();
      }
      set
      {
                m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::setLanguge -> " + value);
        m_rm.setLanguage(value);
        // When no connection exists yet, showServerDialog passes the language on after it creates
        // one.
        if (m_remoteClientConnection != null)
        {
          m_remoteClientConnection.language = value;
        }
      }
    }


    //----------------------------------------------------------------------------
    /// <summary>
    /// Shows an SCS Server Connection Dialog
    /// </summary>
    /// <param name="a_bShowAlways">if true, will always show the server connection dialog</param>
    //----------------------------------------------------------------------------
    public void showServerDialog(bool a_bShowAlways)
    {
        // This should call the overloaded version
        this.showServerDialog(a_bShowAlways, "");
    }
    //----------------------------------------------------------------------------
    /// <summary>
    /// Shows an SCS Server Connection Dialog with the option to pass in a 
    /// registry path for auto-starting a local server
    /// </summary>
    /// <param name="a_bShowAlways">if true, will always show the server connection dialog</param>
    /// <param name="a_strLocalStartReg">
    /// Registry location containing pathname for auto-starting a local server.  Empty
    /// pathname if option is not desired
    /// </param>
    //----------------------------------------------------------------------------
    public void showServerDialog(bool a_bShowAlways,
                                                   string a_strLocalStartReg)
    {
            // load server settings from registry.
            string strAddr = loadStringParam("SdcBaseGUI", "ServerAddr", "127.0.0.1");
            // The port and method are stored as REG_DWORD values; loadIntParam casts them straight
            // to int.
            int nPort = loadIntParam("SdcBaseGUI", "ServerPort", 56000);
            // The stored integer is cast to the enum without a range check, so an out-of-range
            // value becomes an unnamed enum member.
            CServerDlg.TConnectionMethod eConnectionMethod = (CServerDlg.TConnectionMethod)loadIntParam("SdcBaseGUI", "ServerCombo", (int)CServerDlg.TConnectionMethod.LocalServer);

            // The dialog is skipped only for the local server with no forced display. In that case
            // the stored settings are reused and saved back unchanged.
            bool bShowDlg = a_bShowAlways || eConnectionMethod != CServerDlg.TConnectionMethod.LocalServer;

            bool bConnectionOk = true;
            if (bShowDlg)
            {
                CServerDlg dlg = new CServerDlg(m_rm);
                // With no running application or main window, the dialog is shown without an
                // owner.
                dlg.Owner = Application.Current?.MainWindow;

                dlg.serverAddress = strAddr;
                dlg.serverPort = nPort;
                dlg.connectionMethod = eConnectionMethod;

                bool? bResult = dlg.ShowDialog();
                // ShowDialog returns a nullable bool; closing the dialog without an explicit
                // result counts the same as cancelling.
                bConnectionOk = (bResult == true);
                if (bConnectionOk)
                {
                    strAddr = dlg.serverAddress;
                    nPort = dlg.serverPort;
                    eConnectionMethod = dlg.connectionMethod;
                }
            }

            // On cancel, nothing is saved and the existing connection is kept untouched.
            if (!bConnectionOk)
                    return;

            // The settings are saved before connecting, so they persist even if creating the
            // connection fails.
            saveStringParam("SdcBaseGUI", "ServerAddr", strAddr);
            saveIntParam("SdcBaseGUI", "ServerPort", nPort);
            saveIntParam("SdcBaseGUI", "ServerCombo", (int)eConnectionMethod);

            // The old connection is disconnected, disposed and dropped.
            if (m_remoteClientConnection != null)
            {
                if (m_remoteClientConnection.isServerConnected)
                    m_remoteClientConnection.disconnectFromServer();
                if (m_remoteClientConnection is IDisposable)
                    ((IDisposable)m_remoteClientConnection).Dispose();
                m_remoteClientConnection = null;
            }

        // The saved address, port, method and a_strLocalStartReg are not used from here on. The
        // plug-in always creates a direct in-process connection.
        m_remoteClientConnection = new CDirectConnectionWrapper(DirectConnectionProvider.Newtonsoft);
        m_remoteClientConnection.connectToServer(null);

            // The language is passed on after connecting, so the new connection uses the current
            // GUI language.
            m_remoteClientConnection.language = m_rm.getLanguage();

            // setupConnection must run after the connection exists, because it does nothing when
            // remoteClientConnection is null.
            setupConnection();
    }

    /// <summary>
    /// This is the upper bound for waiting until a newly started server takes the port mutex.
    /// </summary>
    private readonly TimeSpan SERVER_START_TIME = new TimeSpan(0, 0, 15); // 15 sec

    /// <summary>
    /// Connects over TCP to an SCS server. For the local method it may first start the server found
    /// under the given HKLM key. Errors are shown in a message box instead of being thrown.
    /// </summary>
    private void connectToExternalServer(string a_strLocalStartReg, string a_strAddress, 
                                         int a_nServerPort, 
                                         CServerDlg.TConnectionMethod a_radio)
    {
            try
            {
                m_remoteClientConnection = new CTCPClientConnection();
                // The server can ask for a password during connect, so the handler must be
                // attached before connectToServer.
                m_remoteClientConnection.requestPasswordEvent += new RequestPasswordDelegate(m_remoteClientConnection_requestPasswordEvent);

                // This port is used when a_strLocalStartReg is empty or its key is missing. In
                // that case the local connect is tried without starting anything.
                int nLocalServerPort = 56000;

                // If the user requested to start the default server on local computer, then start it if not already
                // started.
                if (a_radio == CServerDlg.TConnectionMethod.LocalServer)
                {
                    // see if there is a local default server installed and if so start it and connect to it if it is
                    // not already running.
                    if (!String.IsNullOrEmpty(a_strLocalStartReg))
                    {
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(a_strLocalStartReg);
                        if (key != null)
                        {
                            // The cast assumes SCS2Port is a DWORD and SCS2Path is present. A
                            // missing or mistyped value throws, and the outer catch shows it to
                            // the user.
                            nLocalServerPort = (int)key.GetValue("SCS2Port");
                            string strSCSPath = key.GetValue("SCS2Path").ToString();

                            /* start only 1 uniquely named server for this port
                              * Note: This mutex is global (on Windows OS will work across Sessions (session 0 and session 1)
                            */

                            bool bFirstMutex = false;
                            // The mutex name includes the port, so a separate server can run on
                            // each port. A "Global" prefix is not part of the name, so the name
                            // follows Windows' default namespace for the session.
                            Mutex mtxServerRunning = new Mutex(false,
                                                               "SCS2_BA35E009-84E1-4992-B3F6-DE52838DD93D_Port:" + nLocalServerPort.ToString(),
                                                               out bFirstMutex);
                            // createdNew is true only when no server, and no other client, holds a
                            // mutex of this name. Otherwise the server is taken to be running and
                            // is not started again.
                            if (bFirstMutex)
                            {
                                // Start default SCS server if not already running
                                try
                                {
                                    Process p = new Process();
                                    // Arguments passed to the server: local connections only, stop
                                    // on its own, and the port to listen on.
                                    p.StartInfo = new ProcessStartInfo(strSCSPath, "/onlyLocal /selfterminate /port:" + nLocalServerPort.ToString());
                                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(strSCSPath);
                                    p.Start();
                                }
                                catch (Exception)
                                {
                                    // The start failure is replaced with a localized message, and
                                    // the original exception is discarded. The mutex handle is
                                    // closed first, so a later attempt can start the server.
                                    mtxServerRunning.Close();
                                    throw new Exception(m_rm.getString("strServerStartError"));
                                }

                                // This loop polls until the server takes the mutex. WaitOne(0)
                                // succeeds while nobody else owns it, so each success is released
                                // again, and the loop ends when the server owns the mutex or 15
                                // seconds pass.
                                DateTime stTimeBreak = DateTime.Now;
                                while (DateTime.Now < (stTimeBreak + SERVER_START_TIME)
                                       && mtxServerRunning.WaitOne(0))
                                {
                                    // Releasing is required because this thread acquired the mutex
                                    // in WaitOne. Without the release the server could never take
                                    // ownership, and the loop would spin for the full timeout.
                                    mtxServerRunning.ReleaseMutex();
                                    Thread.Sleep(100);
                                }

                                // give the server time to start listening
                                Thread.Sleep(5000);

                            }
                            // Closing drops only this handle. The named mutex survives as long as
                            // the server holds it.
                            mtxServerRunning.Close();
                        }
                    }

                    // The third array element passes 0 to the connection, as in the remote case.
                    m_remoteClientConnection.connectToServer(new object[] { "127.0.0.1", nLocalServerPort, 0 });
                }
                else
                    m_remoteClientConnection.connectToServer(new object[] { a_strAddress, a_nServerPort, 0 });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
    }


    //----------------------------------------------------------------------------
    /// <summary>
    /// Overridden function to indicate that a Connection Dialog is available 
    /// in this plugin.  
    /// </summary>
    /// <value><c>true</c> if the hasConnectionDialog; otherwise, <c>false</c>.</value>
    /// <remarks>
    /// Usually referes to a RS232 style dialog containing serial ports and the like, but
    /// not used exclusively for this purpose.
    /// </remarks>
    //----------------------------------------------------------------------------
    public bool hasConnectionDialog
    {
      get
      {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::hasConnectionDialog");
            // Always true, so the host offers the connection dialog, which is routed to
            // showOtherDeviceDialog.
            return true;
      }
    }


    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets a value indicating whether this instance has a device
    /// addressing dialog.
    /// </summary>
    /// <value><c>true</c> if this instance has a device addressing dialog; otherwise, <c>false</c>.</value>
    //----------------------------------------------------------------------------
    public bool hasAddressingDialog
    {
        get
        {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::hasAddressingDialog");
            return true;
        }
    }


    //----------------------------------------------------------------------------
    /// <summary>
    /// Overriden function to return the name of connection dialog.
    /// </summary>
    /// <value>The name of the connection dialog.</value>
    //----------------------------------------------------------------------------
    public string connectionDialogName
    {
      get
      {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::connectionDialogName --> " + m_rm.getString("CCOMConnectionForm"));
            return m_rm.getString("CCOMConnectionForm");
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets the name of the addressing dialog.
    /// </summary>
    /// <value>The name of the addressing dialog.</value>
    //----------------------------------------------------------------------------
    public string addressingDialogName
    {
        get
        {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::addressingDialogName");
            // The host is told that an addressing dialog exists, yet asking for its name throws,
            // so callers must not request the name.
            throw new NotSupportedException();
        }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Gets the array of other dialog names.
    /// </summary>
    /// <value>The array of other dialog names.</value>
    //----------------------------------------------------------------------------
    public string[] otherDialogNames
    {
        get
        {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::otherDialogName");
            // Returned exactly as written, unlocalized, and used as a key by the host.
            return new string[] { "DeviceConneconnectionDialog" };
        }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Addressing is not done in a dialog of its own; returns an empty address.
    /// </summary>
    /// <param name="a_strCurrentAddress">The current address.</param>
    /// <returns>the new address</returns>
    //----------------------------------------------------------------------------
    public string showAddressingDialog(string a_strCurrentAddress)
    {

        // The current address is ignored, and an empty string is returned without showing any UI.
        return "";
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Using generically named parameters, shows the COMConnectionDialog. This 
    /// dialog must support allowing the connection to be unspecified. 
    /// </summary>
    /// <param name="a_strConnections">A_STR_CONNECTIONS.</param>
    /// <param name="a_strConnectionsDisplayName">A_STR_CONNECTIONS_DISPLAY_NAME.</param>
    /// <param name="a_nShowCount">A_N_SHOW_COUNT.</param>
    /// <param name="a_bDetectAvailable">if set to <c>true</c> [A_B_DETECT_AVAILABLE].</param>
    /// <param name="a_strBaudRates">A_STR_BAUD_RATES.</param>
    /// <param name="a_nBaudRateIndex">Index of the A_N_BAUD_RATE.</param>
    /// <returns>BaudRate</returns>
    //----------------------------------------------------------------------------
    protected string showCOMConnectionDialog(string[] a_strConnections, string[] a_strConnectionsDisplayName,
                                        int a_nShowCount, bool a_bDetectAvailable,
                                                                    string[] a_strBaudRates, int a_nBaudRateIndex)
    {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showCOMConnectionDialog");
            CCOMConnectionDlg dlg = new CCOMConnectionDlg(m_remoteClientConnection, m_rm, a_strConnections,
                a_strConnectionsDisplayName, a_nShowCount, a_bDetectAvailable, a_strBaudRates, a_nBaudRateIndex, null);

            // Unlike showServerDialog, this has no null check, so it throws when no main window
            // exists.
            dlg.Owner = Application.Current.MainWindow;
            bool? bResult = dlg.ShowDialog();

            if (bResult == true)
    {
        return dlg.baudRate;
    }
    // Null means the user cancelled, as distinct from a chosen baud rate.
    return null;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Shows the device connection dialog and saves the current connection.
    /// </summary>
    //---------------------------------------------------------------------------
    public void showConnectionDialog()
    {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 1");

        if (remoteClientConnection == null)
        {
            // This guard is outside the try block, so the exception reaches the caller instead of
            // being logged.
            throw new System.InvalidOperationException("It is not allowed to call the connectionDialog when there is no connection.");
        }
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 2");
        try
        {
            // The list is copied into an array that is never read afterwards. Enumerating it still
            // calls getPossibleConnections, which can throw into the catch below.
            IList<CConnectionInfo> cUniversalConnectionList = remoteClientConnection.getPossibleConnections();

            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 3");
            CConnectionInfo[] rgcUniversalConnections = new CConnectionInfo[cUniversalConnectionList.Count];
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 4");
            cUniversalConnectionList.CopyTo(rgcUniversalConnections, 0);
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 5");

            // bring up the other device connection dialog
            showOtherDeviceDialog(0);
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 6");
            // The connection string is saved even when the device dialog was cancelled or failed
            // inside. Next time, setupConnection reads it back.
            saveStringParam("KTSPPGUI", "Connection", remoteClientConnection.connection);
                  }
        catch (Exception ex)
        {
            // Every failure after the null check is only logged, so the caller cannot tell success
            // from failure.
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:showConnectionDialog" + ex.Message + "\r\n" + ex.StackTrace);
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Shows the DeviceConnectionDialog where Tcp/Ip, USB, and RS232 parameters can be specified.
    /// </summary>
    /// <param name="a_nIndex">A_N_INDEX.</param>
    //---------------------------------------------------------------------------
    public void showOtherDeviceDialog(int a_nIndex)
    {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showOtherDeviceDialog");
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 1");
            if (remoteClientConnection == null)
            {
                throw new System.InvalidOperationException("It is not allowed to call the connectionDialog when there is no connection.");
            }
        try
        {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::showConnectionDialog() 2");
            IList<CConnectionInfo> cUniversalConnectionList = remoteClientConnection.getPossibleConnections();

            bool bIsTcp = loadBoolParam("KTSPPGUI", "IsTcp", false);
            bool bIsUSB = loadBoolParam("KTSPPGUI", "IsUSB", true);
            bool bIsRS232 = loadBoolParam("KTSPPGUI", "IsRS232", false);
            bool bIsHostname = loadBoolParam("KTSPPGUI", "IsHostname", false);
            bool bIsBaud9600 = loadBoolParam("KTSPPGUI", "IsBaud9600", true);
            bool bIsAES256 = loadBoolParam("KTSPPGUI", "IsAES256", true);
            string strKeyCode = loadStringParam("KTSPPGUI", "KeyCode", "1732");
            string strPhone = loadStringParam("KTSPPGUI", "Phone", "");
            string strStation = loadStringParam("KTSPPGUI", "Station", "255");
            string strPort = loadStringParam("KTSPPGUI", "COM", "COM1");
            string strStationModem = loadStringParam("KTSPPGUI", "StationModem", "255");
            string strHostname = loadStringParam("KTSPPGUI", "hostname", "");
            string strHostAddress = loadStringParam("KTSPPGUI", "ipaddress", "");
            string strGatewayPort = loadStringParam("KTSPPGUI", "GatewayPort", "502");
            string strAESKey = loadStringParam("KTSPPGUI", "AESKey", "");

                      CDeviceConnectionDialog dlg = new CDeviceConnectionDialog(m_rm);

            // Load the dialog with the current parameters
            dlg.Usb = bIsUSB;
            dlg.Tcpip = bIsTcp;
            dlg.Rs232 = bIsRS232;
            dlg.KeyCode = strKeyCode;
            dlg.Phone = strPhone;
            dlg.Station = strStation;
            dlg.StationModem = strStationModem;
            dlg.IsHostname = bIsHostname;
            dlg.IPAddress = strHostAddress;
            dlg.Hostname = strHostname;
            dlg.BaudIs9600 = bIsBaud9600;
            dlg.Port = strPort;
            dlg.GatewayPort = strGatewayPort;
            dlg.AESKey = strAESKey;
            dlg.IsAES256 = bIsAES256;

#pragma warning disable CS0618 // Type or member is obsolete
            // The dialog lists connection display names as port choices. Building this list calls
            // an obsolete member, which is why the warning is suppressed.
            dlg.SerialPorts = cUniversalConnectionList.Select(connection => connection.connectionDisplayName).ToList();
#pragma warning restore CS0618 // Type or member is obsolete

            // Settings are written only on OK; on cancel, the registry keeps its earlier values.
            if (dlg.ShowDialog() == true)
                    {
                        saveBoolParam("KTSPPGUI", "IsTcp", dlg.Tcpip);
                        saveBoolParam("KTSPPGUI", "IsUSB", dlg.Usb);
                        saveBoolParam("KTSPPGUI", "IsRS232", dlg.Rs232);
                        saveBoolParam("KTSPPGUI", "IsHostname", dlg.IsHostname);
                        saveBoolParam("KTSPPGUI", "IsBaud9600", dlg.BaudIs9600);
                        saveBoolParam("KTSPPGUI", "IsAES256", dlg.IsAES256);
                        saveStringParam("KTSPPGUI", "KeyCode", dlg.KeyCode);
                        saveStringParam("KTSPPGUI", "Phone", dlg.Phone);
                        saveStringParam("KTSPPGUI", "Station", dlg.Station);
                        saveStringParam("KTSPPGUI", "StationModem", dlg.StationModem);
                        saveStringParam("KTSPPGUI", "hostname", dlg.Hostname);
                        saveStringParam("KTSPPGUI", "ipaddress", dlg.IPAddress);
                        saveStringParam("KTSPPGUI", "GatewayPort", dlg.GatewayPort);
                        saveStringParam("KTSPPGUI", "AESKey", dlg.AESKey);
                        // RegistryKey.SetValue throws on a null value, so a missing port is stored
                        // as an empty string.
                        if (dlg.Port == null)
                            dlg.Port = "";
                        saveStringParam("KTSPPGUI", "COM", dlg.Port);
                    }
            }
        catch (Exception ex)
        {
            m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:showOtherDialog" + ex.Message + "\r\n" + ex.StackTrace);
        }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Override to get the description for a particular 
    /// CReadWriteParameterError enumeration. 
    /// </summary>
    /// <param name="a_error">The particular error enumeration to get text for.</param>
    /// <returns> A user readable description of the specified error enumeration. </returns>
    /// <remarks>
    /// If errorEnum is RWParameterErrorEnum.Unknown, 
    /// then errorText should be a user readable description of the error.  
    /// 
    /// If errorEnum is is anything else, errorText should be null.
    /// 
    /// NOTE: This method is public by necessity. It should only be called within the
    /// implementation of getParameterErrorText.
    /// </remarks>
    //----------------------------------------------------------------------------
    public string getParameterErrorEnumText(RWParameterErrorEnum a_error)
    {
      switch (a_error)
      {
        // No error maps to an empty string.
        case RWParameterErrorEnum.Ok:
          return "";
        case RWParameterErrorEnum.Unknown:
          return "An other error occured!";
        case RWParameterErrorEnum.NotConnected:
          return m_rm.getString("strNotConnected");
        case RWParameterErrorEnum.Timeout:
          // The stored transport decides the message, with the same default (USB) as the device
          // dialog and setCommunicationParameters.
          if (loadBoolParam("KTSPPGUI", "IsUSB", true))
          {
            return m_rm.getString("strUSBTimeout");
          }
          else
          {
            return m_rm.getString("strCOMTimeout");
          } // end if ... else
        case RWParameterErrorEnum.WriteProtected:
          return m_rm.getString("strWriteProtected");
        case RWParameterErrorEnum.Busy:
          return m_rm.getString("strBusy");
        // Categories not listed here get an empty string rather than generic text.
        default:
          return "";
      } // switch
    }
    // end getParameterErrorEnumText

    //----------------------------------------------------------------------------
    /// <summary>
    /// Sets up the connection.  Sets up the remote connection parameters based
    /// on the registry values.  
    /// </summary>
    //----------------------------------------------------------------------------
    protected void setupConnection()
    {
        try
        {
            m_Logger.Log("IXRIRIO.KTSPPGUI::setupConnection");
            if (remoteClientConnection != null)
            {
                // This type name tells the client which device module to load, and it must be set
                // before the connection string.
                remoteClientConnection.setScmTypeName("IXRIRIO.KTSPPSCM2.CKTSPPSCM2, KTSPPSCM2");
                // If no connection has been saved yet, the connection defaults to "COM1".
                remoteClientConnection.connection = loadStringParam("KTSPPGUI", "Connection", "COM1");
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Loads the bool param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_bDefault">if set to <c>true</c> [A_B_DEFAULT].</param>
    //----------------------------------------------------------------------------
    protected bool loadBoolParam(string a_strName, string a_strKeyName, bool a_bDefault)
    {
      // CreateSubKey opens the key, or creates it if missing, under HKCU, so loading never fails
      // because the key is absent. The same path is used by every helper below.
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        if (key.GetValue(a_strKeyName) == null)
          return a_bDefault;
        // The cast requires a DWORD value; any non-zero value reads as true. A value of another
        // type throws InvalidCastException.
        return ((int)key.GetValue(a_strKeyName) != 0);
      }
      finally
      {
        key.Close();
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Loads the string param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_strDefault">A_STR_DEFAULT.</param>
    //----------------------------------------------------------------------------
    protected string loadStringParam(string a_strName, string a_strKeyName, string a_strDefault)
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        if (key.GetValue(a_strKeyName) == null)
          return a_strDefault;
        // The cast requires a string value. A value of another type, such as a DWORD, throws
        // instead of falling back to the default.
        return (string)key.GetValue(a_strKeyName);
      }
      finally
      {
        key.Close();
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Loads the int param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_nDefault">A_N_DEFAULT.</param>
    //----------------------------------------------------------------------------
    protected int loadIntParam(string a_strName, string a_strKeyName, int a_nDefault)
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        if (key.GetValue(a_strKeyName) == null)
          return a_nDefault;
        // The cast requires a DWORD value; a string-typed value throws InvalidCastException.
        return (int)key.GetValue(a_strKeyName);
      }
      finally
      {
        key.Close();
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Saves the bool param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_bValue">A_B_VALUE.</param>
    //----------------------------------------------------------------------------
    protected void saveBoolParam(string a_strName, string a_strKeyName, bool a_bValue)
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        // Booleans are stored as DWORD 0 or 1, so that loadBoolParam can cast them back to int.
        int nValue = 0;
        if (a_bValue)
          nValue = 1;
        key.SetValue(a_strKeyName, nValue);
      }
      finally
      {
        key.Close();
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Saves the string param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_strValue">A_STR_VALUE.</param>
    //----------------------------------------------------------------------------
    protected void saveStringParam(string a_strName, string a_strKeyName, string a_strValue)
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        // A null value throws ArgumentNullException from SetValue; the key is still closed by the
        // finally block.
        key.SetValue(a_strKeyName, a_strValue);
      }
      finally
      {
        key.Close();
      }
    }

    //----------------------------------------------------------------------------
    /// <summary>
    /// Saves the int param.
    /// </summary>
    /// <param name="a_strName">A_STR_NAME.</param>
    /// <param name="a_strKeyName">A_STR_KEY_NAME.</param>
    /// <param name="a_nValue">A_N_VALUE.</param>
    //----------------------------------------------------------------------------
    protected void saveIntParam(string a_strName, string a_strKeyName, int a_nValue)
    {
      RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXRIRIO AG\\KTCommSCM_CS\\" + a_strName);
      try
      {
        // An int is stored as REG_DWORD, matching the cast in loadIntParam.
        key.SetValue(a_strKeyName, a_nValue);
      }
      finally
      {
        key.Close();
      }
    }
    #region IDisposable Members

    public void Dispose()
    {
         m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:Dispose entering");

        // Returns early when there is no connection, and then the leaving message is not logged.
        if (m_remoteClientConnection == null)
            return;
        if (m_remoteClientConnection.isServerConnected)
            m_remoteClientConnection.disconnectFromServer();
        
        // Dispose remote client if it supports disposing
        if (m_remoteClientConnection is IDisposable)
        {
           ((IDisposable)m_remoteClientConnection).Dispose();
        }
        // Cleared so that a second Dispose call returns at once.
        m_remoteClientConnection = null;

        m_Logger.Log("IXRIRIO_TV4.KTSPPGUI::CKTSPPGUI:Dispose leaving");
    }

    #endregion
  }//end CKTSPPGUI
}//end namespace
