/*
 * Checks the Trovis 6495 module's actions as its database runs them when parameter values change.
 * The actions cover validating empty input, locking digital outputs used by output signals,
 * clearing and setting parameters from conditions, converting between versions, and refusing a
 * change. Every test loads its own CTrovisDatabase, so no state is shared between tests.
 * refuseNegative is a change action named in a module file that one test writes itself. The last
 * test calls CMain's static mapping helpers directly with handled and out-of-range enum values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisLogic.Database;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.Trovis6495_TV4;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 006: the Trovis 6495 actions, run by the module database's action engine.
    /// </summary>
    public class Part006Tests
    {
        private static CTrovisDatabase load6495()
        {
            // Each call builds a new database from the module file, starting from default values.
            return new CTrovisDatabase(CTV4BaseDatabase.getModuleFileName("Trovis6495"));
        }

        [Fact]
        public void GlobalValidateTurnsAnEmptyValueIntoMinusOne()
        {
            CTrovisDatabase l_db = load6495();
            // Assigning the empty string runs the global validation, which stores -1 instead. The
            // change still marks the database modified.
            l_db.getParameter("Address").Value = "";
            Assert.Equal("-1", l_db.getParameter("Address").Value);
            Assert.True(l_db.modified);
        }

        [Fact]
        public void SetVisibilitySODOLocksTheOutputsThatTheOutputSignalsUse()
        {
            CTrovisDatabase l_db = load6495();
            // With SO1 = 1, DO5 and DO6 become editable while DO9 and DO10 stay read-only.
            l_db.getParameter("SO1").intValue = 1;
            Assert.Equal(TTreeItemFlags.TI_NONE, l_db.getParameter("DO5").treeItemFlags);
            Assert.Equal(TTreeItemFlags.TI_NONE, l_db.getParameter("DO6").treeItemFlags);
            Assert.Equal(TTreeItemFlags.TI_READ_ONLY, l_db.getParameter("DO9").treeItemFlags);
            Assert.Equal(TTreeItemFlags.TI_READ_ONLY, l_db.getParameter("DO10").treeItemFlags);
            // Once DO5 is given the value 16, the action marks it read-only.
            l_db.getParameter("DO5").intValue = 16;
            Assert.Equal(TTreeItemFlags.TI_READ_ONLY, l_db.getParameter("DO5").treeItemFlags);
        }

        [Fact]
        public void MathIfEqualSetExClearsTheOutputSignalsWithoutControl()
        {
            CTrovisDatabase l_db = load6495();
            l_db.getParameter("SO1").intValue = 1;
            l_db.getParameter("SO2").intValue = 2;
            // Control mode 3 leaves the output signals as set. Switching to mode 0 clears both to
            // 0.
            l_db.getParameter("Ctl").intValue = 3;
            Assert.Equal(2, l_db.getParameter("SO2").intValue);
            l_db.getParameter("Ctl").intValue = 0;
            Assert.Equal(0, l_db.getParameter("SO1").intValue);
            Assert.Equal(0, l_db.getParameter("SO2").intValue);
        }

        [Fact]
        public void SetParameterByValueReadsALaterConditionAfterAFalseOne()
        {
            CTrovisDatabase l_db = load6495();
            // Ctl 5 meets the condition for two loops. Ctl 1 fails it, and the action moves on to
            // a later condition that gives one loop.
            l_db.getParameter("Ctl").intValue = 5;
            Assert.Equal(2, l_db.getParameter("Loops").intValue);
            l_db.getParameter("Ctl").intValue = 1;
            Assert.Equal(1, l_db.getParameter("Loops").intValue);
        }

        [Fact]
        public void SetParameterByAllValuesWritesOnlyWhenEveryConditionHolds()
        {
            CTrovisDatabase l_db = load6495();
            // Without an output signal, the condition for DO5 fails: 16 is not kept and DO5 reads
            // 0. With SO1 = 1 every condition holds and 16 stays.
            l_db.getParameter("DO5").intValue = 16;
            Assert.Equal(0, l_db.getParameter("DO5").intValue);
            l_db.getParameter("SO1").intValue = 1;
            l_db.getParameter("DO5").intValue = 16;
            Assert.Equal(16, l_db.getParameter("DO5").intValue);
        }

        [Fact]
        public void ConvertVersionMovesTheCharacteristicPointsBothWays()
        {
            CTrovisDatabase l_db = load6495();
            // Version 110 keeps the characteristic point in X1/Y1 and version 120 keeps it in
            // X4/Y4. Converting up moves 3.5 and 7 into X4 and Y4.
            l_db.versionNr = 110;
            l_db.getParameter("X1").Value = "3.5";
            l_db.getParameter("Y1").Value = "7";
            Assert.True(l_db.convertVersion(120));
            Assert.Equal("3.5", l_db.getParameter("X4").Value);
            Assert.Equal("7", l_db.getParameter("Y4").Value);
            Assert.Equal(120, l_db.versionNr);

            // The value 42 is written in the 120 layout. Its arrival in X1 shows that converting
            // back copies the current value rather than restoring the earlier 3.5.
            l_db.getParameter("X4").Value = "42";
            Assert.True(l_db.convertVersion(110));
            Assert.Equal("42", l_db.getParameter("X1").Value);
            Assert.Equal(110, l_db.versionNr);
        }

        /// <summary>
        /// Accepts the change only when the first listed item, P, is not negative; the bool
        /// converts implicitly to the result.
        /// </summary>
        public static CSimpleActionResult refuseNegative(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayed)
        {
            return a_data[0].intValue >= 0;
        }

        [Fact]
        public void ARefusedChangePutsTheOldValueBack()
        {
            string l_strFile = Path.GetTempFileName();
            // A minimal module T: int parameter P with default 4, and refuseNegative attached as a
            // change action on P.
            File.WriteAllText(l_strFile, "<Module key='T' title='T'><Directory name='D'><Parameter id='P' name='P' type='int' default='4'/></Directory>"
                + "<Action on='change' function='IXRIRIO.Tests.Part006Tests.refuseNegative, IXRIRIO.Tests' items='P'/></Module>");
            CTV4BaseDatabase l_db = new CTV4BaseDatabase(l_strFile);
            // -3 is refused, so P returns to its previous value 4; 8 is accepted.
            l_db.getParameter("P").intValue = -3;
            Assert.Equal(4, l_db.getParameter("P").intValue);
            l_db.getParameter("P").intValue = 8;
            Assert.Equal(8, l_db.getParameter("P").intValue);
            File.Delete(l_strFile);
        }

        [Fact]
        public void ControllerMappingsAndTheirUnknownValues()
        {
            // No control maps to 0 loops, ratio control to 1 and cascade control to 2. An enum
            // value outside the handled cases throws ArgumentOutOfRangeException.
            Assert.Equal(0, CMain.getCountControlLoops(CMain.TOperatingControl.REGELUNGSART_NONE));
            Assert.Equal(1, CMain.getCountControlLoops(CMain.TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG));
            Assert.Equal(2, CMain.getCountControlLoops(CMain.TOperatingControl.REGELUNGSART_KASKADENREGELUNG));
            Assert.Throws<ArgumentOutOfRangeException>(() => CMain.getCountControlLoops((CMain.TOperatingControl)7));

            // The shown output assignments yield controller numbers 0 to 3. The unhandled cast
            // value 47 throws.
            Assert.Equal(0, CMain.getAOAssignedController(CMain.TOutputAssignement.OUTPUT_ASSIGNEMENT_SINUS));
            Assert.Equal(1, CMain.getAOAssignedController(CMain.TOutputAssignement.OUTPUT_ASSIGNEMENT_C1M2));
            Assert.Equal(2, CMain.getAOAssignedController(CMain.TOutputAssignement.OUTPUT_ASSIGNEMENT_AUSGANG_FUEHRUNGSREGLER_YM));
            Assert.Equal(3, CMain.getAOAssignedController(CMain.TOutputAssignement.OUTPUT_ASSIGNEMENT_MIX_2));
            Assert.Throws<ArgumentOutOfRangeException>(() => CMain.getAOAssignedController((CMain.TOutputAssignement)47));

            Assert.True(CMain.isControlRatio(CMain.TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG_UND_REGLER));
            Assert.False(CMain.isControlRatio(CMain.TOperatingControl.REGELUNGSART_KASKADENREGELUNG));
            Assert.True(CMain.is3Step(CMain.TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_EXT));
            Assert.False(CMain.is3Step(CMain.TOutputSignal.OUTPUT_SIGNAL_2PWM_PLUS));
        }
    }
}
