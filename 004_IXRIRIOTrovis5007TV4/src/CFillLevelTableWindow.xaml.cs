using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.StandardTrovis5007_TV4;
using IXRIRIO.StandardTrovis5007_TV4.Characteristics;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;

namespace IXRIRIO.Trovis5007_TV4
{
    /// <summary>
    /// Window for the trovis 5007 fill level table.
    /// The table allows to calculate the differential pressure against the fill level for a standard container.
    /// </summary>
    public partial class CFillLevelTableWindow : Window
    {
        /// <summary>
        /// The characteristic of the container without shrink factors.
        /// </summary>
		private readonly CCharacteristic m_characteristic;
        #region Members

        /// <summary>
        /// The container.
        /// </summary>
        private readonly CContainer m_container;

        /// <summary>
        /// The container system.
        /// </summary>
        private readonly CContainerSystem m_containerSystem;

        /// <summary>
        /// The measured medium.
        /// </summary>
        private readonly CMedium m_medium;

        /// <summary>
        /// True while the grid-point view is shown, false in the two percent views.
        /// </summary>
        private bool m_bGridPointView;
        #endregion

        #region Properties

        /// <summary>
		/// This is a hack to support all needed rounding formats for the filling level table.
        /// </summary>
        public static double volumeMediumRef { get; set; }

        /// <summary>
		/// The container height.
        /// </summary>
        public double containerHs { get; set; }

        /// <summary>
        /// The reference height of the measured container, which is normally the SCN (Shifted Zero Point).
        /// </summary>
        private double referenceHeight { get; set; }

        /// <summary>
        /// The list of calculations rows of the filling level table.
        /// </summary>
		public ObservableCollection<CFillLevelDataRow> fillLevelDataList
        {
            get => (ObservableCollection<CFillLevelDataRow>)GetValue(fillLevelDataListProperty);
            set => SetValue(fillLevelDataListProperty, value);
        }

        /// <summary>
        /// The dependency property for the filling level table list.
        /// </summary>
        public static DependencyProperty fillLevelDataListProperty =
            DependencyProperty.Register(
                "fillLevelDataList",
                typeof(ObservableCollection<CFillLevelDataRow>),
                typeof(CFillLevelTableWindow),
                new FrameworkPropertyMetadata(new ObservableCollection<CFillLevelDataRow>()));
        #endregion

        /// <summary>
        /// units used in this dialog
        /// </summary>
        internal readonly string[] UNITS = { "%", "kg", "Nm³", "L", "ft³", "lbs" };

        /// <summary>
        /// Creates a new filling level table dialog.
        /// </summary>
        /// <param name="a_container">The container</param>
        /// <param name="a_medium">The medium.</param>
        /// <param name="a_containerSystem">The container system.</param>
        /// <param name="a_characteristic">The characteristic of the container.</param>
        /// <param name="a_fReferenceHeight">The reference height.</param>
        internal CFillLevelTableWindow(CContainer a_container, CMedium a_medium, CContainerSystem a_containerSystem, CCharacteristic a_characteristic, double a_fReferenceHeight)
        {
            this.InitializeComponent();
            Icon = Application.Current.MainWindow.Icon;
            CStaticLanguage.rm.translateControl(this);

            // The window binds to itself so that the ListView can reach fillLevelDataList.
            DataContext = this;

            m_container = a_container;
            m_medium = a_medium;
            m_containerSystem = a_containerSystem;
            m_characteristic = a_characteristic;
            containerHs = 0;

            referenceHeight = a_fReferenceHeight;
        }

        /// <summary>
        /// Handles loading of the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Indexes UNITS by the medium unit's enum value, so the array order must match the
            // enum order or the header shows the wrong unit.
            m_ctrlDataTableFillingCapacityGridViewColumnHeader.Content =
                CMediaResources.languageStrings["strDataTableFillingCapacityGridViewColumnHeader"] +
                " [" + UNITS[(int)m_medium.unit] + "]";

            loadVolumeFromHeight();
        }

