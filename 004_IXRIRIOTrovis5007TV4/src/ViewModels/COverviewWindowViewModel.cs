/*
 * Prepares an overview window from a flat, ordered list of tree item parameters and checks
 * configured differential pressures against the device's measuring cell. The constructor reads the
 * list with a running index: the view type, texts, the cell identifier, a table of allowed limits
 * per measuring range, and then view-specific data. View type 0 is tank data in standard mode,
 * with a container drawing and a list of media. View type 1 is flow data in basic mode, with one
 * minimum and maximum pressure. LoadedCommand starts an asynchronous read of the cell range, and
 * its result or error handler runs ValidateMeasuringRange, which fills display texts and validity
 * flags and raises their notifications. ClosingCommand releases the adapter, waiting while a read
 * is pending.
 */
using IXRIRIO.CommonWPFControls;
using IXRIRIO.CoreObjects;
using IXRIRIO.Common;
using IXRIRIO.PureBaseTools;
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.StandardTrovis5007_TV4.Characteristics;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.Trovis5007_TV4.Containers;
using IXRIRIO.TV4Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using IXRIRIO.Trovis5007_TV4.Views;

namespace IXRIRIO.Trovis5007_TV4.ViewModels
{
    public class COverviewWindowViewModel : CNotifyPropertyChangedObject
    {
        #region private vars

        /// <summary>
        /// Measuring range last read from the device; the error handler validates with whatever
        /// this still holds, 0 if nothing was read.
        /// </summary>
        private int m_cellRange;
        /// <summary>
        /// Identifier passed to readAsync to fetch the cell's measuring range.
        /// </summary>
        public string m_cellRangeSspID;
        private IEasyCommunicationAdapter m_communication;
        /// <summary>
        /// Set by ClosingCommandAction; makes the read handlers raise OnClosing instead of
        /// validating.
        /// </summary>
        private bool m_isClosing;
        /// <summary>
        /// Allowed adjustable span per measuring range, filled in the constructor and searched by
        /// ValidateMeasuringRange.
        /// </summary>
        private IList<MeasuringRangeInfo> m_measuringRangeInfos = new List<MeasuringRangeInfo>();

        #endregion private vars

        #region events
        /// <summary>
        /// Raised from a read handler when closing was requested while a read was still pending.
        /// </summary>
        public event EventHandler OnClosing;
        #endregion events

        #region properties

        public string AdjustableSpanValue { get; set; }

        public System.Windows.Media.Drawing ContainerDrawing { get; }

        /// <summary>
        /// Unit code for ConvertMbarToUnit; 6 leaves values unchanged, and only the flow view reads
        /// another code.
        /// </summary>
        public int ConvertionUnit { get; } = 6;

        public double MaxDP { get; }
        /// <summary>
        /// Read from the parameters in the tank view and replaced by ValidateMeasuringRange once
        /// the cell range is known.
        /// </summary>
        public double MaxDPLowerLimit { get; private set; }
        public string MaxDPText { get; set; }
        public double MaxDPUpperLimit { get; private set; }

        public string MediumName { get; set; }

        public ObservableCollection<IListMedium> MediumData { get; } = new ObservableCollection<IListMedium>();

        public string MediumUnit { get; set; } = "mbar";

        public double MinDP { get; }
        public string MinDPText { get; set; }

        public string InfoText { get; set; }

        /// <summary>
        /// These flags start true; ValidateMeasuringRange may clear them and then raises their
        /// notifications.
        /// </summary>
        public bool IsMeasuringCellValid { get; set; } = true;
        public bool IsMeasuringMaxRangeValid { get; set; } = true;
        public bool IsMeasuringMinRangeValid { get; set; } = true;
        public bool IsMeasuringRangeValid { get; set; } = true;

        /// <summary>
        /// The constructor sets one of the two by view type, and ValidateMeasuringRange uses them
        /// to pick its checks.
        /// </summary>
        public bool IsModeBasic { get; }
        public bool IsModeStandard { get; }

