using System;
using System.ComponentModel;
using IXRIRIO.StandardTrovisCommonSIF;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase
{
    /// <summary>
    /// Data core of the user database media page. (Declaration only; issue 9 fills it.)
    /// </summary>
    public class CUserDatabaseMediaSIF : CBaseSif, IUserDatabaseMediaInfoTrovisViewService
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler OperatingPressureUnitChanged;

        public bool isOnlineModeActive { get; set; }

        public string OperatingPressureUnit { get; set; }

        public void SetCurrentMediumInfo(CUserDatabaseMediumInfo a_mediumInfo)
        {
            throw new NotImplementedException();
        }

        public CUserDatabaseMediumInfo GetCurrentMediumInfo()
        {
            throw new NotImplementedException();
        }
    }
}
