/*
 * Holds the user's media and tanks, with a search text for each page. Each list has its own change
 * event, and only media can be replaced in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The media and tanks the user keeps, with the search texts of their pages.
    /// </summary>
    public interface IUserDatabaseService
    {
        IEnumerable<CUserDatabaseMediumInfo> MediaInfo { get; }

        IEnumerable<CUserDatabaseTankInfo> TanksInfo { get; }

        /// <summary>
        /// In CUserDatabaseService it is raised after the file is written, with Add, Remove with
        /// index, or Replace with index.
        /// </summary>
        event NotifyCollectionChangedEventHandler MediaInfoChanged;

        event NotifyCollectionChangedEventHandler TanksInfoChanged;

        event EventHandler MediumInfoFilterChanged;

        event EventHandler TanksInfoFilterChanged;

        string MediumInfoFilter { get; set; }

        string TanksInfoFilter { get; set; }

        void AddMediumInfo(CUserDatabaseMediumInfo a_mediumInfo);

        void DeleteMediumInfo(CUserDatabaseMediumInfo a_mediumInfo);

        /// <summary>
        /// Returns false when IndexOf finds no old entry; the new one is then not added.
        /// </summary>
        bool ReplaceMediumInfo(CUserDatabaseMediumInfo a_oldMediumInfo, CUserDatabaseMediumInfo a_newMediumInfo);

        void AddTankInfo(CUserDatabaseTankInfo a_tankInfo);

        void DeleteTankInfo(CUserDatabaseTankInfo a_tankInfo);
    }
}