        /// <summary>
        /// True from the call to readAsync until the result or error handler runs;
        /// ClosingCommandAction waits on it before disposing the adapter.
        /// </summary>
        public bool IsReadCommandInQueue { get; private set; }

        public string MeasuringRangeValue { get; set; }
        public string MeasuringRangeWarningText { get; set; }

        public string OptionBargraphValue { get; set; }
        public string OptionBargraphText { get; set; }

        public string TAGName { get; set; }
        public string TAGText { get; set; }
        #endregion properties

        #region commands
        public ICommand ClosingCommand { get; }
        public ICommand LoadedCommand { get; }
        #endregion commands

        /// <summary>
        /// The parameter order is fixed and every read advances l_index. Example: with two
        /// measuring range entries, indices 6 to 11 hold the triples and view-specific data starts
        /// at index 12.
        /// </summary>
        public COverviewWindowViewModel(IApplicationInfo a_applicationInfo, IList<ITreeItem> a_parameters)
        {
            // Retrieve all data

            m_communication = (IEasyCommunicationAdapter)a_applicationInfo.getAdditionalValue("EasyCommunicationAdapter");
            ClosingCommand = new CDelegateCommand(ClosingCommandAction);
            LoadedCommand = new CDelegateCommand(LoadedCommandAction);

            // Text for warning message
            MeasuringRangeWarningText = CMediaResources.languageStrings["strOverviewErrorCell"];

            // Info text under values, e.g. in red if measuring range is not positiv
            InfoText = CMediaResources.languageStrings["strOverviewWarning"];

            int l_index = 0;

            int l_viewType = a_parameters[l_index].intValue;
            l_index++;

            OptionBargraphText = a_parameters[l_index].Value + ":";
            l_index++;

            OptionBargraphValue = a_parameters[l_index].Value;
            l_index++;

            TAGName = a_parameters[l_index].Value;
            l_index++;

            m_cellRangeSspID = a_parameters[l_index].Value;
            l_index++;

            // Collecting valid measuring range values
            int l_measuringRangeValuesCount = a_parameters[l_index].intValue;
            l_index++;

            // Each entry takes three consecutive parameters: range, lower limit, upper limit. With
            // a count of 0 no entry exists and every cell is treated as unknown.
            for (int i = 0; i < l_measuringRangeValuesCount; i++)
            {
                m_measuringRangeInfos.Add(new MeasuringRangeInfo
                {
                    MeasuringRange = a_parameters[l_index].intValue,
                    LowerLimit = a_parameters[l_index + 1].intValue,
                    UpperLimit = a_parameters[l_index + 2].intValue
                });

                l_index = l_index + 3;
            }

            switch (l_viewType)
            {
                case 0:
                    // Tank view: the drawing is marked as overview and uses the application's main
                    // window when one exists.
                    CContainerDrawing l_drawing = new CContainerDrawing(System.Windows.Application.Current?.MainWindow)
                    {
                        isOverview = true
                    };

                    TAGText = CMediaResources.languageStrings["strOverviewTAG"];

                    this.MaxDPLowerLimit = a_parameters[l_index].doubleValue;
                    l_index++;

                    this.MaxDPUpperLimit = a_parameters[l_index].doubleValue;
                    l_index++;

                    l_drawing.bMCN = a_parameters[l_index].intValue == 0;
                    l_index++;

                    // The factories read the container, then the characteristic, each moving
                    // l_index past what it consumed.
                    CContainer l_container = CMediaFactory.createContainerFromData(a_parameters, ref l_index);

                    CCharacteristic l_characteristic = CMediaFactory.createCharacteristicFromData(a_parameters, ref l_index);

                    l_container.init();
                    // The container is initialised first because the characteristic is initialised
                    // against it at full scale.
                    l_characteristic.init(l_container, CTrovis5007Constants.CHARACTERISTIC_FULL_SCALE);

                    l_drawing.type = l_container.type;
                    l_drawing.bottom = l_container.bottomShape;
                    l_drawing.D = l_container.diameter;
                    l_drawing.L = l_container.height;
                    l_drawing.Hmark = l_container.permissibleHeight;
                    l_drawing.angle = l_container.angle;

                    // The radius is the mean over all container end parts, e.g. radii 400 and 600
                    // give 500, and 0 without end parts.
                    if (l_container.parts.Any(item => item is IXRIRIO.StandardTrovis5007_TV4.Containers.ContainerEnds.CContainerEnd))
                    {
                        l_drawing.radius = (l_container.parts
                        .Where(part => part is IXRIRIO.StandardTrovis5007_TV4.Containers.ContainerEnds.CContainerEnd)
                        .Select(part => ((IXRIRIO.StandardTrovis5007_TV4.Containers.ContainerEnds.CContainerEnd)part).radius)).Average();
                    }
                    else
                    {
                        l_drawing.radius = 0;
                    }

                    l_drawing.fillingLimit = l_container.permissibleFillingLimit;

                    // Each limit takes two parameters: a flag that is 1 when active, then the
                    // value.
                    l_drawing.isLimit1Active = a_parameters[l_index].intValue == 1;
                    l_index++;

                    // The value is a share of the total volume in thousandths turned into a level,
                    // e.g. 500 gives the level at half the volume. The label uses the flag
                    // parameter's name and the value divided by 10, so 500 shows as 50 with the
                    // value's unit.
                    l_drawing.limit1 = l_container.getLevelForVolume(l_container.volume * a_parameters[l_index].doubleValue / 1000);
                    l_drawing.textLimit1 = $"{a_parameters[l_index - 1].name} = {a_parameters[l_index].doubleValue / 10} {a_parameters[l_index].unit}";
                    l_index++;

                    l_drawing.isLimit2Active = a_parameters[l_index].intValue == 1;
                    l_index++;

                    l_drawing.limit2 = l_container.getLevelForVolume(l_container.volume * a_parameters[l_index].doubleValue / 1000);
                    l_drawing.textLimit2 = $"{a_parameters[l_index - 1].name} = {a_parameters[l_index].doubleValue / 10} {a_parameters[l_index].unit}";
                    l_index++;

                    l_drawing.gridPoints = l_characteristic.gridPoints.Count;
                    l_drawing.characteristic = new List<System.Windows.Point>(l_characteristic.gridPoints.Count);
                    foreach (CGridPoint point in l_characteristic.gridPoints)
                    {
                        // Grid points become drawing points with level as X and volume as Y.
                        l_drawing.characteristic.Add(new System.Windows.Point(point.level, point.volume));
                    }

                    // Create drawing
                    ContainerDrawing = l_drawing.createTankDrawing();

                    // Get Medium Data
                    for (int i = 0; i < CTrovis5007Constants.MEDIA_COUNT; i++)
                    {
                        // MEDIA_COUNT media follow in sequence, each advancing l_index;
                        // ValidateMeasuringRange later checks them one by one.
                        CMedium l_medium = CMediaFactory.createMediumFromData(a_parameters, ref l_index, EMediumFlags.NONE);
                        MediumData.Add(l_medium);
                    }

                    IsModeStandard = true;
                    break;

                case 1:
                    // Flow view: medium name, unit code, unit text, then minimum and maximum
                    // pressure in mbar.
                    TAGText = CMediaResources.languageStrings["strOverviewFlowTAG"];

                    MediumName = a_parameters[l_index].Value;
                    l_index++;

                    // The unit code must be read before the texts below, since ConvertMbarToUnit
                    // depends on it.
                    ConvertionUnit = a_parameters[l_index].intValue;
                    l_index++;

                    MediumUnit = a_parameters[l_index].Value;
                    l_index++;

                    MinDP = a_parameters[l_index].doubleValue;
                    l_index++;

                    MaxDP = a_parameters[l_index].doubleValue;
                    l_index++;

                    // Example: unit code 6 and MinDP 12.5 give "12.5" and the unit; invariant
                    // culture keeps the decimal point on any locale.
                    MinDPText = ConvertMbarToUnit(MinDP).ToString("0.##", CultureInfo.InvariantCulture) + " " + MediumUnit;
                    MaxDPText = ConvertMbarToUnit(MaxDP).ToString("0.##", CultureInfo.InvariantCulture) + " " + MediumUnit;

                    IsModeBasic = true;
                    break;

                default:
                    // Any view type other than 0 or 1 is rejected.
                    throw new NotSupportedException();
            }
        }

