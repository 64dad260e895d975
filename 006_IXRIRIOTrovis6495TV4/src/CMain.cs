/*
 * Static callbacks that a host tool calls with a list of tree items, plus enum helpers that
 * classify control modes, analog output sources and output signals. Each callback reads its inputs
 * from fixed positions in the list, so the order of items set up for a call is its contract. The
 * pre-write and post-write hooks run only for the SdcSSP5GUI protocol library. They issue
 * asynchronous reads and writes through a communication adapter and block on one shared
 * AutoResetEvent until a result or error handler signals it. The other callbacks change item
 * values, flags or layouts in place and return true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRIRIO.CoreObjects;
using IXRIRIO.TV4Interfaces;

namespace IXRIRIO.Trovis6495_TV4
{
    /// <summary>
    /// Holds only static members; the three static fields below carry the state of the
    /// communication round trip in progress.
    /// </summary>
    public class CMain
    {
        /// <summary>
        /// Control mode codes as stored in integer items; getCountControlLoops maps each one to a
        /// loop count, and isControlRatio picks out codes 2 and 6.
        /// </summary>
        public enum TOperatingControl
        {
            REGELUNGSART_NONE = 0,
            REGELUNGSART_1X_FESTWERT_FOLGE = 1,
            REGELUNGSART_VERHAELTNISREGELUNG = 2,
            REGELUNGSART_KASKADENREGELUNG = 3,
            REGELUNGSART_BEGRENZUNGSREGELUNG = 4,
            REGELUNGSART_2X_FESTWERT_FOLGEREGELUNG = 5,
            REGELUNGSART_VERHAELTNISREGELUNG_UND_REGLER = 6
        }

        /// <summary>
        /// Source selections for an analog output; getAOAssignedController maps each code to 0, 1,
        /// 2 or 3.
        /// </summary>
        public enum TOutputAssignement
        {
            OUTPUT_ASSIGNEMENT_AUS = 0,
            OUTPUT_ASSIGNEMENT_R1_REGLER_1_AUSGANG_Y = 1,
            OUTPUT_ASSIGNEMENT_R2_REGLER_2_AUSGANG_Y = 2,
            OUTPUT_ASSIGNEMENT_C1M2 = 3,
            OUTPUT_ASSIGNEMENT_KONSTANTER_STELLWERT = 4,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_PV_VOR_FILTER = 5,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_PV_NACH_FUNKTIONALISIERUNG = 6,
            OUTPUT_ASSIGNEMENT_R1_ISTWERT_PV0 = 7,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_SPE_VOR_FILTER = 8,
            OUTPUT_ASSIGNEMENT_R1_EINANG_SPE_NACH_FUNKTIONALISIERUNG = 9,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_DV_VOR_FILTER = 10,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_DV_NACH_FUNKTIONALISIERUNG = 11,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_TR1_VOR_FILTER = 12,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_TR1_NACH_FUNKTIONALISIERUNG = 13,
            OUTPUT_ASSIGNEMENT_R1_EINGANG_FB1_VOR_FILTER = 14,
            OUTPUT_ASSIGNEMENT_R1_SIGNAL_A1 = 15,
            OUTPUT_ASSIGNEMENT_R1_SIGNAL_B1 = 16,
            OUTPUT_ASSIGNEMENT_R1_SOLLWERT_SP0 = 17,
            OUTPUT_ASSIGNEMENT_R1_REGELDIFFERENZ_E1 = 18,
            OUTPUT_ASSIGNEMENT_R1_REGELDIFFERENZ_E1_BETRAG = 19,
            OUTPUT_ASSIGNEMENT_R1_SOLLVERHAELTNIS_SPR = 20,
            OUTPUT_ASSIGNEMENT_R1_ISTVERHAELTNIS_PVR = 21,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_PV2_VOR_FILTER = 22,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_PV2_NACH_FUNKTIONALISIERUNG = 23,
            OUTPUT_ASSIGNEMENT_R2_ISTWERT_PV0 = 24,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_SPE_VOR_FILTER = 25,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_SPE_NACH_FUNKTIONALISIERUNG = 26,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_DV2_VOR_FILTER = 27,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_DV2_NACH_FUNKTIONALISIERUNG = 28,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_TR2_VOR_FILTER = 29,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_TR2_NACH_FUNKTIONALISIERUNG = 30,
            OUTPUT_ASSIGNEMENT_R2_EINGANG_FB2_VOR_FILTER = 31,
            OUTPUT_ASSIGNEMENT_R2_SIGNAL_A2 = 32,
            OUTPUT_ASSIGNEMENT_R2_SIGNAL_B2 = 33,
            OUTPUT_ASSIGNEMENT_R2_SOLLWERT_SP0 = 34,
            OUTPUT_ASSIGNEMENT_R2_REGELDIFFERENZ_E2 = 35,
            OUTPUT_ASSIGNEMENT_R2_REGELDIFFERENZ_E2_BETRAG = 36,
            OUTPUT_ASSIGNEMENT_AUSGANG_FUEHRUNGSREGLER_YM = 37,

            /// <summary>
            /// The two mix codes map to 3; the signal shape codes after them map to 0.
            /// </summary>
            OUTPUT_ASSIGNEMENT_MIX_1 = 38,
            OUTPUT_ASSIGNEMENT_MIX_2 = 39,
            OUTPUT_ASSIGNEMENT_RECTANGLE = 40,
            OUTPUT_ASSIGNEMENT_TRIANGLE = 41,
            OUTPUT_ASSIGNEMENT_RAMP_UP = 42,
            OUTPUT_ASSIGNEMENT_RAMP_DOWN = 43,
            OUTPUT_ASSIGNEMENT_RAMP_UP2 = 44,
            OUTPUT_ASSIGNEMENT_RAMP_DOWN2 = 45,
            OUTPUT_ASSIGNEMENT_SINUS = 46
        }


        /// <summary>
        /// Output signal kinds for SO1 and SO2; is3Step and setVisibilitySODO treat codes 1, 2, 5
        /// and 6 as three-step and codes 3 and 4 as two-state PWM.
        /// </summary>
        public enum TOutputSignal
        {
            OUTPUT_SIGNAL_NO = 0,
            OUTPUT_SIGNAL_3STEP_INT = 1,
            OUTPUT_SIGNAL_3STEP_EXT = 2,
            OUTPUT_SIGNAL_2PWM_PLUS = 3,
            OUTPUT_SIGNAL_2PWM_MINUS = 4,
            OUTPUT_SIGNAL_3STEP_PWM_INT = 5,
            OUTPUT_SIGNAL_3STEP_PWM_EXT = 6
        }


        /// <summary>
        /// Assignment codes for the DO5 item; codes 0 to 15 match TOutputSignalDO6, while 16 to 18
        /// name the SO-driven outputs this item can take.
        /// </summary>
        public enum TOutputSignalDO5
        {
            DO_ASSIGN_NO = 0,
            DO_ASSIGN_DI1 = 1,
            DO_ASSIGN_DI2 = 2,
            DO_ASSIGN_DI3 = 3,
            DO_ASSIGN_DI4 = 4,
            DO_ASSIGN_ERROR_SENSOR = 5,
            DO_ASSIGN_ERROR_COMMUNICATION = 6,
            DO_ASSIGN_CASCADE_OPENED = 7,

            DO_ASSIGN_C1_AUTO = 8,
            DO_ASSIGN_C1_HAND = 9,
            DO_ASSIGN_C1_EXT_SP_ACTIVE = 10,
            DO_ASSIGN_C1_EXT_Y_ACTIVE = 11,

            DO_ASSIGN_C2_AUTO = 12,
            DO_ASSIGN_C2_HAND = 13,
            DO_ASSIGN_C2_EXT_SP_ACTIVE = 14,
            DO_ASSIGN_C2_EXT_Y_ACTIVE = 15,

            /// <summary>
            /// setVisibilitySODO tests codes 16 and 18 for the DO5 item's own lock and code 17 for
            /// the DO9 item.
            /// </summary>
            DO_ASSIGN_3STEP_SO1_DO1 = 16,
            DO_ASSIGN_3STEP_SO2_DO3 = 17,
            DO_ASSIGN_2PWM_SO1_DO1 = 18
        }

        /// <summary>
        /// Same codes as TOutputSignalDO5 up to 15; only 16 to 18 differ, naming the SO-driven
        /// outputs of the DO6 item.
        /// </summary>
        public enum TOutputSignalDO6
        {
            DO_ASSIGN_NO = 0,
            DO_ASSIGN_DI1 = 1,
            DO_ASSIGN_DI2 = 2,
            DO_ASSIGN_DI3 = 3,
            DO_ASSIGN_DI4 = 4,
            DO_ASSIGN_ERROR_SENSOR = 5,
            DO_ASSIGN_ERROR_COMMUNICATION = 6,
            DO_ASSIGN_CASCADE_OPENED = 7,
            DO_ASSIGN_C1_AUTO = 8,
            DO_ASSIGN_C1_HAND = 9,
            DO_ASSIGN_C1_EXT_SP_ACTIVE = 10,
            DO_ASSIGN_C1_EXT_Y_ACTIVE = 11,

            DO_ASSIGN_C2_AUTO = 12,
            DO_ASSIGN_C2_HAND = 13,
            DO_ASSIGN_C2_EXT_SP_ACTIVE = 14,
            DO_ASSIGN_C2_EXT_Y_ACTIVE = 15,

            /// <summary>
            /// setVisibilitySODO tests code 16 for the DO6 item, 17 for DO10 and 18 for DO9.
            /// </summary>
            DO_ASSIGN_3STEP_SO1_DO2 = 16,
            DO_ASSIGN_3STEP_SO2_DO4 = 17,
            DO_ASSIGN_2PWM_SO2_DO3 = 18
        }

        /// <summary>
        /// Signalled by each of the three result handlers; being auto-reset, one Set releases one
        /// WaitOne and rearms, so a Set that no wait consumes would let the next wait return at
        /// once.
        /// </summary>
        private static AutoResetEvent m_commEvent = new AutoResetEvent(false);
        /// <summary>
        /// Outcome of the latest round trip: the read and write handlers set it true, the error
        /// handler sets it false, and callers reset it to false before issuing.
        /// </summary>
        private static bool m_bCommResult = false;
        /// <summary>
        /// Integer payload of the latest successful read; writes and errors leave it unchanged, so
        /// it only has meaning right after a read reports success.
        /// </summary>
        private static int m_nReadData = 0;

        /// <summary>
        /// Gives an empty first item an intValue of -1 and leaves any other value untouched; it
        /// always returns true.
        /// </summary>
        public static CSimpleActionResult GlobalValidate(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            if(a_data[0].Value == "")
            {
                a_data[0].intValue = -1;
            }
            return true;
        }


        /// <summary>
        /// Maps a control mode to the number of control loops it uses: 0 for none, 1 for the
        /// single-loop and plain ratio modes, 2 for the rest. A value outside the enum, e.g.
        /// (TOperatingControl)7, falls to default and throws ArgumentOutOfRangeException.
        /// </summary>
        public static int getCountControlLoops(TOperatingControl a_nControlMode)
        {
            //a) REGELUNGSART_1X_FESTWERT_FOLGE = one loop
            //b) REGELUNGSART_2X_FESTWERT_FOLGEREGELUNG = two loops
            //c) REGELUNGSART_VERHAELTNISREGELUNG = Divergierender Mischbetrieb aus Festwertfolge- und Verhältnisregelung, Error I0083 or I0140
            //d) REGELUNGSART_KASKADENREGELUNG = two loops
            //e) REGELUNGSART_BEGRENZUNGSREGELUNG = two loops Control loop 1 is limit control, control loop 2 is main control
            //f) REGELUNGSART_VERHAELTNISREGELUNG_UND_REGLER = Two loops (R1, R2) with separate controllers connected to Mixing Function 1

            switch (a_nControlMode)
            {
                case TOperatingControl.REGELUNGSART_NONE:
                    return 0;
                case TOperatingControl.REGELUNGSART_1X_FESTWERT_FOLGE:
                    return 1;
                // The plain ratio mode counts as one loop here, while code 6, which isControlRatio
                // also accepts, counts as two.
                case TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG:
                    return 1;
                case TOperatingControl.REGELUNGSART_KASKADENREGELUNG:
                    return 2;
                case TOperatingControl.REGELUNGSART_BEGRENZUNGSREGELUNG:
                    return 2;
                case TOperatingControl.REGELUNGSART_2X_FESTWERT_FOLGEREGELUNG:
                    return 2;
                case TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG_UND_REGLER:
                    return 2;
                default:
                    throw new System.ArgumentOutOfRangeException("Main", "Unknown output assignement.");
            }

        }


        /// <summary>
        /// Returns the controller an analog output source belongs to: 0 for none (off, constant
        /// value and signal shapes), 1 for R1 sources, 2 for R2 sources and 3 for the two mixing
        /// outputs. Any code outside 0 to 46 throws ArgumentOutOfRangeException.
        /// </summary>
        public static int getAOAssignedController(TOutputAssignement a_nAssignement)
        {
            //a) OUTPUT_ASSIGNEMENT_AUS              = undefined
            //d) OUTPUT_ASSIGNEMENT_RECTANGLE        = undefined
            //e) OUTPUT_ASSIGNEMENT_TRIANGLE         = undefined
            //f) OUTPUT_ASSIGNEMENT_RAMP_UP          = undefined
            //g) OUTPUT_ASSIGNEMENT_RAMP_DOWN        = undefined
            //h) OUTPUT_ASSIGNEMENT_RAMP_UP2         = undefined
            //i) OUTPUT_ASSIGNEMENT_RAMP_DOWN2       = undefined
            //j) OUTPUT_ASSIGNEMENT_SINUS            = undefined
            //k) OUTPUT_ASSIGNEMENT_KONSTANTER_STELLWERT = undefined
            //l) OUTPUT_ASSIGNEMENT_R1_... = controller 1 = R1
            //m) OUTPUT_ASSIGNEMENT_R2_... = controller 2 = R2
            
            switch (a_nAssignement)
            {
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_AUS:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_KONSTANTER_STELLWERT:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_RECTANGLE:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_TRIANGLE:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_RAMP_UP:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_RAMP_DOWN:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_RAMP_UP2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_RAMP_DOWN2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_SINUS:
                    return 0;

                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_REGLER_1_AUSGANG_Y:
                // C1M2 has no R1 prefix but is grouped with controller 1.
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_C1M2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_PV_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_PV_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_ISTWERT_PV0:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_SPE_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINANG_SPE_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_DV_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_DV_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_TR1_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_TR1_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_EINGANG_FB1_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_SIGNAL_A1:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_SIGNAL_B1:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_SOLLWERT_SP0:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_REGELDIFFERENZ_E1:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_REGELDIFFERENZ_E1_BETRAG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_SOLLVERHAELTNIS_SPR:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R1_ISTVERHAELTNIS_PVR:
                    return 1;

                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_REGLER_2_AUSGANG_Y:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_PV2_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_PV2_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_ISTWERT_PV0:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_SPE_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_SPE_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_DV2_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_DV2_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_TR2_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_TR2_NACH_FUNKTIONALISIERUNG:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_EINGANG_FB2_VOR_FILTER:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_SIGNAL_A2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_SIGNAL_B2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_SOLLWERT_SP0:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_REGELDIFFERENZ_E2:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_R2_REGELDIFFERENZ_E2_BETRAG:
                // The YM output is grouped with controller 2 although its name has no R2 prefix.
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_AUSGANG_FUEHRUNGSREGLER_YM:
                    return 2;

                // Mixing outputs get their own value 3, so a test for 1 or 2 does not match them.
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_MIX_1:
                case TOutputAssignement.OUTPUT_ASSIGNEMENT_MIX_2:
                    return 3;

                default:
                    throw new System.ArgumentOutOfRangeException("Main", "Unknown output assignement.");
            }

        }


        /// <summary>
        /// True only for the two ratio modes, codes 2 and 6; every other code, unknown ones
        /// included, yields false without throwing.
        /// </summary>
        public static bool isControlRatio(TOperatingControl a_nControlMode)
        {
            if (a_nControlMode == TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG || a_nControlMode == TOperatingControl.REGELUNGSART_VERHAELTNISREGELUNG_UND_REGLER)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks a selected input signal code against a 2-bit switch position read from the
        /// device: codes 1 to 4 need position 0, codes 6 to 11 need position 3, and code 5 passes
        /// at any position. Example: signal 7 with position 3 returns true, with position 0 false;
        /// a code such as 0 or 12 throws instead of returning false.
        /// </summary>
        private static bool isInputSignalValid(int a_nSwitchPosition, int a_nInputSignal)
        {
            switch (a_nInputSignal)
            {
                case 1: //I1 AI 1
                case 2: //I1 AI 2
                case 3: //I1 AI 3
                case 4: // I1 AI 4
                    // Break, not return, so a mismatched position reaches the final return false.
                    if (a_nSwitchPosition == 0) return true;
                    break;
                case 5: //I1 PID
                    return true;
                case 6: //I2 AI 1
                case 7: //I2 AI 2
                case 8: //I2 AI 3
                case 9: // I2 AI 4
                case 10: //I2 DV_A I1
                case 11: // I2 DV_A I2
                    if (a_nSwitchPosition == 3) return true;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("CMain.isInputSignalValid", "unknown input signal.");
            }
            return false;
        }

        /// <summary>
        /// Runs before a write: reads a switch word from the device, rejects input selections its
        /// switch positions do not allow, asks for confirmation when the unlock state on the device
        /// differs from the item, then writes the script and argument. The list holds the edited
        /// parameters followed by eleven fixed trailing items. Each failing step returns false and
        /// skips the later ones.
        /// </summary>
        public static CSimpleActionResult globalPreWrite(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            IEasyCommunicationAdapter communication = null;

            // Any other protocol library skips all checks and returns true without contacting the
            // device.
            if (a_info.getDatabase().currentMainTable.currentSdcProtocolTable.library != "SdcSSP5GUI")
            {
                return true;
            }

            try
            {
                // Everything before the last eleven items is an edited parameter. The trailer sits
                // at nSize + 0 (script), +1 (argument), +2 (switch item address), +3 to +6 (input
                // selectors), +7 (error text), +8 (unlock item), +9 (question text) and +10
                // (proceed item). With 14 items, nSize is 3 and the script is at index 3.
                int nSize = a_data.Count - 11;
                communication = (IEasyCommunicationAdapter)a_info.getAdditionalValue("EasyCommunicationAdapter");

                // we first have to check current measuring input validity... must be same as input signal at controller 1 or controller 2. It cannot not be changed for a variable value
                //if the measuring input (Universal input X) is used as input signal for control loop 1 or control loop 2.
                m_bCommResult = false;
                // The handlers are attached before readAsync is issued so that its result reaches
                // m_commEvent; the finally block detaches them again.
                communication.errorResultEvent += new ErrorEventHandler(communication_errorResultEvent);
                communication.readAsyncResultEvent += new ReadResultEventHandler(communication_readAsyncResultEvent);
                // This read is addressed by the string Value of trailer item +2, while the later
                // unlock read passes a communicationItem.
                communication.readAsync(a_data[nSize + 2].Value);
                // Blocks with no timeout until the read or error handler fires; an error leaves
                // m_bCommResult false and the method returns false.
                m_commEvent.WaitOne();
                if (!m_bCommResult) return false;

                bool isValid = true;
                // Copies the edited parameters into an array so that membership of the trailer
                // items can be tested with Contains; an item that is not an IBaseParameter makes
                // the cast throw InvalidCastException.
                IBaseParameter[] parameters = new IBaseParameter[nSize];

                for (int i = 0; i < nSize; i++)
                {
                    parameters[i] = (IBaseParameter)a_data[i];
                }

                ITreeItem pEingangR1 = a_data[nSize + 3];
                ITreeItem pEingangR2 = a_data[nSize + 4];
                ITreeItem pEingangAusgangR1 = a_data[nSize + 5];
                ITreeItem pEingangAusgangR2 = a_data[nSize + 6];

                // A selector is checked only if it is among the edited parameters. Its switch
                // position is a 2-bit field of the read word: bits 0-1 for R1, 2-3 for R2, and 4-5
                // and 6-7 for the two output selectors. Example: a word of 0x30 gives positions 0,
                // 0, 3 and 0.
                if (parameters.Contains<ITreeItem>(pEingangR1))
                {
                    isValid = isInputSignalValid((m_nReadData & 0x00000003), pEingangR1.intValue);
                }
                // Once a check fails, isValid stays false and the later selectors are not
                // examined.
                if (isValid && parameters.Contains<ITreeItem>(pEingangR2))
                {
                    isValid = isInputSignalValid(((m_nReadData >> 2) & 0x00000003), pEingangR2.intValue);
                }
                if (isValid && parameters.Contains<ITreeItem>(pEingangAusgangR1))
                {
                    isValid = isInputSignalValid(((m_nReadData >> 4) & 0x00000003), pEingangAusgangR1.intValue);
                }
                if (isValid && parameters.Contains<ITreeItem>(pEingangAusgangR2))
                {
                    isValid = isInputSignalValid(((m_nReadData >> 6) & 0x00000003), pEingangAusgangR2.intValue);
                }

                // An invalid selection shows the text of trailer item +7 and refuses the write.
                if (!isValid)
                {
                    IMessageBoxProvider msgBox = (IMessageBoxProvider)a_info.getAdditionalValue("MessageBoxProvider");
                    msgBox.Show(a_data[nSize + 7].Value, a_info.applicationTitle, ProviderMessageBoxButtons.OK, ProviderMessageBoxIcon.Exclamation);
                    return false;
                }

                //check alarm_1 data
                ITreeItem pEntriegelt = a_data[nSize + 8];

                // The unlock check runs only when the unlock item is not itself being written; its
                // device value is then read and compared with the item's intValue.
                if (!parameters.Contains<ITreeItem>(pEntriegelt))
                {
                    // m_bCommResult is not reset here, because the read or error handler
                    // overwrites it before the wait returns.
                    communication.readAsync(pEntriegelt.communicationItem);
                    m_commEvent.WaitOne();
                    if (!m_bCommResult) return false;

                    //if unlocked then check
                    if (m_nReadData != pEntriegelt.intValue)
                    {
                        // A differing value brings up a Yes/No/Cancel question with the text of
                        // trailer item +9 and No as the default, unless the proceed item is among
                        // the edited parameters; in that case the write goes ahead without asking.
                        ITreeItem pProceed = a_data[nSize + 10];

                        if (!parameters.Contains<ITreeItem>(pProceed))
                        {
                            IMessageBoxProvider msgBox = (IMessageBoxProvider)a_info.getAdditionalValue("MessageBoxProvider");
                            ProviderMessageBoxResultEx result = msgBox.Show(a_data[nSize + 9].Value, a_info.applicationTitle, ProviderMessageBoxButtons.YesNoCancel, ProviderMessageBoxIcon.Question, ProviderMessageBoxDefaultButton.Button2);
                            // No, Cancel and any other result all count as a refusal.
                            if (result != ProviderMessageBoxResultEx.Yes) return false;
                        }
                    }
                }

                //write new values
                if (nSize > 1)
                {
                    // The write happens only with at least two edited parameters; with one or
                    // none, the method returns true without writing.
                    string strScript = a_data[nSize].Value;
                    string strArgument = a_data[nSize + 1].Value;
                    m_bCommResult = false;
                    // The write handler is attached only for this call and removed right after the
                    // wait; the error handler attached earlier still reports a failed write as
                    // false.
                    communication.writeAsyncResultEvent += new WriteResultEventHandler(communication_writeAsyncResultEvent);
                    communication.writeAsync(strScript, strArgument);
                    m_commEvent.WaitOne();
                    communication.writeAsyncResultEvent -= new WriteResultEventHandler(communication_writeAsyncResultEvent);
                    // The outcome of the write becomes the method's result.
                    return m_bCommResult;
                }
                return true;
            }
            finally
            {
                // Removing a new delegate of the same static method still detaches the earlier
                // one, because delegate equality compares the target and the method.
                if (communication != null)
                {
                    communication.readAsyncResultEvent -= new ReadResultEventHandler(communication_readAsyncResultEvent);
                    communication.errorResultEvent -= new ErrorEventHandler(communication_errorResultEvent);
                    // Once the adapter has been fetched, it is disposed on every exit path, the
                    // early returns included.
                    communication.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs after a write: when the protocol library is SdcSSP5GUI and the list has at least
        /// four items, it sends the script and argument held in the last two items and returns
        /// whether the device confirmed the write.
        /// </summary>
        public static CSimpleActionResult globalPostWrite(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            IEasyCommunicationAdapter communication = null;


            if (a_info.getDatabase().currentMainTable.currentSdcProtocolTable.library != "SdcSSP5GUI")
            {
                return true;
            }

            try
            {
                // The last two items are the script and its argument; with 5 items, nSize is 3 and
                // they sit at indexes 3 and 4. The items before them are not read here.
                int nSize = a_data.Count - 2;
                //write new values
                if (nSize > 1)
                {
                    string strScript = a_data[nSize].Value;
                    string strArgument = a_data[nSize + 1].Value;

                    // The adapter is fetched only when a write is sent, so otherwise the finally
                    // block has nothing to dispose.
                    communication = (IEasyCommunicationAdapter)a_info.getAdditionalValue("EasyCommunicationAdapter");
                    m_bCommResult = false;
                    communication.writeAsyncResultEvent += new WriteResultEventHandler(communication_writeAsyncResultEvent);
                    communication.errorResultEvent += new ErrorEventHandler(communication_errorResultEvent);
                    communication.writeAsync(strScript, strArgument);
                    // A failed write sets the result false through the error handler.
                    m_commEvent.WaitOne();
                    // Detaching both handlers before the return keeps this call's handlers from
                    // still being attached during a later call.
                    communication.errorResultEvent -= new ErrorEventHandler(communication_errorResultEvent);
                    communication.writeAsyncResultEvent -= new WriteResultEventHandler(communication_writeAsyncResultEvent);
                    return m_bCommResult;
                }
            }
            finally
            {
                if (communication != null)
                {
                    communication.Dispose();
                }
            }
            return true;
        }


        /// <summary>
        /// Completes a read: the payload is stored before Set, so the waiting thread finds it in
        /// m_nReadData once WaitOne returns.
        /// </summary>
        static void communication_readAsyncResultEvent(object a_Sender, IReadItemEventArg a_ReadEventArgs)
        {
            m_bCommResult = true;
            m_nReadData = a_ReadEventArgs.intValue;
            m_commEvent.Set();
        }

        /// <summary>
        /// Any error ends the wait with m_bCommResult false, whether a read or a write was pending.
        /// </summary>
        static void communication_errorResultEvent(object a_Sender, IErrorEventArg a_EventArgs)
        {
            m_bCommResult = false;
            m_commEvent.Set();
        }

        /// <summary>
        /// A successful write carries no payload; only the flag is set and the waiter released.
        /// </summary>
        static void communication_writeAsyncResultEvent(object a_Sender, IWriteItemEventArg a_EventArgs)
        {
            m_bCommResult = true;
            m_commEvent.Set();
        }

        /// <summary>
        /// True for the four three-step kinds (codes 1, 2, 5 and 6); no signal, both PWM kinds and
        /// any unknown code give false.
        /// </summary>
        public static bool is3Step(TOutputSignal a_nSO)
        {
            switch (a_nSO)
            {
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_EXT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_EXT:
                    return true;
                case TOutputSignal.OUTPUT_SIGNAL_NO:
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_MINUS:
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_PLUS:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets or clears the read-only flag on four output items according to the SO1 and SO2
        /// signal kinds and the DO5 and DO6 assignments. Items 0 to 3 hold the SO1, SO2, DO5 and
        /// DO6 values; items 4 to 7 are the items whose flags it writes, labelled DO5, DO6, DO9 and
        /// DO10.
        /// </summary>
        public static CSimpleActionResult setVisibilitySODO(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            int ndx = 0;

            // get current value of controller parameters
            TOutputSignal SO1 = (TOutputSignal)a_data[ndx++].intValue;
            TOutputSignal SO2 = (TOutputSignal)a_data[ndx++].intValue;
            TOutputSignalDO5 DO5 = (TOutputSignalDO5)a_data[ndx++].intValue;
            TOutputSignalDO6 DO6 = (TOutputSignalDO6)a_data[ndx++].intValue;
            bool bIsSO1Signal = false;
            bool bISSO1_DO2To4 = false;
            // bIsSO1Signal becomes true for three-step and PWM kinds, bISSO1_DO2To4 only for
            // three-step; code 0 and unknown codes leave both false.
            switch (SO1)
            {
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_EXT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_EXT:
                    bIsSO1Signal = true;
                    bISSO1_DO2To4 = true;
                    break;
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_PLUS:
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_MINUS:
                    bIsSO1Signal = true;
                    break;
                case TOutputSignal.OUTPUT_SIGNAL_NO:
                default:
                    break;
            }

            bool bIsSO2Signal = false;
            bool bISSO2_DO3To4 = false;
            // The same classification for SO2, which drives the DO9 and DO10 rules.
            switch (SO2)
            {
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_EXT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_INT:
                case TOutputSignal.OUTPUT_SIGNAL_3STEP_PWM_EXT:
                    bIsSO2Signal = true;
                    bISSO2_DO3To4 = true;
                    break;
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_PLUS:
                case TOutputSignal.OUTPUT_SIGNAL_2PWM_MINUS:
                    bIsSO2Signal = true;
                    break;
                case TOutputSignal.OUTPUT_SIGNAL_NO:
                default:
                    break;
            }

            // The flags are read from items 4 to 7, after the four values, so ndx ends at 8.
            TTreeItemFlags DO5EditFlag = a_data[ndx].treeItemFlags; ndx++;
            TTreeItemFlags DO6EditFlag = a_data[ndx].treeItemFlags; ndx++;
            TTreeItemFlags DO9EditFlag = a_data[ndx].treeItemFlags; ndx++;
            TTreeItemFlags DO10EditFlag = a_data[ndx].treeItemFlags; ndx++;


            // Read-only is cleared first so that each rule below decides the flag again; all other
            // flag bits are kept.
            DO5EditFlag &= ~TTreeItemFlags.TI_READ_ONLY;
            DO6EditFlag &= ~TTreeItemFlags.TI_READ_ONLY;
            DO9EditFlag &= ~TTreeItemFlags.TI_READ_ONLY;
            DO10EditFlag &= ~TTreeItemFlags.TI_READ_ONLY;

            // The DO5 item is locked when SO1 is off, or when SO1 is active and DO5 is assigned to
            // SO1 (code 16 or 18). Example: SO1 = 3 (PWM plus) with DO5 = 18 locks it, while SO1 =
            // 3 with DO5 = 8 leaves it editable.
            if (bIsSO1Signal)
            {
                if ((DO5 == TOutputSignalDO5.DO_ASSIGN_3STEP_SO1_DO1) || (DO5 == TOutputSignalDO5.DO_ASSIGN_2PWM_SO1_DO1))
                {
                    DO5EditFlag |= TTreeItemFlags.TI_READ_ONLY;
                }
            }
            else
            {
                DO5EditFlag |= TTreeItemFlags.TI_READ_ONLY;
            }

            // The DO6 item stays editable only with a three-step SO1 and a DO6 assignment other
            // than code 16. Example: SO1 = 1 with DO6 = 16 locks it.
            if (bISSO1_DO2To4)
            {
                if ((DO6 == TOutputSignalDO6.DO_ASSIGN_3STEP_SO1_DO2))
                {
                    DO6EditFlag |= TTreeItemFlags.TI_READ_ONLY;
                }
            }
            else
            {
                DO6EditFlag |= TTreeItemFlags.TI_READ_ONLY;
            }

            // The DO9 item is locked when SO2 is off, or when SO2 is active and either DO5 is code
            // 17 or DO6 is code 18.
            if (bIsSO2Signal)
            {
                if ((DO5 == TOutputSignalDO5.DO_ASSIGN_3STEP_SO2_DO3) || (DO6 == TOutputSignalDO6.DO_ASSIGN_2PWM_SO2_DO3))
                {
                    DO9EditFlag |= TTreeItemFlags.TI_READ_ONLY;
                }
            }
            else
            {
                DO9EditFlag |= TTreeItemFlags.TI_READ_ONLY;
            }

            // The DO10 item stays editable only with a three-step SO2 and a DO6 assignment other
            // than code 17.
            if (bISSO2_DO3To4)
            {
                if ((DO6 == TOutputSignalDO6.DO_ASSIGN_3STEP_SO2_DO4))
                {
                    DO10EditFlag |= TTreeItemFlags.TI_READ_ONLY;
                }
            }
            else
            {
                DO10EditFlag |= TTreeItemFlags.TI_READ_ONLY;
            }


            // Rewinds from 8 to 4 to write the four flags back to the items they were read from.
            ndx -= 4;
            a_data[ndx].treeItemFlags = DO5EditFlag; ndx++;
            a_data[ndx].treeItemFlags = DO6EditFlag; ndx++;
            a_data[ndx].treeItemFlags = DO9EditFlag; ndx++;
            a_data[ndx].treeItemFlags = DO10EditFlag; ndx++;


            return true;
        }

        /// <summary>
        /// When the first two values are exactly equal, writes values into groups of following
        /// items; otherwise it changes nothing. After the two values come a group count, then for
        /// each group a length, a value and that many target items. Example: 5, 5, 1, 2, 7.0, A, B
        /// sets A and B to 7.0.
        /// </summary>
        public static CSimpleActionResult MathIfEqualSetEx(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            int ndx = 0;
            double dVal1 = a_data[ndx].doubleValue; ndx++;
            double dVal2 = a_data[ndx].doubleValue; ndx++;
            // Exact double comparison, so for instance 0.1 + 0.2 does not match 0.3.
            if (dVal1 == dVal2)
            {
                // The layout is parsed only on a match, so a mismatch never reads past the two
                // values.
                int nSize = a_data[ndx].intValue; ndx++;
                for (int i = 0; i < nSize; i++)
                {
                    int nLen = a_data[ndx].intValue; ndx++;
                    double dValue = a_data[ndx].doubleValue; ndx++;
                    for (int j = 0; j < nLen; j++)
                    {
                        a_data[ndx].doubleValue = dValue;
                        ndx++;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Moves curve point values between positions when the program version crosses 120 in
        /// either direction, then warns if either of two point settings marks a variable point.
        /// Item 0 is the last version and item 1 the current one; the items from 7 on form value
        /// pairs.
        /// </summary>
        public static CSimpleActionResult ConvertVersion(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            CStaticLanguage.rm.setLanguage(a_info.language);
            bool bConvert = false;
            int ndx = 0;
            int nLastProgramVersion = a_data[ndx].intValue; ndx++;
            int nCurrentProgramVersion = a_data[ndx].intValue; ndx++;
            // Upgrade: each pair copies its first item into its second, i.e. 7 into 8, 9 into 10
            // and so on; the first item keeps its value.
            if ((nLastProgramVersion < 120) && (nCurrentProgramVersion >= 120))
            {
                //convert x1 and y1 to x4 and y4
                bConvert = true;
                ndx = 7;
                string strCache;
                while (ndx < a_data.Count)
                {
                    strCache = a_data[ndx].Value; ndx++;
                    a_data[ndx].Value = strCache; ndx++;
                }
            }
            // Downgrade: walks back from the last item, copying each item into the one before it;
            // with 11 items this is 10 into 9 and 8 into 7, stopping once ndx is 6 or lower.
            if ((nLastProgramVersion >= 120) && (nCurrentProgramVersion < 120))
            {
                //convert x4 and y4 to x1 and y1
                bConvert = true;
                ndx = a_data.Count - 1;
                string strCache;
                while (ndx > 6)
                {
                    strCache = a_data[ndx].Value; ndx--;
                    a_data[ndx].Value = strCache; ndx--;
                }
            }

            // After either conversion, items 3 and 4, then 5 and 6, are read as a point type and a
            // variable-point value; type 3 with a value above 0 in either pair shows one message.
            if (bConvert)
            {
                ndx = 3;
                bool bMessage = false;
                while (ndx < 7)
                {
                    int nPointType = a_data[ndx].intValue; ndx++;
                    int nVariablePoint = a_data[ndx].intValue; ndx++;
                    if (nPointType == 3 && nVariablePoint > 0)
                    {
                        bMessage = true;
                    }
                }
                if (bMessage)
                {
                    IMessageBoxProvider msgBox = (IMessageBoxProvider)a_info.getAdditionalValue("MessageBoxProvider");
                    // The text comes from the language resources chosen at the start from
                    // a_info.language.
                    msgBox.Show(CStaticLanguage.rm.getString("KonvertierungsMessageBox1"), a_info.applicationTitle, ProviderMessageBoxButtons.OK, ProviderMessageBoxIcon.Question);
                }
            }

            return true;
        }

        /// <summary>
        /// a_Data[0] holds the number of conditions. Each condition is a value, a reference, a
        /// count and that many target and value pairs; the pairs are written only when the value
        /// equals the reference, and skipped otherwise, so the layout is fixed.
        /// </summary>
        public static CSimpleActionResult setzeParameterInAbhaengigkeitVonParameterwert(IList<ITreeItem> a_Data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            // Starts after the count held in a_Data[0]. The int loop counter is compared with a
            // double, so a count of 1.5 runs two iterations.
            int nNdx = 1;
            for (int i = 0; i < a_Data[0].doubleValue; i++)
            {
                double dParam = a_Data[nNdx].doubleValue; nNdx++;
                double dParamRef = a_Data[nNdx].doubleValue; nNdx++;

                //lese und setze eine definierte anzahl von Parameter
                double dAnzahlParameter = a_Data[nNdx].doubleValue; nNdx++;
                for (int j = 0; j < dAnzahlParameter; j++)
                {
                    ITreeItem pParameterToChange = a_Data[nNdx]; nNdx++;
                    // Exact double comparison, repeated for each target of the condition.
                    if (dParam == dParamRef)
                    {
                        pParameterToChange.doubleValue = a_Data[nNdx].doubleValue;
                    }
                    // Skips the value item in both branches so nNdx lands on the next target.
                    nNdx++;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one block of target and value pairs only if every condition holds. a_Data[0] is
        /// the condition count, followed by that many value and reference pairs, then the pair
        /// count and the pairs. Example: with 2 conditions, 1 = 1 and 4 = 3, the counter reaches 1
        /// and nothing is written.
        /// </summary>
        public static CSimpleActionResult setzeParameterInAbhaengigkeitVonAllenParameterwerten(IList<ITreeItem> a_Data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayedOperations)
        {
            int nNdx = 1;
            int nTrueCounter = 0;
            for (int i = 0; i < a_Data[0].doubleValue; i++)
            {
                double dParam = a_Data[nNdx].doubleValue; nNdx++;
                double dParamRef = a_Data[nNdx].doubleValue; nNdx++;
                if (dParam == dParamRef)
                {
                    //wenn der Parameter aequivalent ist, setze true
                    nTrueCounter++;
                }
            }

            // A single mismatch returns before the pair count is read, so the items after the
            // conditions are never touched in that case.
            if (nTrueCounter != a_Data[0].doubleValue)
            {
                return true;
            }

            double dAnzahlParameter = a_Data[nNdx].doubleValue; nNdx++;
            for (int j = 0; j < dAnzahlParameter; j++)
            {
                ITreeItem pParameterToChange = a_Data[nNdx]; nNdx++;
                // Each value is written into the target item just before it.
                pParameterToChange.doubleValue = a_Data[nNdx].doubleValue; nNdx++;
            }

            return true;
        }

    }

}