        /// <summary>
        /// Adds an row to the filling level table.
        /// </summary>
        /// <param name="a_strID">ID of the row</param>
        /// <param name="a_fHeight">The height of the row</param>
        /// <param name="a_fVolume">The volume of the row</param>
        private void addItem(string a_strID, double a_fHeight, double a_fVolume)
        {
            CFillLevelDataRow rowContent;

            rowContent = new CFillLevelDataRow();
            rowContent.itemID = a_strID;
            rowContent.height = a_fHeight;
            rowContent.capacity = a_fVolume;

            // The nominal capacity is computed in cubic meters first and only then converted to
            // the medium's unit, using the medium's reference end value.
            double nominalCubicMeters = m_medium.getCapacityNominalForVolume(a_fVolume);
            rowContent.fillingCapacity = m_medium.convertFromCubicMetersToUnit(nominalCubicMeters, m_medium.unit, m_medium.referenceEndValue);

            rowContent.dp100 = m_containerSystem.calculateDifferentialPressure(a_fHeight, m_container, m_medium);

            // Scales the volume at the reference height by the cube of the shrink factor, since a
            // linear shrink acts on all three dimensions. Example: factor 0.99 gives 0.99³ ≈
            // 0.9703.
            double volWithoutRefHeigthCorrection = m_container.getVolumeForLevel(referenceHeight) * m_medium.shrinkFactor * m_medium.shrinkFactor * m_medium.shrinkFactor;
            // With ByTrovis the 20 mA end is the volume of the last grid point; otherwise it is
            // the shrink-corrected volume at the reference height.
            double capacityCube = (m_containerSystem.nominalCapacity == ENominalCapacity.ByTrovis)
                ? m_characteristic.gridPoints[m_characteristic.gridPointCount - 1].volume
                : volWithoutRefHeigthCorrection;
            // Maps volume linearly onto 4–20 mA against the full-scale volume. Example: 50 m³ of a
            // 200 m³ capacity gives 50/200*16+4 = 8 mA. A zero capacityCube yields infinity or
            // NaN, not an exception.
            rowContent.current = a_fVolume / capacityCube * 16.0 + 4.0;

            fillLevelDataList.Add(rowContent);
        }

        #region External Events

        /// <summary>
        /// Performs saving of the filling level table.
        /// </summary>
        private void m_ctrlSaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.FileName = CMediaResources.languageStrings["strFillLevelTableFile"];
            saveFileDialog.Filter = CMediaResources.languageStrings["strFillLevelTableFilters"];

