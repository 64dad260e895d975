/*
 * Shows the project data's customer name, plant name and multi-line comment in text boxes; the
 * callback passed to addButtons writes all three back and sets the database's modified flag, so
 * the project counts as changed even when no text differs.
 */
using System.Windows.Controls;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// Edits the customer data of the current project; OK takes them and marks the project
    /// modified.
    /// </summary>
    public class CCustomerDataDlg : CSimpleDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CCustomerDataDlg(CApplicationControlManager a_manager) : base("strCustomerDataTitle")
        {
            TextBox l_customer = addRow("strCustomerName", new TextBox() { Text = a_manager.projectData.customerName });
            TextBox l_plant = addRow("strPlantName", new TextBox() { Text = a_manager.projectData.plantName });
            // AcceptsReturn lets Enter insert line breaks, and the fixed height of 80 shows
            // several lines.
            TextBox l_comment = addRow("strComment", new TextBox() { Text = a_manager.projectData.comment, AcceptsReturn = true, Height = 80 });
            addButtons(() =>
            {
                a_manager.projectData.customerName = l_customer.Text;
                a_manager.projectData.plantName = l_plant.Text;
                a_manager.projectData.comment = l_comment.Text;
                a_manager.database.modified = true;
            }, true);
        }
    }
}
