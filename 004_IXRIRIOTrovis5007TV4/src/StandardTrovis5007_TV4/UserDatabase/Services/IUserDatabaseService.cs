using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The media and tanks the user keeps. (Declaration only; issue 9 fills it.)
    /// </summary>
    public interface IUserDatabaseService
    {
        IEnumerable<CUserDatabaseMediumInfo> MediaInfo { get; }

        event NotifyCollectionChangedEventHandler MediaInfoChanged;

        event EventHandler MediumInfoFilterChanged;

        string MediumInfoFilter { get; set; }

        string TanksInfoFilter { get; set; }

        void DeleteMediumInfo(CUserDatabaseMediumInfo a_mediumInfo);

        bool ReplaceMediumInfo(CUserDatabaseMediumInfo a_oldMediumInfo, CUserDatabaseMediumInfo a_newMediumInfo);
    }
}
