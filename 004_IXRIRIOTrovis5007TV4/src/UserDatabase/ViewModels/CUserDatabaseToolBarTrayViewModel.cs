using System.Windows.Input;
using IXRIRIO.Common.Controls.Mvvm;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    /// <summary>
    /// View model of the tool bar of a user database page: the service and list whose search
    /// text the search box sets, and the command that adds the entry of the module's parameters.
    /// </summary>
    public class CUserDatabaseToolBarTrayViewModel
    {
        /// <summary>
        /// Tool bar of the media page: adds the active medium and selects it.
        /// </summary>
        public CUserDatabaseToolBarTrayViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseMediaInfoTrovisViewService a_trovisViewService, IViewModelSelection a_viewModelSelection)
        {
            UserDatabaseService = a_userDatabaseService;
            DataMode = EUserDatabaseDataModes.MediumInfo;
            AddFromTrovisViewCommand = new CRelayCommand(() =>
            {
                CUserDatabaseMediumInfo l_mediumInfo = a_trovisViewService.GetCurrentMediumInfo();
                a_userDatabaseService.AddMediumInfo(l_mediumInfo);
                a_viewModelSelection.SelectViewModelOfItem(l_mediumInfo);
            });
        }

        /// <summary>
        /// Tool bar of the tanks page: adds the tank and selects it.
        /// </summary>
        public CUserDatabaseToolBarTrayViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseTanksInfoTrovisViewService a_trovisViewService, IViewModelSelection a_viewModelSelection)
        {
            UserDatabaseService = a_userDatabaseService;
            DataMode = EUserDatabaseDataModes.TanksInfo;
            AddFromTrovisViewCommand = new CRelayCommand(() =>
            {
                CUserDatabaseTankInfo l_tankInfo = a_trovisViewService.GetCurrentTankInfo();
                a_userDatabaseService.AddTankInfo(l_tankInfo);
                a_viewModelSelection.SelectViewModelOfItem(l_tankInfo);
            });
        }

        public IUserDatabaseService UserDatabaseService { get; }

        /// <summary>
        /// Which search text of the service the search box sets.
        /// </summary>
        public EUserDatabaseDataModes DataMode { get; }

        public ICommand AddFromTrovisViewCommand { get; }
    }
}
