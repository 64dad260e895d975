using System;
using System.Collections.Generic;
using System.Windows;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.StandardTrovis5007_TV4.Characteristics;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.Trovis5007_TV4.ViewModels;
using IXRIRIO.Trovis5007_TV4.Views;

namespace IXRIRIO.Trovis5007_TV4
{
    /// <summary>
    /// The menu functions of the Trovis 5007 module (Modules/Trovis5007.xml): the fill level
    /// table, the overview and the two evaluations. Each gets the items its menu entry names, in
    /// that order.
    /// </summary>
    public static class CTrovis5007Functions
    {
        /// <summary>
        /// Items of the flow layout at the end of the overview's items: medium, unit code, unit,
        /// start and end value.
        /// </summary>
        private const int FLOW_ITEM_COUNT = 5;

        /// <summary>
        /// Opens the fill level table of the active medium. Items: container system, container,
        /// characteristic, the number (1..8) of the active medium, the media.
        /// </summary>
        public static CSimpleActionResult showFillLevelTable(IList<ITreeItem> a_items, IApplicationInfo a_applicationInfo, IList<IDelayedOperation> a_delayedOperations)
        {
            CStaticLanguage.rm.setLanguage(a_applicationInfo.language);
            CContainer l_container;
            CContainerSystem l_containerSystem;
            CCharacteristic l_characteristic;
            CMedium l_medium = readFillLevelTableData(a_items, out l_container, out l_containerSystem, out l_characteristic);
            // The table's number format follows the size of the 100 % volume.
            CFillLevelTableWindow.volumeMediumRef = l_medium.referenceEndValue;
            CFillLevelTableWindow l_window = new CFillLevelTableWindow(l_container, l_medium, l_containerSystem, l_characteristic, l_containerSystem.referenceHeight);
            l_window.Owner = Application.Current.MainWindow;
            l_window.ShowDialog();
            return true;
        }

        /// <summary>
        /// Builds the fill level table's objects from its items and returns the active medium,
        /// initialised for the container.
        /// </summary>
        internal static CMedium readFillLevelTableData(IList<ITreeItem> a_items, out CContainer a_container, out CContainerSystem a_containerSystem, out CCharacteristic a_characteristic)
        {
            int l_index = 0;
            a_containerSystem = CMediaFactory.createContainerSystemFromData(a_items, ref l_index);
            a_container = CMediaFactory.createContainerFromData(a_items, ref l_index);
            a_characteristic = CMediaFactory.createCharacteristicFromData(a_items, ref l_index);
            a_container.init();
            a_characteristic.init(a_container, CTrovis5007Constants.CHARACTERISTIC_FULL_SCALE);
            int l_activeMedium = Math.Min(Math.Max(a_items[l_index].intValue, 1), CTrovis5007Constants.MEDIA_COUNT);
            l_index++;
            CMedium l_medium = readMedia(a_items, ref l_index)[l_activeMedium - 1];
            l_medium.init(a_container, a_containerSystem);
            return l_medium;
        }

        /// <summary>
        /// Opens the overview. Items: the header the view model reads, then the tank layout, then
        /// the flow layout (FLOW_ITEM_COUNT items); for the flow view the tank layout is left out.
        /// </summary>
        public static CSimpleActionResult showOverview(IList<ITreeItem> a_items, IApplicationInfo a_applicationInfo, IList<IDelayedOperation> a_delayedOperations)
        {
            CStaticLanguage.rm.setLanguage(a_applicationInfo.language);
            List<ITreeItem> l_items = new List<ITreeItem>(a_items);
            // header: view type, bargraph text and value, TAG, cell range id, cell count and three
            // items per cell; the view model reads as many cells as the cell count says
            int l_cellCount = Math.Min(Math.Max(a_items[5].intValue, 0), CTrovis5007Constants.MEASURING_CELL_COUNT);
            l_items.RemoveRange(6 + 3 * l_cellCount, 3 * (CTrovis5007Constants.MEASURING_CELL_COUNT - l_cellCount));
            if (a_items[0].intValue == 1)
            {
                int l_headerCount = 6 + 3 * l_cellCount;
                l_items.RemoveRange(l_headerCount, l_items.Count - l_headerCount - FLOW_ITEM_COUNT);
            }
            COverviewWindowView l_window = new COverviewWindowView(a_applicationInfo);
            l_window.DataContext = new COverviewWindowViewModel(a_applicationInfo, l_items);
            l_window.Owner = Application.Current.MainWindow;
            l_window.ShowDialog();
            return true;
        }

