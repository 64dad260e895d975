using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    /// <summary>
    /// View model of the user database tool bar. (Declaration only; issue 9 fills it.)
    /// </summary>
    public class CUserDatabaseToolBarTrayViewModel
    {
        public CUserDatabaseToolBarTrayViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseMediaInfoTrovisViewService a_trovisViewService, IViewModelSelection a_viewModelSelection)
        {
        }
    }
}
