using System;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The program's side of the media page: the active medium of the module's parameters.
    /// </summary>
    public interface IUserDatabaseMediaInfoTrovisViewService : IUserDatabaseTrovisViewService
    {
        string OperatingPressureUnit { get; }

        event EventHandler OperatingPressureUnitChanged;

        void SetCurrentMediumInfo(CUserDatabaseMediumInfo a_mediumInfo);

        CUserDatabaseMediumInfo GetCurrentMediumInfo();
    }
}
