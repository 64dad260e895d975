/*
 * Builds the dialog from the current main table's protocol table and the manager's protocol GUI: a
 * row naming the protocol library, a button for each dialog the GUI offers, then one text box per
 * communication parameter, filled with its present value. The boxes only hold edits; the callback
 * given to addButtons copies each box back under its key, so nothing in the protocol table changes
 * until that callback runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.SdcBaseGUI;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// Edits the communication parameters of the current module's protocol; OK takes them. The
    /// buttons open the dialogs of the protocol plug-in (server, connection and other device dialogs).
    /// </summary>
    public class CCommunicationOptionsDlg : CSimpleDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CCommunicationOptionsDlg(CApplicationControlManager a_manager) : base("strCommunicationOptionsTitle")
        {
            CSdcProtocolTable l_protocol = (CSdcProtocolTable)a_manager.database.currentMainTable.currentSdcProtocolTable;
            addTextRow("strProtocol", l_protocol.library);
            ISdcBaseGUI l_gui = a_manager.sdcBaseGUI;
            if (!string.IsNullOrEmpty(l_gui.serverDialogName))
            {
                addRow(null, new Button() { Content = l_gui.serverDialogName }).Click += (s, e) => l_gui.showServerDialog(true);
            }
            if (l_gui.hasConnectionDialog)
            {
                addRow(null, new Button() { Content = l_gui.connectionDialogName }).Click += (s, e) => l_gui.showConnectionDialog();
            }
            for (int i = 0; i < l_gui.otherDialogNames.Length; i++)
            {
                // Copy of i for the lambda: the for variable is one shared variable, so capturing
                // i would give every button the final value, otherDialogNames.Length, which is
                // past the end.
                int l_nIndex = i;
                addRow(null, new Button() { Content = l_gui.otherDialogNames[i] }).Click += (s, e) => l_gui.showOtherDeviceDialog(l_nIndex);
            }
            Dictionary<string, TextBox> l_boxes = l_protocol.communicationParameters.ToDictionary(p => p.Key, p => new TextBox() { Text = p.Value });
            foreach (KeyValuePair<string, TextBox> l_box in l_boxes)
            {
                // The parameter name goes in its own label, since addRow gets no text key for it.
                m_ctrlContent.Children.Add(new Label() { Content = l_box.Key });
                addRow(null, l_box.Value);
            }
            addButtons(() =>
            {
                foreach (KeyValuePair<string, TextBox> l_box in l_boxes)
                {
                    l_protocol.communicationParameters[l_box.Key] = l_box.Value.Text;
                }
            }, true);
        }
    }
}
