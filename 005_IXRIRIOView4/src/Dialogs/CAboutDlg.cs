using System.Reflection;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// About box: the program's version and the module and data version of the current project.
    /// </summary>
    public class CAboutDlg : CSimpleDialog
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CAboutDlg(CApplicationControlManager a_manager) : base("strAboutTitle")
        {
            addTextRow("strProgramVersion", CGUIResourceManager.getText("strProgramName") + " " + Assembly.GetExecutingAssembly().GetName().Version);
            if (a_manager.database != null)
            {
                addTextRow("strModule", a_manager.database.moduleTitle + " (" + a_manager.database.moduleKey + ")");
                addTextRow("strVersion", a_manager.database.versionNr.ToString());
            }
            addButtons(null, false);
        }
    }
}
