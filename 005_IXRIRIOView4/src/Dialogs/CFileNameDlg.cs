using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// Shows the full name of the current project file.
    /// </summary>
    public class CFileNameDlg : CSimpleDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CFileNameDlg(CApplicationControlManager a_manager) : base("strFileNameTitle")
        {
            addTextRow("strFileName", a_manager.fileName ?? CGUIResourceManager.getText("strNewFile"));
            addButtons(null, false);
        }
    }
}
