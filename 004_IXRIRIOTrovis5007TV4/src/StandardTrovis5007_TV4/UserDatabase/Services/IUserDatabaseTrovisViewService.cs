using System.ComponentModel;

namespace IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services
{
    /// <summary>
    /// The program's side of a user database page.
    /// </summary>
    public interface IUserDatabaseTrovisViewService : INotifyPropertyChanged
    {
        bool isOnlineModeActive { get; }
    }
}
