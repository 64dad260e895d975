/*
 * Two xUnit tests. The first starts two instances of a recording add-on through CAddOnManager on a
 * CApplicationControlManager that already holds a new file. It then reads a shared call list to
 * check the order in which the add-ons get their database and settings and are started, and which
 * later manager calls still reach them. The second runs a check-parameter step against a
 * Trovis6495 database and reads the outcome through the preview view model.
 */
using System.Collections.Generic;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.TV4Interfaces;
using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestBase.TestSteps;
using IXRIRIO.View4.AutoTestAddOnV2Lib.AutoTestAddOnV2Lib.TestCreation.TestSteps.CheckParameterStep;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Parts 001 and 002: the program's add-on start sequence and the check-parameter test step.
    /// </summary>
    public class Part001Tests
    {
        /// <summary>
        /// An add-on that writes down what the program does with it.
        /// </summary>
        internal class CRecordingAddOn : ITV4AddOn
        {
            /// <summary>
            /// Static, so both instances created from the type name write into one list. Nothing
            /// clears it before the first assertion, which therefore expects it to be empty at the
            /// start.
            /// </summary>
            public static List<string> calls = new List<string>();
            public string[] args => null;
            public IList<IAddOnWindow> addOnWindows => null;
            public IList<IAddOnMenuItem> addOnMenuItems => null;
            public IList<IAddOnToolBarItem> addOnToolBarItems => null;
            public IList<IAddOnListViewColumn> addOnListViewColumns => null;
            /// <summary>
            /// The cast expects the manager to pass a CTV4BaseDatabase; the recorded module key
            /// shows which module's database the add-on got.
            /// </summary>
            public void setDatabase(IBaseDatabase a_database) { calls.Add("database " + ((CTV4BaseDatabase)a_database).moduleKey); }
            public void setOtherSettings(Dictionary<string, string> a_otherSettings) { calls.Add("settings " + a_otherSettings["x"]); }
            public void startAddOn() { calls.Add("start"); }
            public void startAddOnsCompleted() { calls.Add("completed"); }
        }

        [Fact]
        public void AddOnsGetTheDatabaseAndSettingsBeforeTheyStartAndEveryNewDatabase()
        {
            string l_strModule = "Trovis6495";
            CApplicationControlManager l_manager = new CApplicationControlManager();
            // The lambda captures l_strModule, so setting it to TrovisE71 later changes the key
            // the next newFile gets; returning true accepts the new file.
            l_manager.newFileAskUserCallback = (out string a_strKey, out int a_nVersion) => { a_strKey = l_strModule; a_nVersion = 120; return true; };
            l_manager.newFile();
            string l_strType = typeof(CRecordingAddOn).FullName + ", IXRIRIO.Tests";
            // The type is listed twice, so two add-ons are created. Their setOtherSettings reads
            // key "x", which the dictionary has to supply.
            new CAddOnManager().startAddOns(new string[] { l_strType, l_strType }, l_manager, new Dictionary<string, string> { { "x", "1" } });
            // Each add-on gets database, settings and start in turn, and only after both have
            // started does each get completed.
            Assert.Equal(new string[] { "database Trovis6495", "settings 1", "start", "database Trovis6495", "settings 1", "start", "completed", "completed" },
                CRecordingAddOn.calls);

            CRecordingAddOn.calls.Clear();
            bool l_bDummy;
            // Converting the version reaches no add-on; the three out flags are not checked.
            l_manager.convertVersion(110, out l_bDummy, out l_bDummy, out l_bDummy);
            Assert.Empty(CRecordingAddOn.calls);
            l_strModule = "TrovisE71";
            l_manager.newFile();
            // A new file hands each add-on the new database again, without settings or a new
            // start.
            Assert.Equal(new string[] { "database TrovisE71", "database TrovisE71" }, CRecordingAddOn.calls);
        }

        [Fact]
        public void ACheckParameterStepPassesOnlyWhenTheParameterHasTheExpectedValue()
        {
            CTrovisDatabase l_db = new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName("Trovis6495"));
            CTestStepBaseModel l_model = new CTestStepBaseModel("X4", "100.0");
            CTestStepBase l_step = new CTestStepBase(l_model);
            CTestStepCheckParameterExecutionModel l_execution = new CTestStepCheckParameterExecutionModel(l_step, l_model);
            CTestStepCheckParameterPreviewViewModel l_preview = new CTestStepCheckParameterPreviewViewModel(l_step, l_execution);
            // Before any run the preview shows an empty result.
            Assert.Equal("", l_preview.result);

            // The step passes because the module's stored X4 matches the expected "100.0".
            Assert.True(l_execution.execute(l_db));
            Assert.Equal("passed", l_preview.result);

            l_db.getParameter("X4").Value = "99";
            // With "99" the step fails, and the preview then shows the value it read.
            Assert.False(l_execution.execute(l_db));
            Assert.Equal("99", l_preview.actualValue);
            Assert.Equal("failed", l_preview.result);

            CTestStepBaseModel l_missing = new CTestStepBaseModel("NoSuchParameter", "1");
            // A parameter id the module lacks makes execute return false instead of throwing.
            Assert.False(new CTestStepCheckParameterExecutionModel(l_step, l_missing).execute(l_db));
        }
    }
}
