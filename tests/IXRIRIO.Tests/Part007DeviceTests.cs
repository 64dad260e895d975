/*
 * Drives the device side of the manager against an SSP connection whose device memory persists
 * across tests. It covers going online and offline, reading a project from the device, and writing
 * it back with the module's pre-write and post-write actions. Each test gets a fresh manager with
 * a new Trovis6495 version 120 project and a recording message box provider. setDevice seeds
 * device values over a separate connection. device reads or writes one item through an adapter
 * from the database and blocks until a result event arrives. A test can wrap the database's
 * adapter factory to look at the device between write actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.SdcSSP5GUI;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.TV4Interfaces;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Device connection of the program (online, cyclic read, read, write with the module's write
    /// actions): a Trovis 6495 project of the manager on the SSP stand-in. The stand-in's device
    /// memory is one per process, so these tests stay in this class.
    /// </summary>
    public class Part007DeviceTests
    {
        /// <summary>
        /// Records each message text and answers Yes, so prompts during a write go ahead and tests
        /// can check which messages appeared.
        /// </summary>
        private class CMessageBoxes : IMessageBoxProvider
        {
            public List<string> texts = new List<string>();

            public ProviderMessageBoxResultEx Show(string a_strText, string a_strCaption, ProviderMessageBoxButtons a_buttons, ProviderMessageBoxIcon a_icon, ProviderMessageBoxDefaultButton a_defaultButton = ProviderMessageBoxDefaultButton.Button1)
            {
                texts.Add(a_strText);
                return ProviderMessageBoxResultEx.Yes;
            }
        }

        private readonly CMessageBoxes m_boxes = new CMessageBoxes();
        private readonly CApplicationControlManager m_manager;

        public Part007DeviceTests()
        {
            // A manager of its own, not the program-wide one. xUnit creates a new class instance
            // per test, so each test starts with an empty message list.
            m_manager = new CApplicationControlManager() { messageBoxProvider = m_boxes };
            m_manager.newFileAskUserCallback = (out string a_strKey, out int a_nVersion) => { a_strKey = "Trovis6495"; a_nVersion = 120; return true; };
            m_manager.newFile();
        }

        private IEasyCommunicationAdapter adapter()
        {
            // device() disposes the adapter it receives, so each call here fetches it again from
            // the database's additional values.
            return (IEasyCommunicationAdapter)m_manager.database.getAdditionalValue("EasyCommunicationAdapter");
        }

        /// <summary>
        /// Reads a device item (a_strValue null) or writes it through an adapter; the value read
        /// or written, null on the error event.
        /// </summary>
        private static string device(IEasyCommunicationAdapter a_adapter, string a_strId, string a_strValue = null)
        {
            using (a_adapter)
            {
                string l_strResult = null;
                // Set by whichever result event arrives; the 5 second wait keeps a lost event from
                // hanging the test.
                ManualResetEvent l_done = new ManualResetEvent(false);
                // A read reports the item's integer value, returned as text. A write reports no
                // value, so the text that was written is returned.
                a_adapter.readAsyncResultEvent += (s, e) => { l_strResult = e.intValue.ToString(); l_done.Set(); };
                a_adapter.writeAsyncResultEvent += (s, e) => { l_strResult = a_strValue; l_done.Set(); };
                // An error sets the event without a result, so the helper returns null; the
                // offline check relies on that.
                a_adapter.errorResultEvent += (s, e) => l_done.Set();
                if (a_strValue == null)
                {
                    a_adapter.readAsync(a_strId);
                }
                else
                {
                    a_adapter.writeAsync(a_strId, a_strValue);
                }
                // The handlers are attached before the request is sent, so a fast result is not
                // missed.
                Assert.True(l_done.WaitOne(5000));
                return l_strResult;
            }
        }

        /// <summary>
        /// Sets items of the device through a connection of its own, so that no cyclic read of the
        /// manager takes device values into the database meanwhile.
        /// </summary>
        private static void setDevice(params string[] a_idsAndValues)
        {
            CSSPConnection l_device = new CSSPConnection();
            l_device.connectToServer(null);
            l_device.connectToDevice();
            List<CReadWriteParameter> l_values = new List<CReadWriteParameter>();
            // Arguments alternate id and value: "X1", "7.5" becomes one parameter.
            for (int i = 0; i < a_idsAndValues.Length; i += 2)
            {
                l_values.Add(new CReadWriteParameter() { id = a_idsAndValues[i], data = a_idsAndValues[i + 1] });
            }
            l_device.writeParametersToDeviceAsync("seed", l_values, null);
            l_device.disconnectFromDevice();
            // Every parameter must report Ok, so a failed seed stops the test before it acts on
            // wrong device values.
            Assert.All(l_values, v => Assert.Equal(RWParameterErrorEnum.Ok, v.errorEnum));
        }

        [Fact]
        public void OnlineOpensTheConnectionForTheAdapterAndTakesDeviceChangesCyclically()
        {
            int l_nEvents = 0;
            m_manager.isDeviceConnectionOpenChangedEvent += (s, e) => l_nEvents++;
            // Going online raises the connection-changed event once; going offline raises it a
            // second time.
            m_manager.goOnline();
            Assert.True(m_manager.isDeviceConnectionOpen);
            Assert.Equal(1, l_nEvents);

            // Writes ADDRESS to the device and reads it back. The loop then waits up to 50 × 100
            // ms for the cyclic read to carry the value into the database parameter Address.
            Assert.Equal("9", device(adapter(), "ADDRESS", "9"));
            Assert.Equal("9", device(adapter(), "ADDRESS"));
            for (int i = 0; i < 50 && m_manager.database.getParameter("Address").Value != "9"; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("9", m_manager.database.getParameter("Address").Value);

            m_manager.goOffline();
            Assert.False(m_manager.isDeviceConnectionOpen);
            Assert.Equal(2, l_nEvents);
            Assert.Null(device(adapter(), "ADDRESS"));
        }

        [Fact]
        public void ReadFromDeviceTakesTheDeviceValuesIntoTheDatabase()
        {
            // The seeded values differ from the new project's defaults, so the database values
            // show they came from the device.
            setDevice("CTL_MODE", "1", "X1", "7.5", "SO1", "1");
            Assert.True(m_manager.readFromDevice());
            Assert.Equal("7.5", m_manager.database.getParameter("X1").Value);
            Assert.Equal("1", m_manager.database.getParameter("SO1").Value);
            // readFromDevice leaves no connection open afterwards and shows no message.
            Assert.False(m_manager.isDeviceConnectionOpen);
            Assert.Empty(m_boxes.texts);
        }

        [Fact]
        public void WriteRunsThePreWriteThroughTheAdapterThenWritesAndRunsThePostWrite()
        {
            // IN_SWITCH 0 lets the pre-write pass, and SCRIPT_ACTIVATE 0 shows afterwards whether
            // the post-write ran.
            setDevice("IN_SWITCH", "0", "X1", "0", "SCRIPT_ACTIVATE", "0");
            m_manager.database.getParameter("X1").Value = "13";

            // Each write action fetches one adapter; X1 of the device tells before or after the write.
            List<string> l_deviceX1 = new List<string>();
            // The wrapped factory reads the device's X1 through an extra adapter before handing
            // out each adapter. The original factory is restored after the write.
            Func<IEasyCommunicationAdapter> l_create = m_manager.database.createEasyCommunicationAdapter;
            m_manager.database.createEasyCommunicationAdapter = () => { l_deviceX1.Add(device(l_create(), "X1")); return l_create(); };
            Assert.True(m_manager.writeToDevice());
            m_manager.database.createEasyCommunicationAdapter = l_create;

            // Two adapters were fetched. The first saw 0 before the parameter write and the second
            // saw 13 after it, so the pre-write runs before the write and the post-write after it.
            Assert.Equal(new[] { "0", "13" }, l_deviceX1);
            Assert.Empty(m_boxes.texts);
            m_manager.goOnline();
            Assert.Equal("13", device(adapter(), "X1"));
            Assert.Equal("1", device(adapter(), "SCRIPT_ACTIVATE"));
            m_manager.goOffline();
        }

        [Fact]
        public void WriteFromADirectoryAsksForTheDifferingAlarmLockAndWritesThatDirectoryOnly()
        {
            // The device holds ALARM_LOCK 1 and ADDRESS 5; the write must prompt about the alarm
            // lock and must leave ADDRESS alone.
            setDevice("IN_SWITCH", "0", "ALARM_LOCK", "1", "ADDRESS", "5", "X1", "0");
            m_manager.database.getParameter("X1").Value = "15";
            m_manager.database.getParameter("Address").Value = "7";
            // Writing from the Characteristic directory limits the write to that directory. X1 15
            // reaches the device, while Address 7 outside the directory does not.
            m_manager.openDirectory(((CTV4Directory)m_manager.currentDirectory.treeItemDirectory).directories.Single(d => d.name == "Characteristic"));

            Assert.True(m_manager.writeToDevice());

            // Exactly one message was shown, the PromptAlarm text read from the database; the
            // recording provider answered Yes.
            Assert.Equal(new[] { m_manager.database.getParameter("PromptAlarm").Value }, m_boxes.texts);
            m_manager.goOnline();
            Assert.Equal("15", device(adapter(), "X1"));
            Assert.Equal("5", device(adapter(), "ADDRESS"));
            m_manager.goOffline();
        }

        [Fact]
        public void ARefusedPreWriteLeavesTheDeviceUnchanged()
        {
            // Switch position 3 does not fit input signal 1 of controller 1.
            setDevice("IN_SWITCH", "3", "X1", "0", "SCRIPT_ACTIVATE", "0");
            m_manager.database.getParameter("X1").Value = "14";

            // The pre-write refuses, so writeToDevice returns false after showing the ErrInput
            // text, and neither X1 nor SCRIPT_ACTIVATE changes on the device.
            Assert.False(m_manager.writeToDevice());

            Assert.Equal(new[] { m_manager.database.getParameter("ErrInput").Value }, m_boxes.texts);
            m_manager.goOnline();
            Assert.Equal("0", device(adapter(), "X1"));
            Assert.Equal("0", device(adapter(), "SCRIPT_ACTIVATE"));
            m_manager.goOffline();
        }
    }
}