        #region command methods
        //The send read command must return immediately. We have to wait for the reply event.
        //If the command is sent, these method parts run until the reply event is called.
        private void Communication_errorResultEvent(object a_sender, IErrorEventArg a_eventArgs)
        {
            // On error the validation still runs with the stored cell range.
            IsReadCommandInQueue = false;

            if (m_isClosing)
            {
                OnClosing(this, new EventArgs());
            }
            else
            {
                ValidateMeasuringRange(m_cellRange);
            }
        }

        private void Communication_readAsyncResultEvent(object a_sender, IReadItemEventArg a_readEventArgs)
        {
            IsReadCommandInQueue = false;

            if (m_isClosing)
            {
                OnClosing(this, new EventArgs());
            }
            else
            {
                m_cellRange = a_readEventArgs.intValue;
                ValidateMeasuringRange(m_cellRange);
            }
        }

        private void ClosingCommandAction(object a_object)
        {
            m_isClosing = true;

            // While a read is pending only the closing flag is set; the adapter stays attached so
            // the reply reaches a handler, which then raises OnClosing.
            if (IsReadCommandInQueue)
            {
                return;
            }

            m_communication.readAsyncResultEvent -= Communication_readAsyncResultEvent;
            m_communication.errorResultEvent -= Communication_errorResultEvent;
        
            m_communication.invokeObject = null;
            m_communication.Dispose();
        }

