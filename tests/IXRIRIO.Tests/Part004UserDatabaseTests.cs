/*
 * xUnit tests of the user database of media and tanks. Each test works on its own XML file in a
 * temporary folder that Dispose removes. The tests open several CUserDatabaseService objects on
 * one path to show what reaches the file, and subscribe to the service's events to see what it
 * announces. Row and toolbar view models move entries between the service and a Trovis5007
 * module's parameters through the SIF objects. CSelection records which item a command asks the
 * view to select.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.StandardTrovis5007_TV4.UserDatabase;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.Trovis5007_TV4.UserDatabase.Services;
using IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 004: the user database of media and tanks (service, file, the medium row view model,
    /// the exchange with the module's parameters). The pages themselves are WPF and not run here.
    /// </summary>
    public class Part004UserDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so the Guid gives every test its
        /// own folder.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "Part004UserDatabaseTests" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The "sub" folder does not exist when a test starts. A service created on this path
        /// starts out empty, and its first write has to create the folder.
        /// </summary>
        private string fileName => Path.Combine(m_strFolder, "sub", "UserDatabase.xml");

        /// <summary>
        /// xUnit calls this after each test. The check is needed because a test that never writes
        /// leaves no folder to delete.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(m_strFolder))
            {
                Directory.Delete(m_strFolder, true);
            }
        }

        /// <summary>
        /// Records every item a view model asks to select, so a test can check which entry a
        /// command selected.
        /// </summary>
        private class CSelection : IViewModelSelection
        {
            public List<object> selected = new List<object>();

            public void SelectViewModelOfItem(object a_item)
            {
                selected.Add(a_item);
            }
        }

        /// <summary>
        /// Each call builds a new object, so tests can compare by reference. 255 as medium for
        /// density correction is shown as "--". A filling limit of 0.855 appears as "85.5%" and is
        /// written as 85.5 to the module.
        /// </summary>
        private static CUserDatabaseMediumInfo oxygen()
        {
            return new CUserDatabaseMediumInfo { gas = "Oxygen", mediumForDensityCorrection = 255, densityCalculation = EDensityCalculation.MANUAL,
                                                 fluidDensity = 1141.5, operatingPressure = 1.5, operatingFillingLimit = 0.855 };
        }

        /// <summary>
        /// The SIF is initialised on the module's database. The rows read the pressure unit through
        /// it, and their commands write and read the medium parameters through it.
        /// </summary>
        private static (CTrovisDatabase, CUserDatabaseMediaSIF) mediaPage()
        {
            CTrovisDatabase l_db = new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName("Trovis5007"));
            CUserDatabaseMediaSIF l_sif = new CUserDatabaseMediaSIF();
            l_sif.init(l_db);
            return (l_db, l_sif);
        }

        [Fact]
        public void TheFileKeepsMediaAndTanksAcrossServices()
        {
            CUserDatabaseService l_service = new CUserDatabaseService(fileName);
            Assert.Empty(l_service.MediaInfo);
            l_service.AddMediumInfo(oxygen());
            l_service.AddMediumInfo(new CUserDatabaseMediumInfo { gas = "Argon", densityCalculation = EDensityCalculation.AUTOMATIC_WITH_PRESSURE_SENSOR });
            l_service.AddTankInfo(new CUserDatabaseTankInfo { id = "T1", containerType = EContainerType.Horizontal, length = 6.5,
                                                              diameter = 2.25, bottomShape = EBottomShape.Conical, vehicle = true });

            // A second service on the same path sees every entry, so each add is written to the
            // file without any explicit save.
            CUserDatabaseService l_read = new CUserDatabaseService(fileName);

            CUserDatabaseMediumInfo l_oxygen = l_read.MediaInfo.First();
            Assert.Equal(("Oxygen", 255, EDensityCalculation.MANUAL, 1141.5, 1.5, (double?)0.855),
                         (l_oxygen.gas, l_oxygen.mediumForDensityCorrection, l_oxygen.densityCalculation, l_oxygen.fluidDensity, l_oxygen.operatingPressure, l_oxygen.operatingFillingLimit));
            Assert.Equal(EDensityCalculation.AUTOMATIC_WITH_PRESSURE_SENSOR, l_read.MediaInfo.Last().densityCalculation);
            // A filling limit that is never set reads back as null, not as 0.
            Assert.Null(l_read.MediaInfo.Last().operatingFillingLimit);
            CUserDatabaseTankInfo l_tank = l_read.TanksInfo.Single();
            Assert.Equal(("T1", EContainerType.Horizontal, 6.5, 2.25, EBottomShape.Conical, true),
                         (l_tank.id, l_tank.containerType, l_tank.length, l_tank.diameter, l_tank.bottomShape, l_tank.vehicle));
            // Loading from the file does not count as a change.
            Assert.False(l_read.IsUserDatabaseModified);
        }

        [Fact]
        public void ChangesAreAnnouncedMarkTheDatabaseModifiedAndAreWritten()
        {
            CUserDatabaseService l_service = new CUserDatabaseService(fileName);
            List<NotifyCollectionChangedEventArgs> l_changes = new List<NotifyCollectionChangedEventArgs>();
            List<string> l_properties = new List<string>();
            int l_nFilterChanges = 0;
            l_service.MediaInfoChanged += (sender, e) => l_changes.Add(e);
            l_service.PropertyChanged += (sender, e) => l_properties.Add(e.PropertyName);
            l_service.MediumInfoFilterChanged += (sender, e) => l_nFilterChanges++;

            // the search text is no change of the database
            l_service.MediumInfoFilter = "ox";
            // Setting the filter raises MediumInfoFilterChanged once but marks nothing modified
            // and writes no file.
            Assert.Equal(("ox", 1, false), (l_service.MediumInfoFilter, l_nFilterChanges, l_service.IsUserDatabaseModified));
            Assert.False(File.Exists(fileName));

            CUserDatabaseMediumInfo l_old = oxygen();
            CUserDatabaseMediumInfo l_new = oxygen();
            l_service.AddMediumInfo(l_old);
            Assert.True(l_service.IsUserDatabaseModified);
            // The filter raised no PropertyChanged, and the first add raised exactly one, for
            // IsUserDatabaseModified.
            Assert.Equal(new[] { "IsUserDatabaseModified" }, l_properties);

            Assert.True(l_service.ReplaceMediumInfo(l_old, l_new));
            // The lookup is by reference. l_new holds the same values as l_old, yet after the
            // replace l_old is no longer found.
            Assert.False(l_service.ReplaceMediumInfo(l_old, oxygen()));
            l_service.DeleteMediumInfo(l_new);

            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Remove },
                         l_changes.Select(c => c.Action));
            Assert.Same(l_new, l_changes[1].NewItems[0]);
            Assert.Same(l_old, l_changes[1].OldItems[0]);
            Assert.Same(l_new, l_changes[2].OldItems[0]);
            // After the delete, the file on disk holds no media.
            Assert.Empty(new CUserDatabaseService(fileName).MediaInfo);
        }

        [Fact]
        public void MediumRowShowsTheEntryInThePressureUnitOfTheParameters()
        {
            (CTrovisDatabase l_db, CUserDatabaseMediaSIF l_sif) = mediaPage();
            CUserDatabaseMediumInfoViewModel l_row = new CUserDatabaseMediumInfoViewModel(new CUserDatabaseService(fileName), l_sif, oxygen(), new CSelection());
            List<string> l_properties = new List<string>();
            l_row.PropertyChanged += (sender, e) => l_properties.Add(e.PropertyName);

            // In the module's default pressure unit the stored 1.5 shows unchanged.
            Assert.Equal(("1.5", "--", "1141.5", "85.5%", "Manual"),
                         (l_row.ConvertedOperatingPressure, l_row.MediumForDensityCorrectionDisplayedValue, l_row.FluidDensityCorrectionDisplayedValue,
                          l_row.OperatingFillingLimitDisplayedValue, l_row.TranslatedDensityCalculation));
            string[] l_units = { "mbar", "kPa", "psi" };
            // The stored 1.5 is in bar: 1.5 × 1000 = 1500 mbar, 1.5 × 100 = 150 kPa, and 1.5 ×
            // 14.5038 ≈ 21.76, shown rounded as 22 psi.
            string[] l_expected = { "1500", "150", "22" };
            for (int i = 0; i < l_units.Length; i++)
            {
                l_db.getParameter("pressureUnit").Value = l_units[i];
                Assert.Equal(l_expected[i], l_row.ConvertedOperatingPressure);
            }
            // The row follows the pressureUnit parameter and announces the converted value again
            // when it changes.
            Assert.Contains("ConvertedOperatingPressure", l_properties);
            l_db.getParameter("pressureUnit").Value = "Pa";
            // A unit outside the supported set throws from the getter.
            Assert.Throws<NotSupportedException>(() => l_row.ConvertedOperatingPressure);
        }

        [Fact]
        public void MoveToAndGetFromTheParametersOfTheActiveMedium()
        {
            (CTrovisDatabase l_db, CUserDatabaseMediaSIF l_sif) = mediaPage();
            CUserDatabaseService l_service = new CUserDatabaseService(fileName);
            CSelection l_selection = new CSelection();
            CUserDatabaseMediumInfo l_entry = oxygen();
            l_entry.gas = "Ozone";
            l_entry.mediumForDensityCorrection = 4;
            l_service.AddMediumInfo(l_entry);
            // Medium 3 makes the move target the m3 parameters; m2Name is checked later to show
            // the other slots stay as they were.
            l_db.getParameter("medium").intValue = 3;
            // Cleared so that the later assertion proves the move itself marks the database
            // modified.
            l_db.modified = false;
            CUserDatabaseMediumInfoViewModel l_row = new CUserDatabaseMediumInfoViewModel(l_service, l_sif, l_entry, l_selection);

            l_row.MoveToTrovisViewCommand.Execute(null);

            // MANUAL is written as 0 to densityCalc, and the limit 0.855 becomes 85.5 in
            // tankLimit.
            Assert.Equal(("Ozone", 1141.5, 0, 4, 1.5, 85.5), (l_db.getParameter("m3Name").Value, l_db.getParameter("m3Rho").doubleValue, l_db.getParameter("densityCalc").intValue,
                l_db.getParameter("densityMedium").intValue, l_db.getParameter("opPressure").doubleValue, l_db.getParameter("tankLimit").doubleValue));
            Assert.Equal("Nitrogen", l_db.getParameter("m2Name").Value);
            Assert.True(l_db.modified);

            l_db.getParameter("m3Rho").doubleValue = 1200;
            l_db.getParameter("densityCalc").intValue = (int)EDensityCalculation.AUTOMATIC_AT_OPERATING_PRESSURE;
            // Reading back builds a new entry from the parameters and puts it into the service in
            // place of the old one.
            l_row.GetFromTrovisViewCommand.Execute(null);

            CUserDatabaseMediumInfo l_got = l_service.MediaInfo.Single();
            Assert.NotSame(l_entry, l_got);
            // The gas, the medium for density correction and the limit come back from the
            // parameters, with tankLimit 85.5 read as 0.855.
            Assert.Equal(("Ozone", 1200.0, EDensityCalculation.AUTOMATIC_AT_OPERATING_PRESSURE, 4, (double?)0.855),
                         (l_got.gas, l_got.fluidDensity, l_got.densityCalculation, l_got.mediumForDensityCorrection, l_got.operatingFillingLimit));
            // The new entry, not the old one, is selected.
            Assert.Equal(new object[] { l_got }, l_selection.selected);
        }

        [Fact]
        public void TanksAreAddedFromAndWrittenToTheContainerParameters()
        {
            CTrovisDatabase l_db = new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName("Trovis5007"));
            CUserDatabaseTanksSIF l_sif = new CUserDatabaseTanksSIF();
            l_sif.init(l_db);
            CUserDatabaseService l_service = new CUserDatabaseService(fileName);
            CSelection l_selection = new CSelection();
            l_db.getParameter("tankType").intValue = 1;
            // tankType 1 is read as Horizontal and tankVehicle 1 as true.
            l_db.getParameter("tankVehicle").intValue = 1;

            new CUserDatabaseToolBarTrayViewModel(l_service, l_sif, l_selection).AddFromTrovisViewCommand.Execute(null);

            CUserDatabaseTankInfo l_tank = l_service.TanksInfo.Single();
            // The id TANK-01, length 6, diameter 2 and dished ends come from the module's values;
            // only type and vehicle were set above.
            Assert.Equal(("TANK-01", EContainerType.Horizontal, 6.0, 2.0, EBottomShape.Dished, true),
                         (l_tank.id, l_tank.containerType, l_tank.length, l_tank.diameter, l_tank.bottomShape, l_tank.vehicle));
            Assert.Equal(new object[] { l_tank }, l_selection.selected);

            l_sif.SetCurrentTankInfo(new CUserDatabaseTankInfo { id = "T2", containerType = EContainerType.Vertical, length = 3, diameter = 1.5, bottomShape = EBottomShape.Flat });
            // Writing back maps Vertical to tankType 0, Flat to tankEnds 0 and an unset vehicle to
            // 0, and puts the id into ovTag.
            Assert.Equal(("T2", 0, 0, 3.0, 1.5, 0), (l_db.getParameter("ovTag").Value, l_db.getParameter("tankType").intValue, l_db.getParameter("tankEnds").intValue,
                l_db.getParameter("tankL").doubleValue, l_db.getParameter("tankD").doubleValue, l_db.getParameter("tankVehicle").intValue));
        }
    }
}
