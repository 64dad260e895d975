using IXRIRIO.TrovisView4Logic;

namespace IXRIRIO.View4
{
    /// <summary>
    /// The program: its one application control manager and the database of the current project.
    /// </summary>
    public static class CProgramm
    {
        /// <summary>
        /// The application control manager, created once for the whole process before any command.
        /// </summary>
        public static readonly CApplicationControlManager applicationControlManager = new CApplicationControlManager();

        /// <summary>
        /// The database of the current project, null before the first one.
        /// </summary>
        public static CTV4BaseDatabase database
        {
            get { return applicationControlManager.database; }
        }
    }
}