        /// <summary>
        /// Checks every medium of the container against the installed measuring cell; shows the
        /// measuring range error when one does not fit. Items: container system, container, the
        /// installed cell range and the cell table, the media.
        /// </summary>
        public static CSimpleActionResult evaluateFillingLevel(IList<ITreeItem> a_items, IApplicationInfo a_applicationInfo, IList<IDelayedOperation> a_delayedOperations)
        {
            CStaticLanguage.rm.setLanguage(a_applicationInfo.language);
            CFillingLevelEvaluationDialogViewModel l_viewModel = createFillingLevelEvaluation(a_items);
            if (l_viewModel.IsValid)
            {
                showEvaluationOK(a_applicationInfo);
            }
            else
            {
                showMeasuringRangeError(new CFillingLevelEvaluationDialogView { DataContext = l_viewModel });
            }
            return true;
        }

        /// <summary>
        /// Builds the filling level evaluation from its items.
        /// </summary>
        internal static CFillingLevelEvaluationDialogViewModel createFillingLevelEvaluation(IList<ITreeItem> a_items)
        {
            int l_index = 0;
            CContainerSystem l_containerSystem = CMediaFactory.createContainerSystemFromData(a_items, ref l_index);
            CContainer l_container = CMediaFactory.createContainerFromData(a_items, ref l_index);
            l_container.init();
            CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo l_cell = CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo.createFromData(a_items, ref l_index);
            return new CFillingLevelEvaluationDialogViewModel(l_container, l_containerSystem, readMedia(a_items, ref l_index), l_cell);
        }

        /// <summary>
        /// Checks the flow view's start and end value against the installed measuring cell; shows
        /// the measuring range error when they do not fit. Items: start and end value (mbar), the
        /// installed cell range and the cell table.
        /// </summary>
        public static CSimpleActionResult evaluateDifferentialPressure(IList<ITreeItem> a_items, IApplicationInfo a_applicationInfo, IList<IDelayedOperation> a_delayedOperations)
        {
            CStaticLanguage.rm.setLanguage(a_applicationInfo.language);
            CDifferentialPressureEvaluationDialogViewModel l_viewModel = createDifferentialPressureEvaluation(a_items);
            if (l_viewModel.IsValid)
            {
                showEvaluationOK(a_applicationInfo);
            }
            else
            {
                showMeasuringRangeError(new CDifferentialPressureEvaluationDialogView { DataContext = l_viewModel });
            }
            return true;
        }

        /// <summary>
        /// Builds the differential pressure evaluation from its items.
        /// </summary>
        internal static CDifferentialPressureEvaluationDialogViewModel createDifferentialPressureEvaluation(IList<ITreeItem> a_items)
        {
            int l_index = 2;
            return new CDifferentialPressureEvaluationDialogViewModel(a_items[0].doubleValue, a_items[1].doubleValue,
                CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo.createFromData(a_items, ref l_index));
        }

        /// <summary>
        /// Reads the device's media.
        /// </summary>
        private static List<CMedium> readMedia(IList<ITreeItem> a_items, ref int a_index)
        {
            List<CMedium> l_media = new List<CMedium>();
            for (int i = 0; i < CTrovis5007Constants.MEDIA_COUNT; i++)
            {
                l_media.Add(CMediaFactory.createMediumFromData(a_items, ref a_index, EMediumFlags.NONE));
            }
            return l_media;
        }

        /// <summary>
        /// Tells the user that the measuring cell fits.
        /// </summary>
        private static void showEvaluationOK(IApplicationInfo a_applicationInfo)
        {
            IMessageBoxProvider l_messageBoxProvider = (IMessageBoxProvider)a_applicationInfo.getAdditionalValue("MessageBoxProvider");
            l_messageBoxProvider.Show(CStaticLanguage.rm.getString("strEvaluationOK"), a_applicationInfo.applicationTitle, ProviderMessageBoxButtons.OK, ProviderMessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows a measuring range error dialog.
        /// </summary>
        private static void showMeasuringRangeError(Window a_dialog)
        {
            CStaticLanguage.rm.translateControl(a_dialog);
            a_dialog.Owner = Application.Current.MainWindow;
            a_dialog.ShowDialog();
        }
    }
}
