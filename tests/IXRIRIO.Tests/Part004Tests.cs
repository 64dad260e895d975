using System;
using System.Collections.Generic;
using System.Linq;
using IXRIRIO.CoreObjects;
using IXRIRIO.StandardTrovis5007_TV4.Characteristics;
using IXRIRIO.StandardTrovis5007_TV4.Containers;
using IXRIRIO.StandardTrovis5007_TV4.Media;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.Trovis5007_TV4;
using IXRIRIO.Trovis5007_TV4.ViewModels;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 004: the Trovis 5007 model (containers, media, characteristic), read from the
    /// module's parameters as its menu functions read them. The windows are WPF and not run here.
    /// </summary>
    public class Part004Tests
    {
        private static CTrovisDatabase load5007()
        {
            return new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName("Trovis5007"));
        }

        /// <summary>
        /// The items a menu function of the module gets, in its order.
        /// </summary>
        private static IList<ITreeItem> itemsOf(CTrovisDatabase a_db, string a_strFunction)
        {
            CTV4Action l_entry = a_db.menuEntries.Single(m => m.function.Contains("." + a_strFunction + ","));
            return l_entry.itemIds.Select(id => (ITreeItem)a_db.getParameter(id)).ToList();
        }

        private static void assertClose(double a_expected, double a_actual)
        {
            Assert.True(Math.Abs(a_expected - a_actual) <= 1e-4 * Math.Max(1, Math.Abs(a_expected)), $"expected {a_expected}, got {a_actual}");
        }

        [Fact]
        public void FillLevelTableObjectsAreReadFromTheModuleParametersInOrder()
        {
            CTrovisDatabase l_db = load5007();
            l_db.getParameter("medium").intValue = 3;
            l_db.getParameter("tankD").doubleValue = 2.4;
            CContainer l_container;
            CContainerSystem l_system;
            CCharacteristic l_characteristic;

            CMedium l_medium = CTrovis5007Functions.readFillLevelTableData(itemsOf(l_db, "showFillLevelTable"), out l_container, out l_system, out l_characteristic);

            Assert.Equal("Argon", l_medium.name);
            Assert.Equal(EMediumUnit.Pound, l_medium.unit);
            Assert.Equal(1395, l_medium.density);
            Assert.Equal(0.997, l_medium.shrinkFactor);
            Assert.Equal(EContainerType.Vertical, l_container.type);
            Assert.Equal(EBottomShape.Dished, l_container.bottomShape);
            Assert.Equal(2.4, l_container.diameter);
            Assert.Equal(6.0, l_container.height);
            Assert.Equal(ENominalCapacity.ByReferenceHeight, l_system.nominalCapacity);
            Assert.Equal(5.5, l_system.referenceHeight);
            // six of the ten slots are used; levels are per mille of the container's height
            Assert.Equal(6, l_characteristic.gridPointCount);
            assertClose(0.9 * l_container.totalHeight, l_characteristic.gridPoints[5].level);
            // init recomputes the stored 100 % pressure from the densities and the reference height
            Assert.Equal(l_db.getParameter("m3Dp100").doubleValue, Math.Round(l_medium.maxDifferentialPressure));
        }

        [Fact]
        public void GridPointRowsOfTheFillLevelTableFollowTheTankAndMedium()
        {
            // default module: upright tank, D 2 m, shell 6 m, dished ends of crown radius 2 m,
            // oxygen in kg, reference height 5.5 m, 100 % by reference height
            CTrovisDatabase l_db = load5007();
            CContainer l_container;
            CContainerSystem l_system;
            CCharacteristic l_characteristic;
            CMedium l_medium = CTrovis5007Functions.readFillLevelTableData(itemsOf(l_db, "showFillLevelTable"), out l_container, out l_system, out l_characteristic);

            double l_depth = 2 - Math.Sqrt(3);
            double l_endVolume = Math.PI * l_depth * l_depth * (6 - l_depth) / 3;
            assertClose(6 + 2 * l_depth, l_container.totalHeight);
            assertClose(2 * l_endVolume + 6 * Math.PI, l_container.volume);

            // grid point 4 at 500 per mille lies in the shell
            CGridPoint l_point = l_characteristic.gridPoints[3];
            assertClose(3 + l_depth, l_point.level);
            assertClose(l_endVolume + 3 * Math.PI, l_point.volume);
            assertClose((1141 - 4.5) * 9.80665 * (3 + l_depth) / 100, l_system.calculateDifferentialPressure(l_point.level, l_container, l_medium));
            double l_shrink = Math.Pow(0.997, 3);
            assertClose(l_point.volume * l_shrink * 1141,
                l_medium.convertFromCubicMetersToUnit(l_medium.getCapacityNominalForVolume(l_point.volume), l_medium.unit, l_medium.referenceEndValue));
            // the 20 mA end is the shrink-corrected volume at the reference height
            double l_reference = l_endVolume + (5.5 - l_depth) * Math.PI;
            assertClose(l_reference * l_shrink, l_medium.referenceEndValue);
            // the percent views: heights and volumes map onto each other
            assertClose(l_point.level, l_container.getLevelForVolume(l_point.volume));
            assertClose(l_endVolume / 2, l_container.getVolumeForLevel(l_container.getLevelForVolume(l_endVolume / 2)));
        }

        [Fact]
        public void ContainerVolumesFollowTheClosedFormsOfTheirShapes()
        {
            // lying tank with hemispherical heads: shell segment plus a sphere of the same radius
            CContainer l_lying = new CContainer(EContainerType.Horizontal, EBottomShape.Dished, 2, 4, 1, 0, 2, 95);
            l_lying.init();
            foreach (double l_level in new[] { 0.3, 1.0, 1.7 })
            {
                double l_segment = Math.Acos(1 - l_level) - (1 - l_level) * Math.Sqrt(2 * l_level - l_level * l_level);
                assertClose(4 * l_segment + Math.PI * l_level * l_level * (3 - l_level) / 3, l_lying.getVolumeForLevel(l_level));
                assertClose(l_level, l_lying.getLevelForVolume(l_lying.getVolumeForLevel(l_level)));
            }
            // lying tank with 2:1 elliptical heads: the sphere scaled by depth / radius
            CContainer l_elliptical = new CContainer(EContainerType.Horizontal, EBottomShape.Elliptical, 2, 4, 0, 0, 2, 95);
            l_elliptical.init();
            assertClose(4 * Math.PI + 0.5 * 4 * Math.PI / 3, l_elliptical.volume);
            // upright tank with conical ends of 45°: cone volume πh³/3 below the cone's depth
            CContainer l_conical = new CContainer(EContainerType.Vertical, EBottomShape.Conical, 2, 3, 0, 45, 4, 95);
            l_conical.init();
            assertClose(Math.PI * 0.125 / 3, l_conical.getVolumeForLevel(0.5));
            assertClose(2 * Math.PI / 3 + 3 * Math.PI, l_conical.volume);
            // the permissible filling limit is the level holding that share of the volume
            assertClose(0.95 * l_conical.volume, l_conical.getVolumeForLevel(l_conical.permissibleFillingLimit));
            // levels outside the container are clamped
            Assert.Equal(l_conical.volume, l_conical.getVolumeForLevel(99));
            Assert.Equal(0, l_conical.getVolumeForLevel(-1));
        }

        [Fact]
        public void FillingCapacityIsConvertedIntoTheMediumsUnit()
        {
            CMedium l_nitrogen = new CMedium("Nitrogen", EMediumUnit.NormCubicMeter, 808, 4.6, 1.25, 1, 0, 0, EMediumFlags.NONE);
            assertClose(25, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.Percent, 8));
            assertClose(1616, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.Kilogram, 8));
            assertClose(1292.8, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.NormCubicMeter, 8));
            assertClose(2000, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.Liter, 8));
            assertClose(70.6293334, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.CubicFeet, 8));
            assertClose(3562.67015, l_nitrogen.convertFromCubicMetersToUnit(2, EMediumUnit.Pound, 8));
        }

        [Fact]
        public void FillingLevelEvaluationChecksEveryMediumAgainstTheInstalledCell()
        {
            CTrovisDatabase l_db = load5007();

            // installed cell 1000 mbar, end value adjustable from 100 to 1000 mbar
            CFillingLevelEvaluationDialogViewModel l_evaluation = CTrovis5007Functions.createFillingLevelEvaluation(itemsOf(l_db, "evaluateFillingLevel"));
            Assert.Equal("Oxygen", l_evaluation.TankData[0].Identifier);
            Assert.Equal(612.99, l_evaluation.TankData[0].MaxDifferentialPressure);
            Assert.Equal(new[] { true, true, true, true, true, true, true, false }, l_evaluation.TankData.Select(row => row.IsValid));
            Assert.False(l_evaluation.IsValid);

            // a cell range missing from the table gives the span 0 up to the range
            l_db.getParameter("cellRange").intValue = 600;
            l_evaluation = CTrovis5007Functions.createFillingLevelEvaluation(itemsOf(l_db, "evaluateFillingLevel"));
            Assert.Equal(new[] { false, true, false, true, false, true, true, true }, l_evaluation.TankData.Select(row => row.IsValid));

            // fewer cells in use leave the media where the module lists them
            l_db.getParameter("cellCount").intValue = 2;
            l_evaluation = CTrovis5007Functions.createFillingLevelEvaluation(itemsOf(l_db, "evaluateFillingLevel"));
            Assert.Equal("Oxygen", l_evaluation.TankData[0].Identifier);
        }

        [Fact]
        public void DifferentialPressureEvaluationChecksTheFlowViewsStartAndEndAgainstTheInstalledCell()
        {
            CTrovisDatabase l_db = load5007();

            // 0 to 800 mbar on the installed 1000 mbar cell, whose end value is adjustable from 100 to 1000 mbar
            Assert.True(CTrovis5007Functions.createDifferentialPressureEvaluation(itemsOf(l_db, "evaluateDifferentialPressure")).IsValid);

            l_db.getParameter("flowDp100").doubleValue = 50;
            Assert.False(CTrovis5007Functions.createDifferentialPressureEvaluation(itemsOf(l_db, "evaluateDifferentialPressure")).IsValid);
        }

        [Fact]
        public void TankDataChecksTheStartAgainstTheUpperLimitAndTheEndAgainstTheSpan()
        {
            // water in an upright flat-ended tank, plus tap 1 m below the bottom: 98.07 mbar at
            // 0 %, 588.4 mbar at the reference height of 5 m
            CContainer l_container = new CContainer(EContainerType.Vertical, EBottomShape.Flat, 2, 10, 0, 0, 10, 95);
            l_container.init();
            CContainerSystem l_system = new CContainerSystem(ENominalCapacity.ByReferenceHeight, -1, 5);
            CMedium l_water = new CMedium("Water", EMediumUnit.Kilogram, 1000, 0, 1, 1, 0, 0, EMediumFlags.NONE);
            CTankDataViewModel l_row = new CTankDataViewModel(l_container, l_water, l_system);
            Assert.Equal(98.07, l_row.MinDifferentialPressure);
            Assert.Equal(588.4, l_row.MaxDifferentialPressure);

            l_row.ValidateMeasuringRange(new CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo(1000, 600, 1000));
            Assert.True(l_water.IsMinDP100Valid);
            Assert.False(l_water.IsMaxDP100Valid);
            Assert.False(l_row.IsValid);
            Assert.Equal(588.4, l_row.MaxDifferentialPressure);

            // a start value below the lower limit still counts as valid
            l_row.ValidateMeasuringRange(new CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo(600, 100, 600));
            Assert.True(l_row.IsValid);

            l_row.ValidateMeasuringRange(new CFillingLevelEvaluationDialogViewModel.MeasuringCellInfo(60, 6, 60));
            Assert.False(l_water.IsMinDP100Valid);
            Assert.False(l_row.IsValid);
        }
    }
}
