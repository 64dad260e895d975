using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The shared user database service. (Declaration only; issue 9 fills it.)
    /// </summary>
    public class CUserDatabaseService : IUserDatabaseService, INotifyPropertyChanged
    {
        public static CUserDatabaseService GetInstance(IApplicationInfo a_applicationInfo, bool a_bCreate)
        {
            throw new NotImplementedException();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler MediaInfoChanged;

        public event EventHandler MediumInfoFilterChanged;

        public bool IsUserDatabaseModified { get; private set; }

        public IEnumerable<CUserDatabaseMediumInfo> MediaInfo { get; private set; }

        public string MediumInfoFilter { get; set; }

        public string TanksInfoFilter { get; set; }

        public void DeleteMediumInfo(CUserDatabaseMediumInfo a_mediumInfo)
        {
            throw new NotImplementedException();
        }

        public bool ReplaceMediumInfo(CUserDatabaseMediumInfo a_oldMediumInfo, CUserDatabaseMediumInfo a_newMediumInfo)
        {
            throw new NotImplementedException();
        }
    }
}
