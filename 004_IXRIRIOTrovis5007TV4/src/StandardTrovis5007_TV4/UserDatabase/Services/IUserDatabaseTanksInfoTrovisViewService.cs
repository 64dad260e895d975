namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The program's side of the tanks page: the tank of the module's parameters.
    /// </summary>
    public interface IUserDatabaseTanksInfoTrovisViewService : IUserDatabaseTrovisViewService
    {
        void SetCurrentTankInfo(CUserDatabaseTankInfo a_tankInfo);

        CUserDatabaseTankInfo GetCurrentTankInfo();
    }
}