        private void LoadedCommandAction(object a_object)
        {
            // The parameter must be the overview window, which also becomes the adapter's invoke
            // target for result events.
            var l_window = (COverviewWindowView)a_object;

            m_communication.invokeObject = (CWPFInvokeWrapper)l_window;
            m_communication.readAsyncResultEvent += Communication_readAsyncResultEvent;
            m_communication.errorResultEvent += Communication_errorResultEvent;
            // The flag is set before readAsync because the call returns immediately and the reply
            // arrives later.
            IsReadCommandInQueue = true;
            m_communication.readAsync(m_cellRangeSspID);
        }
        #endregion command methods

        #region private methods
        private void ValidateMeasuringRange(int a_measuringRange)
        {
            // If several entries share a range, the first one is used.
            var l_measuringRangeInfo = m_measuringRangeInfos.FirstOrDefault(item => item.MeasuringRange == a_measuringRange);

            // An unknown range marks the cell invalid and allows 0 up to the range itself, e.g. an
            // unlisted 1000 gives 0 - 1000.
            if (l_measuringRangeInfo == null)
            {
                IsMeasuringCellValid = false;
                MaxDPLowerLimit = 0;
                MaxDPUpperLimit = a_measuringRange;
            }
            else
            {
                MaxDPLowerLimit = l_measuringRangeInfo.LowerLimit;
                MaxDPUpperLimit = l_measuringRangeInfo.UpperLimit;
            }

            // Display measuring range
            MeasuringRangeValue = ConvertMbarToUnit(a_measuringRange).ToString("0.##", CultureInfo.InvariantCulture) + " " + MediumUnit;

            // Display adjustable span
            AdjustableSpanValue = ConvertMbarToUnit(MaxDPLowerLimit).ToString("0.##", CultureInfo.InvariantCulture) + " - "
                                  + ConvertMbarToUnit(MaxDPUpperLimit).ToString("0.##", CultureInfo.InvariantCulture) + " " + MediumUnit;

            // Example: range 1000 with limits 100 and 1000 and unit code 6 shows "1000 mbar" and
            // "100 - 1000 mbar".
            raisePropertyChangedEvent(nameof(this.MeasuringRangeValue));
            raisePropertyChangedEvent(nameof(this.AdjustableSpanValue));

            // Validation
            if (IsModeBasic)
            {
                // Example: limits 100 to 1000 with MinDP 50 and MaxDP 800 pass both checks, while
                // MaxDP 1200 fails the maximum check.
                IsMeasuringMaxRangeValid = MaxDPLowerLimit <= MaxDP && MaxDPUpperLimit >= MaxDP; // Mark warning if values are < lower limit and > upper limit
                IsMeasuringMinRangeValid = MinDP <= MaxDPUpperLimit; // Mark warning if values are > upper limit
                IsMeasuringRangeValid = IsMeasuringMaxRangeValid && IsMeasuringMinRangeValid;
            }
            else if (IsModeStandard)
            {
                // Each medium gets its own flags, and any failing medium clears all three range
                // flags; nothing sets them back to true here.
                foreach (IListMedium medium in MediumData)
                {
                    medium.IsMinDP100Valid = medium.minDifferentialPressure <= MaxDPUpperLimit;
                    medium.IsMaxDP100Valid = MaxDPLowerLimit <= medium.maxDifferentialPressure && MaxDPUpperLimit >= medium.maxDifferentialPressure;

                    if (!medium.IsMinDP100Valid || !medium.IsMaxDP100Valid)
                    {
                        IsMeasuringMaxRangeValid = false;
                        IsMeasuringMinRangeValid = false;
                        IsMeasuringRangeValid = false;
                    }
                }
            }

            // Running after the mode checks, this leaves all range flags false for an unknown cell
            // in either mode.
            if (!IsMeasuringCellValid)
            {
                MeasuringRangeWarningText = CMediaResources.languageStrings["strCellRangeError"];
                IsMeasuringMaxRangeValid = false;
                IsMeasuringMinRangeValid = false;
                IsMeasuringRangeValid = false;
                raisePropertyChangedEvent(nameof(this.MeasuringRangeWarningText));
            }

            // InfoText keeps the constructor's warning unless the range is invalid; its
            // notification is raised either way.
            if (!IsMeasuringRangeValid)
            {
                InfoText = CMediaResources.languageStrings["strOverviewError"];
            }

            raisePropertyChangedEvent(nameof(this.InfoText));

            //Raise validation
            raisePropertyChangedEvent(nameof(this.IsMeasuringCellValid));
            raisePropertyChangedEvent(nameof(this.IsMeasuringMaxRangeValid));
            raisePropertyChangedEvent(nameof(this.IsMeasuringMinRangeValid));
            raisePropertyChangedEvent(nameof(this.IsMeasuringRangeValid));
        }
        /// <summary>
        /// Each code maps to a fixed factor, e.g. code 7 turns 250 into 0.25; codes outside 6 to 13
        /// return the value rounded to two decimals.
        /// </summary>
        private double ConvertMbarToUnit(double a_value)
        {
            switch (ConvertionUnit)
            {
                case 6:   // mbar
                    return a_value;
                case 7:
                    return a_value * 0.001;
                case 8:
                    return a_value * 0.1;
                case 9:
                    return a_value * 0.01450377;
                case 10:
                    return a_value * 10.19716213;
                case 11:
                    return a_value * 1.019716213;
                case 12:
                    return a_value * 0.01019716213;
                case 13:
                    return a_value * 0.401463076;
                default:
                    return Math.Round(a_value, 2);
            }
        }
        #endregion private methods

        /// <summary>
        /// Stores mapping between measuring cell and its valid measuring range boundaries.
        /// </summary>
        private class MeasuringRangeInfo
        {
            internal int MeasuringRange { get; set; }
            internal double LowerLimit { get; set; }
            internal int UpperLimit { get; set; }
        }
    }
}
