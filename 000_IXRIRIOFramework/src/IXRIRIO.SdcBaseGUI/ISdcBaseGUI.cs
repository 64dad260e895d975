using System.Collections.Generic;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.SbcSCSClient;

namespace IXRIRIO.SdcBaseGUI
{
    /// <summary>
    /// Protocol GUI plug-in of a device module (the module's Protocol gui="..."): it sets up the
    /// connection to the device's communication module, offers its connection dialogs, and turns
    /// parameter errors into texts.
    /// </summary>
    public interface ISdcBaseGUI
    {
        /// <summary>
        /// The connection, once showServerDialog has set it up; otherwise null.
        /// </summary>
        IRemoteClientConnection remoteClientConnection { get; }
        string language { get; set; }

        /// <summary>
        /// Sets up the connection; the dialog is shown if a_bShowAlways or the settings need it.
        /// </summary>
        void showServerDialog(bool a_bShowAlways);
        void showServerDialog(bool a_bShowAlways, string a_strLocalStartReg);
        string serverDialogName { get; }

        /// <summary>
        /// Completes the host's communication parameters with the plug-in's and hands them to the
        /// connection.
        /// </summary>
        void setCommunicationParameters(SortedList<string, string> a_communicationParameters);
        string getCommunicationParameter(string a_strParameterName);
        IList<string> getCommunicationParameterNames();

        bool hasConnectionDialog { get; }
        string connectionDialogName { get; }
        void showConnectionDialog();
        bool hasAddressingDialog { get; }
        string addressingDialogName { get; }

        /// <summary>
        /// Returns the new address.
        /// </summary>
        string showAddressingDialog(string a_strCurrentAddress);

        /// <summary>
        /// Names of further dialogs; showOtherDeviceDialog(i) shows the i-th.
        /// </summary>
        string[] otherDialogNames { get; }
        void showOtherDeviceDialog(int a_nIndex);

        /// <summary>
        /// Text for the user of a parameter's read or write error.
        /// </summary>
        string getParameterErrorText(CReadWriteParameter a_readWriteParameter);
        string getParameterErrorEnumText(RWParameterErrorEnum a_error);
    }
}
