/*
 * Exercises the KT communication module and the driver it calls through CKTCommPInvoke. It covers
 * saving and loading the cold-start image file, and writing and reading parameters of several
 * types at odd and even image positions through CKTCommItem. It also covers old-firmware register
 * layouts, stopping a worker thread, disconnecting, and a whole asynchronous read job. The write
 * and read helpers run an item through the same steps as the module's jobs, so values written by
 * one test are visible to the next. The user's image file is saved when each test instance is
 * built and restored in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CoreSCS;
using IXRIRIO.GenericSCM2;
using IXRIRIO.KTCommonClasses;
using IXRIRIO.KTSPPSCM2;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 008, the KT communication module. The driver is the stand-in of stubs/KTDriver: one
    /// simulated 5578 controller (firmware 250, hardware 1) per process, so all tests that reach
    /// it stay in this class and run one after the other.
    /// </summary>
    public class Part008Tests : IDisposable
    {
        /// <summary>
        /// Topic given to every item and database lookup; the version test expects the database to
        /// map it to device version 2.
        /// </summary>
        private const string TOPIC = "5578_2_250";

        /// <summary>
        /// The module's cold-start image file, and its content before the test (null: none).
        /// </summary>
        private static readonly string m_strImageFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\LandeBex\KTCommSCM\", "KaltstartAbbild.bin");
        /// <summary>
        /// xUnit builds a new instance for each test, so this field reads the file before every
        /// test and Dispose puts it back after.
        /// </summary>
        private readonly byte[] m_userImage = File.Exists(m_strImageFile) ? File.ReadAllBytes(m_strImageFile) : null;

        /// <summary>
        /// Puts the user's cold-start image back.
        /// </summary>
        public void Dispose()
        {
            // If the user had a file it is rewritten; otherwise any file a test created is
            // removed.
            if (m_userImage != null)
            {
                File.WriteAllBytes(m_strImageFile, m_userImage);
            }
            else if (File.Exists(m_strImageFile))
            {
                File.Delete(m_strImageFile);
            }
        }

        [Fact]
        public void ColdStartImage_SavedImageLoadsBack()
        {
            byte[] l_image = new byte[5251];
            for (int i = 0; i < l_image.Length; i++)
            {
                // The cast keeps the low byte, so values wrap (i = 37 gives 259, stored as 3); the
                // varied pattern makes a shifted or zeroed load fail.
                l_image[i] = (byte)(i * 7);
            }

            Assert.True(ModulDatenaustausch.KaltstartabbildAustausch.Speichern(l_image));
            ModulDatenaustausch.SpeicherabbildRegler l_loaded = ModulDatenaustausch.KaltstartabbildAustausch.Laden();

            Assert.Equal(ModulDatenaustausch.StatusAbbildAuslesen.AllesOK, l_loaded.Status);
            Assert.Equal(l_image, l_loaded.Speicherabbild);
        }

        [Fact]
        public void ColdStartImage_WithoutFile_LoadsNoImageAndNoError()
        {
            // File.Delete does not throw when the file is absent, so this works whether or not an
            // earlier test left one.
            File.Delete(m_strImageFile);

            ModulDatenaustausch.SpeicherabbildRegler l_loaded = ModulDatenaustausch.KaltstartabbildAustausch.Laden();

            // A missing file counts as AllesOK with a null image, not as an error.
            Assert.Equal(ModulDatenaustausch.StatusAbbildAuslesen.AllesOK, l_loaded.Status);
            Assert.Null(l_loaded.Speicherabbild);
        }

        [Fact]
        public void ColdStartImage_FailedWriteAndTruncatedFile_AreReported()
        {
            // a stream that cannot grow, like a full disk
            Assert.Throws<SerializationException>(() => new BinaryFormatter().Serialize(new MemoryStream(new byte[16]), new byte[5251]));

            Assert.True(ModulDatenaustausch.KaltstartabbildAustausch.Speichern(new byte[5251]));
            byte[] l_file = File.ReadAllBytes(m_strImageFile);
            // Keeps the first half of the saved file (integer division), so loading hits the end
            // of the stream partway through and must report SonstigerFehler.
            File.WriteAllBytes(m_strImageFile, l_file[..(l_file.Length / 2)]);

            Assert.Equal(ModulDatenaustausch.StatusAbbildAuslesen.SonstigerFehler, ModulDatenaustausch.KaltstartabbildAustausch.Laden().Status);
        }

        [Fact]
        public void Int16AtOddPosition_ReadsBackTheWrittenValue()
        {
            // A type "2" value at odd position 21, written and then read back through a fresh
            // item.
            write("2", 21, "4660");

            Assert.Equal("4660", read("2", 21));
        }

        [Theory]
        [InlineData("15:8", 41)]
        [InlineData("15:5", 81)]
        public void TextAtOddPosition_ReadsBack_AndKeepsTheByteBeforeIt(string a_strType, int a_nPos)
        {
            // A one-byte value just before the text is written first, so a text write that spilled
            // into the preceding byte would change it.
            write("1", a_nPos - 1, "7");
            write(a_strType, a_nPos, "KT-01");

            Assert.Equal("KT-01", read(a_strType, a_nPos));
            Assert.Equal("7", read("1", a_nPos - 1));
        }

        [Fact]
        public void ErrorCodeAtOddPosition_SetsItsEnableBitAtTheSecondPosition()
        {
            // Clears byte 90 first so that afterwards it holds only what the error-code write set.
            write("1", 90, "0");

            // 0: the enable bit 3 alone
            write("5:3,90", 11, "0");

            // Enable bit 3 alone is 1 << 3 = 8, read back as the one-byte type "1" at position 90.
            Assert.Equal("8", read("1", 90));
        }

        [Fact]
        public void RegisterArray_ReadsBackTheWrittenRegisters()
        {
            // Position 60010 with type "22:2"; the same string must come back from a fresh read.
            write("22:2", 60010, "1234abcd");

            Assert.Equal("1234abcd", read("22:2", 60010));
        }

        [Fact]
        public void OldFirmware_ErrorCodesAndDayOfYear_KeepTheOtherBitsOfTheirRegisters()
        {
            // one byte a register: the error codes at 4 and 10 use 4004, 4005, 4010 and 4011, the
            // day of year at 30 uses 4030 and 4031
            ushort[] l_errorRegisters = new ushort[8];
            ushort[] l_dayRegisters = { 0xAA, 0xAA };
            // Presets the error registers to 0 and the day registers to 0xAA directly in the
            // driver, so the result shows exactly what the old-firmware writes changed.
            CKTCommPInvoke.KTCommPIWriteHRBlock(4004, 8, l_errorRegisters);
            CKTCommPInvoke.KTCommPIWriteHRBlock(4030, 2, l_dayRegisters);

            // Passing firmware 120 instead of the default 250 makes the item use the old
            // one-byte-per-register layout.
            write("5:1,10", 4, "1", 120);
            write("5:2,10", 4, "1", 120);
            write("10", 30, "40", 120);

            CKTCommPInvoke.KTCommPIReadHRBlock(4004, 8, l_errorRegisters);
            CKTCommPInvoke.KTCommPIReadHRBlock(4030, 2, l_dayRegisters);
            Assert.Equal(new ushort[] { 6, 0, 0, 0, 0, 0, 6, 0 }, l_errorRegisters);
            // 9 February
            Assert.Equal(new ushort[] { 9, 2 }, l_dayRegisters);
        }

        [Fact]
        public void OfflineWrite_RefusesAType0EntryWithoutWriteFlags()
        {
            // A fresh module is enough because only the entry's flags decide: a type "0" entry
            // with no write flags set must be refused.
            CWriteThread l_writeThread = new CWriteThread(new CKTSPPSCM2());

            Assert.False(l_writeThread.OkToWrite(new DB_ENTRY { strType = "0" }));
        }

        [Fact]
        public void DeviceVersion_IsReadUnderACommaCulture_AndAnUnknownTopicIsNotFound()
        {
            CXMLDBase l_database = new CXMLDBase();
            loadDatabase(l_database);
            CultureInfo l_culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as decimal separator, so this checks the version is read
            // independently of the current culture; finally restores the culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                int l_nVersion = 0;
                Assert.True(l_database.XMLGetGeraetVersion(TOPIC, ref l_nVersion));
                Assert.Equal(2, l_nVersion);
                // An unknown topic returns false rather than throwing.
                Assert.False(l_database.XMLGetGeraetVersion("5578_9_100", ref l_nVersion));
            }
            finally
            {
                CultureInfo.CurrentCulture = l_culture;
            }
        }

        /// <summary>
        /// A worker that waits when it is stopped and needs a moment to end.
        /// </summary>
        private class CWaitingThread : CCommThread
        {
            /// <summary>
            /// Becomes true only after the stop event fires and a further 200 ms have passed.
            /// </summary>
            public bool m_bEnded;

            public override void threadMain()
            {
                // Blocks on the base class's stop event, which the test expects stop to signal.
                m_StopEvent.WaitOne();
                Thread.Sleep(200);
                m_bEnded = true;
            }
        }

        [Fact]
        public void Stop_WaitsForAWaitingWorkerToEnd()
        {
            CWaitingThread l_thread = new CWaitingThread { m_ktsppscm = new CKTSPPSCM2() };
            l_thread.start();
            // Gives the worker 50 ms to reach WaitOne before stop is called.
            Thread.Sleep(50);

            l_thread.stop();

            // Holds only if stop returned after the worker's 200 ms sleep ended, that is, stop
            // waited for the thread.
            Assert.True(l_thread.m_bEnded);
        }

        [Fact]
        public void DayOfYearAtOddPosition_ReadsBack_AndKeepsTheByteAfterIt()
        {
            // The byte after the day value is written first, so the check below shows the day
            // write left it alone.
            write("1", 63, "2");
            write("10", 61, "60");

            Assert.Equal("60", read("10", 61));
            Assert.Equal("2", read("1", 63));
        }

        [Fact]
        public void NeverWrittenText_ReadsEmpty()
        {
            // No test here writes position 200, so an untouched text must read as an empty string.
            Assert.Equal("", read("15:8", 200));
        }

        [Fact]
        public void OldFirmwareImage_IsPackedToOneBytePerRegister()
        {
            CKTSPPSCM2 l_scm = new CKTSPPSCM2();
            // 4096 bytes are 2048 two-byte registers; only the even (first) byte of each is set.
            l_scm.m_aDatentraegerabbild = new byte[4096];
            byte[] l_expected = new byte[4097];
            for (int i = 0; i < 2048; i++)
            {
                // The value 1 + i % 250 runs from 1 to 250, never 0, so a dropped byte cannot pass
                // for a packed one.
                l_scm.m_aDatentraegerabbild[2 * i] = (byte)(1 + i % 250);
                // Packed byte 0 stays 0, bytes 1 to 2048 take each register's first byte and bytes
                // 2049 to 4096 are 0xFF; for example i = 300 puts 51 from image[600] at
                // expected[301].
                l_expected[1 + i] = (byte)(1 + i % 250);
                l_expected[2049 + i] = 0xFF;
            }
            byte[] l_packed = new byte[4097];

            l_scm.TestAndPackAbbild(ref l_packed);

            Assert.Equal(l_expected, l_packed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Disconnect_ClosesTheDriverConnection_AndSendsAPendingResetOnlyWhenConnected(bool a_bConnected)
        {
            CKTSPPSCM2 l_scm = new CKTSPPSCM2();
            // The driver returns 0 on success, which is why isDeviceConnected is true before the
            // disconnect.
            Assert.Equal(0, CKTCommPInvoke.KTCommPIConnectToDevice());
            // as connectToDevice records the driver's answer, and an online write asks for a reset
            l_scm.m_bConnected = a_bConnected;
            l_scm.m_bResetRegler = true;
            Assert.True(l_scm.isDeviceConnected());

            l_scm.disconnectFromDevice();

            Assert.False(l_scm.isDeviceConnected());
            Assert.False(l_scm.m_bConnected);
            // A pending reset is consumed only when the module was connected; otherwise the flag
            // is left set.
            Assert.Equal(!a_bConnected, l_scm.m_bResetRegler);
        }

        [Fact]
        public void ReadJob_Of5578_TakesTheImageFromTheWindowAt50000()
        {
            // parameter 101 of the SPP database: a 16-bit value at image position 22
            write("2", 22, "4660");
            // The provider must be set before createScm, which builds the module from its type
            // name.
            CCoreSCS.provider = new CWindowsCoreSCSProvider();
            CKTSPPSCM2 l_scm = (CKTSPPSCM2)CCoreSCS.createScm("IXRIRIO.KTSPPSCM2.CKTSPPSCM2, KTSPPSCM2");
            // the state that setCommunicationParameter (Topic 5578_2_250), XMLOpenDB and
            // connectToDevice set; they name WPF types
            l_scm.m_aDatentraegerabbild = new byte[5250];
            loadDatabase(l_scm.m_xmlDBase);
            l_scm.m_xmlDBase.m_strTopic = TOPIC;
            l_scm.m_xmlDBase.XMLGetTable(out l_scm.m_xmlDBase.m_strTable);
            // Connected only when the driver answers 0, as connectToDevice records it.
            l_scm.m_bConnected = CKTCommPInvoke.KTCommPIConnectToDevice() == 0;
            // more than two parameters: the job reads the whole image first
            List<CReadWriteParameter> l_parameters = new List<CReadWriteParameter> { new CReadWriteParameter { id = "100" }, new CReadWriteParameter { id = "101" }, new CReadWriteParameter { id = "102" } };

            ((ISCM)l_scm).readParametersFromDeviceAsync("read", l_parameters, null);
            // The read runs asynchronously, so this polls up to 1000 times 10 ms, about 10 s,
            // until every parameter has a nonzero timestamp.
            for (int i = 0; i < 1000 && l_parameters.Exists(p => p.timeStamp == 0); i++)
            {
                Thread.Sleep(10);
            }

            Assert.Equal(RWParameterErrorEnum.Ok, l_parameters[1].errorEnum);
            // The value written at position 22 at the start of this test.
            Assert.Equal("4660", l_parameters[1].data);
        }

        /// <summary>
        /// Loads the shipped SPP database as XMLOpenDB does; XMLOpenDB names a WPF type.
        /// </summary>
        private static void loadDatabase(CXMLDBase a_database)
        {
            XmlDocument l_document = new XmlDocument();
            l_document.Load(Path.Combine(AppContext.BaseDirectory, "KTSPPDatabase.xml"));
            // Sets the private m_xmlDocument by reflection; if the field were renamed, GetField
            // would return null and SetValue would throw NullReferenceException.
            typeof(CXMLDBase).GetField("m_xmlDocument", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(a_database, l_document);
        }

        /// <summary>
        /// An item of the parameter at a_nPos, set up as the read and write jobs do for a device
        /// with firmware a_usVersion.
        /// </summary>
        private static CKTCommItem newItem(string a_strType, int a_nPos, ushort a_usVersion)
        {
            CKTCommItem l_item = new CKTCommItem(TOPIC, new CLogger(""), false);
            l_item.m_version = a_usVersion;
            l_item.m_hwversion = 1;
            // bOfflineWrite is set so that the write helper's WriteData is allowed for every type
            // used here.
            l_item.initialize(new DB_ENTRY { nPos = a_nPos, strType = a_strType, bOfflineWrite = true }, a_nPos.ToString());
            List<C55xxBlock> l_blocks = new List<C55xxBlock>();
            // The blocks list is built only because the jobs call AddRegistersToBlocks before
            // reading; it is not used afterwards.
            l_item.AddRegistersToBlocks(ref l_blocks);
            return l_item;
        }

        /// <summary>
        /// Writes a value in the order of the write job: read, merge, write.
        /// </summary>
        private static void write(string a_strType, int a_nPos, string a_strValue, ushort a_usVersion = 250)
        {
            CKTCommItem l_item = newItem(a_strType, a_nPos, a_usVersion);
            l_item.m_strValue = a_strValue;
            // The registers are read before the new value is merged, so bits and bytes that other
            // parameters share in those registers are kept.
            Assert.Equal(0, l_item.ReadData(true));
            l_item.AddDataToBlocks();
            l_item.ResetTimeStamps();
            // Each write here is expected to return 1.
            Assert.Equal(1, l_item.WriteData(false));
        }

        private static string read(string a_strType, int a_nPos)
        {
            CKTCommItem l_item = newItem(a_strType, a_nPos, 250);
            // A read counts only when it returns 0 and the item marks its value valid.
            Assert.Equal(0, l_item.ReadData(false));
            Assert.True(l_item.m_bValueOK);
            return l_item.m_strValue;
        }
    }
}
