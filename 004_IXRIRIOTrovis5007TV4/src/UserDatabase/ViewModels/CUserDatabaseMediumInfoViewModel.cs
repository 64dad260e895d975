/*
 * Presents one user-database medium as a grid row. It holds display strings for density, filling
 * limit and pressure, plus commands that delete the medium, send it to the device view service, or
 * overwrite it with the device's current medium. Most display strings are computed by
 * translateViewModel at construction and again on each language change. The pressure string is
 * computed on every read, in the unit the view service currently selects. Unit and online-mode
 * changes on that service are forwarded as change notifications for the dependent properties.
 */
namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    using System;
    using System.Windows.Input;
    using System.Globalization;

    using IXRIRIO.Common;
    using IXRIRIO.Common.Controls.Mvvm;
    using IXRIRIO.StandardTrovis5007_TV4;
    using IXRIRIO.StandardTrovis5007_TV4.Media;
    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
    using IXRIRIO.StandardTrovis5007_TV4.UserDatabase.Services;

    public class CUserDatabaseMediumInfoViewModel
        : CNotifyPropertyChangedObject
    {
        private bool m_isSelected;

        private readonly IUserDatabaseMediaInfoTrovisViewService m_userDatabaseMediaInfoTrovisViewService;

        /// <summary>
        /// The value is shown unchanged for "bar" and scaled for the other units. For 2.5 it gives
        /// "2500" for mbar, "2.5" for bar, "250" for kPa and "36" for psi (36.26 rounded by the
        /// "0." format). Any other unit string throws NotSupportedException.
        /// </summary>
        public string ConvertedOperatingPressure
        {
            get
            {
                switch (this.m_userDatabaseMediaInfoTrovisViewService.OperatingPressureUnit)
                {
                    case "mbar":
                        return (1000f * (float)this.MediumInfo.operatingPressure).ToString("0.");
                    case "bar":
                        // Replacing the comma keeps a dot as decimal separator in any culture,
                        // matching the filter, which turns commas in the search text into dots.
                        return this.MediumInfo.operatingPressure.ToString("0.0").Replace(',', '.');
                    case "kPa":
                        return (100f * (float)this.MediumInfo.operatingPressure).ToString("0.");
                    case "psi":
                        return (14.50377F * (float)this.MediumInfo.operatingPressure).ToString("0.");
                    default:
                        throw new NotSupportedException(this.m_userDatabaseMediaInfoTrovisViewService.OperatingPressureUnit);
                }
            }
        }

        public ICommand DeleteCommand { get; }

        public string FluidDensityCorrectionDisplayedValue { get; private set; }

        public ICommand GetFromTrovisViewCommand { get; }

        public bool IsOnlineModeActive => this.m_userDatabaseMediaInfoTrovisViewService.isOnlineModeActive;

        public bool IsSelected
        {
            get => this.m_isSelected;
            set => this.setProperty(ref this.m_isSelected, value);
        }

        public string MediumForDensityCorrectionDisplayedValue { get; private set; }

        public CUserDatabaseMediumInfo MediumInfo { get; }

        public ICommand MoveToTrovisViewCommand { get; }

        public string OperatingFillingLimitDisplayedValue { get; private set; }

        public string TranslatedDensityCalculation { get; private set; }

        public CUserDatabaseMediumInfoViewModel(IUserDatabaseService a_userDatabaseService, IUserDatabaseMediaInfoTrovisViewService a_userDatabaseMediaInfoTrovisViewService, CUserDatabaseMediumInfo a_gasInfo, IViewModelSelection a_viewModelSelection)
        {
            this.MediumInfo = a_gasInfo;
            this.m_userDatabaseMediaInfoTrovisViewService = a_userDatabaseMediaInfoTrovisViewService;
            // Each command only forwards to a service; changes to the list of rows reach the UI
            // through the service's events.
            this.DeleteCommand = new CRelayCommand(() => { a_userDatabaseService.DeleteMediumInfo(this.MediumInfo); });
            this.MoveToTrovisViewCommand = new CRelayCommand(() => { this.m_userDatabaseMediaInfoTrovisViewService.SetCurrentMediumInfo(this.MediumInfo); });
            this.GetFromTrovisViewCommand = new CRelayCommand(() => { this.getFromTrovisViewCommandAction(a_userDatabaseService, a_userDatabaseMediaInfoTrovisViewService, a_viewModelSelection); });
            this.m_userDatabaseMediaInfoTrovisViewService.OperatingPressureUnitChanged += (sender, e) => this.raisePropertyChangedEvent(nameof(this.ConvertedOperatingPressure));
            this.m_userDatabaseMediaInfoTrovisViewService.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IUserDatabaseTrovisViewService.isOnlineModeActive))
                    this.raisePropertyChangedEvent(nameof(this.IsOnlineModeActive));
            };
            CMediaResources.languageResourceManager.languageChangedEvent += (object sender, EventArgs e) => this.translateViewModel();
            // Fills the display strings without raising notifications, since nothing observes the
            // row yet.
            this.translateViewModel(false);
        }

        /// <summary>
        /// Reads the medium the device view service currently holds and asks the database service
        /// to put it in place of this row's medium. Only when that succeeds does the owning list
        /// select the row holding the new medium; with no such row, the selection becomes null.
        /// </summary>
        private void getFromTrovisViewCommandAction(IUserDatabaseService a_userDatabaseService, IUserDatabaseMediaInfoTrovisViewService a_userDatabaseMediaInfoTrovisViewService,
                                                    IViewModelSelection a_viewModelSelection)
        {
            CUserDatabaseMediumInfo currentTrovisViewMedia = this.m_userDatabaseMediaInfoTrovisViewService.GetCurrentMediumInfo();

            if (a_userDatabaseService.ReplaceMediumInfo(this.MediumInfo, currentTrovisViewMedia))
            {
                a_viewModelSelection.SelectViewModelOfItem(currentTrovisViewMedia);
            }
        }

        private void translateViewModel(bool a_raisePropertyChangedEvents = true)
        {
            // A stored 255 is shown as "--"; any other value is shown as its number.
            this.MediumForDensityCorrectionDisplayedValue = this.MediumInfo.mediumForDensityCorrection == 255 ? "--" : this.MediumInfo.mediumForDensityCorrection.ToString();
            // Only manual density calculation shows the stored density, with commas turned into
            // dots; both automatic modes show "AUTO".
            this.FluidDensityCorrectionDisplayedValue = this.MediumInfo.densityCalculation == EDensityCalculation.MANUAL ? this.MediumInfo.fluidDensity.ToString().Replace(',', '.') : "AUTO";
            // Formats a fraction as a percent with up to two decimals in the invariant culture,
            // for example 0.8525 as "85.25%" and 0.85 as "85%"; a missing limit shows "--".
            this.OperatingFillingLimitDisplayedValue = !this.MediumInfo.operatingFillingLimit.HasValue ? "--" : this.MediumInfo.operatingFillingLimit.Value.ToString("#0.##%", CultureInfo.InvariantCulture);
            // A densityCalculation outside the three listed modes throws NotSupportedException,
            // also during construction.
            switch (this.MediumInfo.densityCalculation)
            {
                case EDensityCalculation.AUTOMATIC_AT_OPERATING_PRESSURE:
                    this.TranslatedDensityCalculation = CMediaResources.languageStrings["EDensityCalculation.AUTOMATIC_AT_OPERATING_PRESSURE"];
                    break;
                case EDensityCalculation.AUTOMATIC_WITH_PRESSURE_SENSOR:
                    this.TranslatedDensityCalculation = CMediaResources.languageStrings["EDensityCalculation.AUTOMATIC_WITH_PRESSURE_SENSOR"];
                    break;
                case EDensityCalculation.MANUAL:
                    this.TranslatedDensityCalculation = CMediaResources.languageStrings["EDensityCalculation.MANUAL"];
                    break;
                default:
                    throw new NotSupportedException(this.MediumInfo.densityCalculation.ToString());
            }
            // Only TranslatedDensityCalculation is announced, the one value taken from the
            // language strings.
            if (a_raisePropertyChangedEvents)
                this.raisePropertyChangedEvent(nameof(this.TranslatedDensityCalculation));
        }
    }
}
