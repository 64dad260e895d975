using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    /// <summary>
    /// View model of the user database tanks page. (Declaration only; issue 9 fills it.)
    /// </summary>
    public class CUserDatabaseTanksViewModel
    {
        public CUserDatabaseTanksViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseTrovisViewService a_trovisViewService)
        {
        }
    }
}
