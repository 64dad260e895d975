using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using IXRIRIO.Common;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    /// <summary>
    /// Lists the tanks of the user database for one grid, kept in step with the service, sorted
    /// by id and filtered by the service's search text; deletes a tank or writes it into the
    /// module's parameters.
    /// </summary>
    public class CUserDatabaseTanksViewModel : CNotifyPropertyChangedObject, IViewModelSelection
    {
        private readonly ObservableCollection<CUserDatabaseTankInfo> m_tanksInfo = new ObservableCollection<CUserDatabaseTankInfo>();

        private readonly IUserDatabaseService m_userDatabaseService;

        private readonly IUserDatabaseTanksInfoTrovisViewService m_trovisViewService;

        private CUserDatabaseTankInfo m_selectedTankInfo;

        public CUserDatabaseTanksViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseTanksInfoTrovisViewService a_trovisViewService)
        {
            m_userDatabaseService = a_userDatabaseService;
            m_trovisViewService = a_trovisViewService;
            UserDatabaseTanksInfoView = CollectionViewSource.GetDefaultView(m_tanksInfo);
            UserDatabaseTanksInfoView.SortDescriptions.Add(new SortDescription(nameof(CUserDatabaseTankInfo.id), ListSortDirection.Ascending));
            UserDatabaseToolBarTrayViewModel = new CUserDatabaseToolBarTrayViewModel(a_userDatabaseService, a_trovisViewService, this);
            DeleteCommand = new CDelegateCommand(a_item => a_userDatabaseService.DeleteTankInfo((CUserDatabaseTankInfo)a_item));
            MoveToTrovisViewCommand = new CDelegateCommand(a_item => a_trovisViewService.SetCurrentTankInfo((CUserDatabaseTankInfo)a_item));
            readTanks();

            // The list is read again on every change of the service; there are few tanks.
            a_userDatabaseService.TanksInfoChanged += (sender, e) => readTanks();
            a_userDatabaseService.TanksInfoFilterChanged += (sender, e) => UserDatabaseTanksInfoView.Filter = tankHitsSearchText;
            a_trovisViewService.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IUserDatabaseTrovisViewService.isOnlineModeActive))
                    raisePropertyChangedEvent(nameof(IsOnlineModeActive));
            };
        }

        public ICollectionView UserDatabaseTanksInfoView { get; }

        public CUserDatabaseTankInfo SelectedTankInfo
        {
            get => m_selectedTankInfo;
            set => setProperty(ref m_selectedTankInfo, value);
        }

        public CUserDatabaseToolBarTrayViewModel UserDatabaseToolBarTrayViewModel { get; }

        /// <summary>
        /// Deletes the tank given as parameter.
        /// </summary>
        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Writes the tank given as parameter into the module's parameters.
        /// </summary>
        public ICommand MoveToTrovisViewCommand { get; }

        public bool IsOnlineModeActive => m_trovisViewService.isOnlineModeActive;

        /// <summary>
        /// Selects the given tank, or none.
        /// </summary>
        public void SelectViewModelOfItem(object a_item)
        {
            SelectedTankInfo = m_tanksInfo.FirstOrDefault(a_tankInfo => a_tankInfo.Equals(a_item));
        }

        private void readTanks()
        {
            m_tanksInfo.Clear();
            foreach (CUserDatabaseTankInfo l_tankInfo in m_userDatabaseService.TanksInfo)
            {
                m_tanksInfo.Add(l_tankInfo);
            }
        }

        /// <summary>
        /// Case-insensitive search in the id, the shapes and the dimensions (a comma counts as a dot).
        /// </summary>
        private bool tankHitsSearchText(object a_item)
        {
            CUserDatabaseTankInfo l_tankInfo = (CUserDatabaseTankInfo)a_item;
            string l_strSearchText = m_userDatabaseService.TanksInfoFilter.ToLowerInvariant().Replace(',', '.');
            return new[] { l_tankInfo.id, l_tankInfo.containerType.ToString(), l_tankInfo.bottomShape.ToString(),
                           l_tankInfo.length.ToString(CultureInfo.InvariantCulture), l_tankInfo.diameter.ToString(CultureInfo.InvariantCulture) }
                .Any(a_strText => a_strText.ToLowerInvariant().Contains(l_strSearchText));
        }
    }
}
