/*
 * Keeps a sorted, filterable list of row view models that mirrors the user database service's
 * media collection and tracks the selected row. The constructor builds one row per existing
 * medium. It then subscribes to the service's collection and filter events, so rows are added,
 * removed or swapped as the service's list changes, and the view's filter is set when the search
 * text changes. The pressure column header is re-announced when the pressure unit or the display
 * language changes. Rows and the toolbar receive this instance as IViewModelSelection so they can
 * select a row by its underlying medium.
 */
namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Collections.Specialized;
    using System.Windows.Data;

    using IXRIRIO.Common;
    using IXRIRIO.StandardTrovis5007_TV4;
    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

    public class CUserDatabaseMediaViewModel
        : CNotifyPropertyChangedObject,
          IViewModelSelection
    {
        /// <summary>
        /// Backing list for UserDatabaseMediumInfoView; rows stay in insertion order here, while
        /// sorting and filtering happen only in the view.
        /// </summary>
        private readonly ObservableCollection<CUserDatabaseMediumInfoViewModel> m_mediumInfoViewModels =
            new ObservableCollection<CUserDatabaseMediumInfoViewModel>();

        private CUserDatabaseMediumInfoViewModel m_selectedMediumInfo;

        private readonly IUserDatabaseMediaInfoTrovisViewService m_userDatabaseMediaInfoTrovisViewService;

        private readonly IUserDatabaseService m_userDatabaseService;

        /// <summary>
        /// Joins the localized header text with the current unit in parentheses, for example the
        /// text followed by " (bar)". It is rebuilt on every read, so the constructor's handlers
        /// only need to raise a change notification.
        /// </summary>
        public string OperationPressureColumnHeader
            => $"{CMediaResources.languageStrings[nameof(this.OperationPressureColumnHeader)]} ({this.m_userDatabaseMediaInfoTrovisViewService.OperatingPressureUnit})";

        public ICollectionView UserDatabaseMediumInfoView { get; }

        public CUserDatabaseMediumInfoViewModel SelectedMediumInfo
        {
            get => this.m_selectedMediumInfo;

            set => setProperty(ref this.m_selectedMediumInfo, value);
        }

        public CUserDatabaseToolBarTrayViewModel UserDatabaseToolBarTrayViewModel { get; }

        public CUserDatabaseMediaViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseMediaInfoTrovisViewService a_userDatabaseMediaInfoTrovisViewService)
        {
            this.m_userDatabaseService = a_userDatabaseService;
            this.m_userDatabaseMediaInfoTrovisViewService = a_userDatabaseMediaInfoTrovisViewService;
            this.UserDatabaseMediumInfoView = CollectionViewSource.GetDefaultView(this.m_mediumInfoViewModels);
            // Sorts on the nested path MediumInfo.gas, so rows appear in ascending medium name
            // order whatever order they were added in.
            this.UserDatabaseMediumInfoView.SortDescriptions.Add(new SortDescription("MediumInfo.gas", ListSortDirection.Ascending));
            this.UserDatabaseToolBarTrayViewModel = new CUserDatabaseToolBarTrayViewModel(a_userDatabaseService, this.m_userDatabaseMediaInfoTrovisViewService, this);

            // Seeds rows from the media already in the service before subscribing, so the change
            // handler only sees later changes.
            foreach (CUserDatabaseMediumInfo mediumInfo in a_userDatabaseService.MediaInfo)
            {
                this.m_mediumInfoViewModels.Add(new CUserDatabaseMediumInfoViewModel(a_userDatabaseService, this.m_userDatabaseMediaInfoTrovisViewService, mediumInfo, this));
            }

            a_userDatabaseService.MediaInfoChanged += this.UserDatabaseService_MediumInfoChanged;
            a_userDatabaseService.MediumInfoFilterChanged += this.UserDatabaseService_MediumInfoFilterChanged;
            a_userDatabaseMediaInfoTrovisViewService.OperatingPressureUnitChanged += (object sender, EventArgs e) => this.raisePropertyChangedEvent(nameof(this.OperationPressureColumnHeader));
            CMediaResources.languageResourceManager.languageChangedEvent += (object sender, EventArgs e) => this.raisePropertyChangedEvent(nameof(this.OperationPressureColumnHeader));
        }

        /// <summary>
        /// Turns the service's collection change into row changes. Add builds rows for the new
        /// media, Remove drops the rows of the old media, and Replace does both in that order.
        /// Reset clears every row without rebuilding, and Move is ignored.
        /// </summary>
        private void UserDatabaseService_MediumInfoChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddNewItems();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    DeleteOldItems();
                    break;

                case NotifyCollectionChangedAction.Replace:
                    DeleteOldItems();
                    AddNewItems();
                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.m_mediumInfoViewModels.Clear();
                    return;
                case NotifyCollectionChangedAction.Move:
                default:
                    return;
            }
            void AddNewItems()
            {
                if (e.NewItems != null)
                {
                    foreach (object mediumInfo in e.NewItems)
                    {
                        this.m_mediumInfoViewModels.Add(new CUserDatabaseMediumInfoViewModel(this.m_userDatabaseService, this.m_userDatabaseMediaInfoTrovisViewService, (CUserDatabaseMediumInfo)mediumInfo, this));
                    }
                }
            }

            void DeleteOldItems()
            {
                if (e.OldItems != null)
                {
                    foreach (object oldMediumInfo in e.OldItems)
                    {
                        // Matches by reference to the medium; Single throws if no row, or more
                        // than one row, holds that medium.
                        CUserDatabaseMediumInfoViewModel oldMediumInfoViewModel =
                            this.m_mediumInfoViewModels.Single(a_mediumInfoViewModel => a_mediumInfoViewModel.MediumInfo == oldMediumInfo);
                        this.m_mediumInfoViewModels.Remove(oldMediumInfoViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning a new filter makes the view re-evaluate every row. The filter reads
        /// MediumInfoFilter on each call and does a case-insensitive substring match against the
        /// name, the density-correction medium, the converted pressure and the fluid density. For
        /// the two numeric columns, commas in the search text become dots, so "1,5" matches a shown
        /// "1.5". An empty search text matches every row.
        /// </summary>
        private void UserDatabaseService_MediumInfoFilterChanged(object sender, EventArgs e)
        {
            this.UserDatabaseMediumInfoView.Filter = a_item =>
            {
                var gasInfoViewModel = (CUserDatabaseMediumInfoViewModel)a_item;
                string searchText = this.m_userDatabaseService.MediumInfoFilter.ToLowerInvariant();

                bool hitsSearchText = gasInfoViewModel.MediumInfo.gas.ToLowerInvariant().Contains(searchText);
                hitsSearchText |= gasInfoViewModel.MediumForDensityCorrectionDisplayedValue.ToLowerInvariant().Contains(searchText);
                hitsSearchText |= gasInfoViewModel.ConvertedOperatingPressure.ToLowerInvariant().Contains(searchText.Replace(',', '.'));
                hitsSearchText |= gasInfoViewModel.FluidDensityCorrectionDisplayedValue.ToLowerInvariant().Contains(searchText.Replace(',', '.'));

                return hitsSearchText;
            };
        }

        /// <summary>
        /// Selects the row whose medium equals the given item. With no match the selection becomes
        /// null, and more than one match throws.
        /// </summary>
        public void SelectViewModelOfItem(object a_item)
        {
            CUserDatabaseMediumInfoViewModel newSelectedMediumInfo =
                this.m_mediumInfoViewModels.SingleOrDefault(a_mediumInfoViewModel => a_mediumInfoViewModel.MediumInfo.Equals(a_item));

            this.SelectedMediumInfo = newSelectedMediumInfo;
        }
    }
}
