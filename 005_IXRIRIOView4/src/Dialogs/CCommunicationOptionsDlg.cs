using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// Edits the communication parameters of the current module's protocol; OK takes them.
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
            Dictionary<string, TextBox> l_boxes = l_protocol.communicationParameters.ToDictionary(p => p.Key, p => new TextBox() { Text = p.Value });
            foreach (KeyValuePair<string, TextBox> l_box in l_boxes)
            {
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