            if (saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                // File.CreateText overwrites an existing file at the chosen path.
                using (StreamWriter writer = File.CreateText(saveFileDialog.FileName))
                {
                    string line;
                    // The grid-point view writes its ID column header; the percent views write
                    // "%" instead.
                    if (m_bGridPointView)
                    {
                        line = CMediaResources.languageStrings["m_ctrlDataTableIDGridViewColumnHeader.Content.Text"];
                    }
                    else
                    {
                        line = "%";
                    }
                    line += ";" + CMediaResources.languageStrings["m_ctrlDataTableHeightGridViewColumnHeader.Content.Text"];
                    line += ";" + CMediaResources.languageStrings["m_ctrlDataTableCapacityGridViewColumnHeader.Content.Text"];
                    // Here the unit is written as the enum name, unlike the on-screen header,
                    // which takes the symbol from UNITS.
                    line += ";" + CMediaResources.languageStrings["strDataTableFillingCapacityGridViewColumnHeader"] + " [" + m_medium.unit.ToString() + "]";
                    line += ";" + CMediaResources.languageStrings["m_ctrlDataTableDP100GridViewColumnHeader.Content.Text"];
                    line += ";" + CMediaResources.languageStrings["m_ctrlDataTableCurrentGridViewColumnHeader.Content.Text"];
                    writer.WriteLine(line);

                    foreach (CFillLevelDataRow rowContent in fillLevelDataList)
                    {
                        line = rowContent.itemID;
                        // Numbers are formatted with the current culture, so the decimal separator
                        // in the file depends on the user's locale. The ';' field separator is the
                        // same in every locale.
                        line += ";" + rowContent.height.ToString("0.000");
                        line += ";" + rowContent.capacity.ToString("0.000");
                        line += ";" + rowContent.fillingCapacity.ToString("0.000");
                        line += ";" + rowContent.dp100.ToString("0.");
                        line += ";" + rowContent.current.ToString("0.00");
                        writer.WriteLine(line);
                    }
                }
            }
        }

        /// <summary>
        /// Performs a refreshing of the list with volumes for every row height is existing.
        /// </summary>
        private void m_ctrlVolumeFromHeight_Click(object sender, RoutedEventArgs e)
        {
            m_ctrlDataTableIDGridViewColumnHeader.Content = CMediaResources.languageStrings["m_ctrlDataTableIDGridViewColumnHeader.Content.Text"];
            loadVolumeFromHeight();
        }

        /// <summary>
        /// Performs a refreshing of the list with heights for every ten percent of the height.
        /// </summary>
        private void m_ctrlPercentOfHeight_Click(object sender, RoutedEventArgs e)
        {
            m_ctrlDataTableIDGridViewColumnHeader.Content = "%(h)";
            loadPercentOfHeight();
        }

        /// <summary>
        /// Performs a refreshing of the list with heights for every ten percent of the volume.
        /// </summary>
        private void m_ctrlPercentOfVolume_Click(object sender, RoutedEventArgs e)
        {
            m_ctrlDataTableIDGridViewColumnHeader.Content = "%(V)";
            loadPercentOfVolume();
        }
        #endregion

        /// <summary>
        /// Loads a calculation row for every ten percent of the height.
        /// </summary>
        private void loadPercentOfHeight()
        {
            // Clears before refilling so that switching views replaces the rows instead of
            // appending to them.
            fillLevelDataList.Clear();
            m_bGridPointView = false;

            for (int i = 10; i <= 100; i += 10)
            {
                string strID = i.ToString();
                // Percent steps run from 10 to 100, with no 0 % row, and are scaled from the level
                // of the last grid point.
                double height = m_characteristic.gridPoints[m_characteristic.gridPointCount - 1].level * i / 100.0;
                addItem(strID, height, m_container.getVolumeForLevel(height));
            }
        }

        /// <summary>
        /// Loads a calculation row for every ten percent of the volume.
        /// </summary>
        private void loadPercentOfVolume()
        {
           fillLevelDataList.Clear();
            m_bGridPointView = false;

            for (int i = 10; i <= 100; i += 10)
            {
                string strID = i.ToString();
                double volume = m_characteristic.gridPoints[m_characteristic.gridPointCount - 1].volume * i / 100.0;
                // Heights here come from the container's inverse lookup of each volume step, not
                // from the grid points.
                addItem(strID, m_container.getLevelForVolume(volume), volume);
            }
        }

        /// <summary>
        /// Loads a calculation row for every available height segment.
        /// </summary>
        private void loadVolumeFromHeight()
        {
            fillLevelDataList.Clear();
            m_bGridPointView = true;

           // Computed once before the loop because it does not depend on the grid point.
           double v = m_container.getVolumeForLevel(referenceHeight) * m_medium.shrinkFactor * m_medium.shrinkFactor * m_medium.shrinkFactor;

            for (int i = 0; i < m_characteristic.gridPointCount; i++)
            {
                // Append index for container from container points
                string strID = (i + 1).ToString();
                // The last point is marked MCN even when its level equals the reference height, so
                // SCN never overrides it.
                if (i == m_characteristic.gridPointCount - 1)
                {
                    strID += " (MCN)";
                }
                else if (m_characteristic.gridPoints[i].level == referenceHeight)
                {
                    strID += " (SCN)";
                }

                // Insert SCN in list between last and current gridPoint level
                if (m_containerSystem.nominalCapacity != ENominalCapacity.ByTrovis
                    && i > 0
                    && m_characteristic.gridPoints[i - 1].level < referenceHeight
                    && referenceHeight < m_characteristic.gridPoints[i].level)
                {
                    addItem("SCN",referenceHeight, v);
                }

                addItem(strID, m_characteristic.gridPoints[i].level, m_characteristic.gridPoints[i].volume);
            }
        }

        /// <summary>
        /// A calculation row of the filling level table.
        /// </summary>
        public class CFillLevelDataRow
        {
            /// <summary>
            /// The identifier of the row.
            /// </summary>
            public string itemID { get; set; }

            /// <summary>
            /// The fill level height.
            /// </summary>
            public double height { get; set; }

            /// <summary>
            /// The volume at this height.
            /// </summary>
            public double capacity { get; set; }

            /// <summary>
            /// The nominal filling capacity in the unit of the medium.
            /// </summary>
            public double fillingCapacity { get; set; }

            /// <summary>
            /// The differential pressure at this height.
            /// </summary>
            public double dp100 { get; set; }

            /// <summary>
            /// The output current in mA.
            /// </summary>
            public double current { get; set; }
        }
    }
}
