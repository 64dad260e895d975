using System.ComponentModel;
using IXRIRIO.StandardTrovisCommonSIF;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Data core of the user database tanks page. (Declaration only; issue 9 fills it.)
    /// </summary>
    public class CUserDatabaseTanksSIF : CBaseSif, IUserDatabaseTrovisViewService
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool isOnlineModeActive { get; set; }
    }
}
