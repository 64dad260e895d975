using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        private const string TOPIC = "5578_2_250";

        /// <summary>
        /// The module's cold-start image file, and its content before the test (null: none).
        /// </summary>
        private static readonly string m_strImageFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\LandeBex\KTCommSCM\", "KaltstartAbbild.bin");
        private readonly byte[] m_userImage = File.Exists(m_strImageFile) ? File.ReadAllBytes(m_strImageFile) : null;

        /// <summary>
        /// Puts the user's cold-start image back.
        /// </summary>
        public void Dispose()
        {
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
            File.Delete(m_strImageFile);

            ModulDatenaustausch.SpeicherabbildRegler l_loaded = ModulDatenaustausch.KaltstartabbildAustausch.Laden();

            Assert.Equal(ModulDatenaustausch.StatusAbbildAuslesen.AllesOK, l_loaded.Status);
            Assert.Null(l_loaded.Speicherabbild);
        }

        [Fact]
        public void Int16AtOddPosition_ReadsBackTheWrittenValue()
        {
            write("2", 21, "4660");

            Assert.Equal("4660", read("2", 21));
        }

        [Fact]
        public void TextAtOddPosition_ReadsBack_AndKeepsTheByteBeforeIt()
        {
            write("1", 40, "7");
            write("15:8", 41, "KT-01");

            Assert.Equal("KT-01", read("15:8", 41));
            Assert.Equal("7", read("1", 40));
        }

        [Fact]
        public void DayOfYearAtOddPosition_ReadsBack_AndKeepsTheByteAfterIt()
        {
            write("1", 63, "2");
            write("10", 61, "60");

            Assert.Equal("60", read("10", 61));
            Assert.Equal("2", read("1", 63));
        }

        [Fact]
        public void NeverWrittenText_ReadsEmpty()
        {
            Assert.Equal("", read("15:8", 200));
        }

        [Fact]
        public void OldFirmwareImage_IsPackedToOneBytePerRegister()
        {
            CKTSPPSCM2 l_scm = new CKTSPPSCM2();
            l_scm.m_aDatentraegerabbild = new byte[4096];
            byte[] l_expected = new byte[4097];
            for (int i = 0; i < 2048; i++)
            {
                l_scm.m_aDatentraegerabbild[2 * i] = (byte)(1 + i % 250);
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
            Assert.Equal(0, CKTCommPInvoke.KTCommPIConnectToDevice());
            // as connectToDevice records the driver's answer, and an online write asks for a reset
            l_scm.m_bConnected = a_bConnected;
            l_scm.m_bResetRegler = true;
            Assert.True(l_scm.isDeviceConnected());

            l_scm.disconnectFromDevice();

            Assert.False(l_scm.isDeviceConnected());
            Assert.False(l_scm.m_bConnected);
            Assert.Equal(!a_bConnected, l_scm.m_bResetRegler);
        }

        [Fact]
        public void ReadJob_Of5578_TakesTheImageFromTheWindowAt50000()
        {
            // parameter 101 of the SPP database: a 16-bit value at image position 22
            write("2", 22, "4660");
            CCoreSCS.provider = new CWindowsCoreSCSProvider();
            CKTSPPSCM2 l_scm = (CKTSPPSCM2)CCoreSCS.createScm("IXRIRIO.KTSPPSCM2.CKTSPPSCM2, KTSPPSCM2");
            // the state that setCommunicationParameter (Topic 5578_2_250), XMLOpenDB and
            // connectToDevice set; they name WPF types
            l_scm.m_aDatentraegerabbild = new byte[5250];
            XmlDocument l_database = new XmlDocument();
            l_database.Load(Path.Combine(AppContext.BaseDirectory, "KTSPPDatabase.xml"));
            typeof(CXMLDBase).GetField("m_xmlDocument", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(l_scm.m_xmlDBase, l_database);
            l_scm.m_xmlDBase.m_strTopic = TOPIC;
            l_scm.m_xmlDBase.XMLGetTable(out l_scm.m_xmlDBase.m_strTable);
            l_scm.m_bConnected = CKTCommPInvoke.KTCommPIConnectToDevice() == 0;
            // more than two parameters: the job reads the whole image first
            List<CReadWriteParameter> l_parameters = new List<CReadWriteParameter> { new CReadWriteParameter { id = "100" }, new CReadWriteParameter { id = "101" }, new CReadWriteParameter { id = "102" } };

            ((ISCM)l_scm).readParametersFromDeviceAsync("read", l_parameters, null);
            for (int i = 0; i < 1000 && l_parameters.Exists(p => p.timeStamp == 0); i++)
            {
                Thread.Sleep(10);
            }

            Assert.Equal(RWParameterErrorEnum.kOK, l_parameters[1].errorEnum);
            Assert.Equal("4660", l_parameters[1].data);
        }

        /// <summary>
        /// An item of the parameter at a_nPos, set up as the read and write jobs do.
        /// </summary>
        private static CKTCommItem newItem(string a_strType, int a_nPos)
        {
            CKTCommItem l_item = new CKTCommItem(TOPIC, new CLogger(""), false);
            l_item.m_version = 250;
            l_item.m_hwversion = 1;
            l_item.initialize(new DB_ENTRY { nPos = a_nPos, strType = a_strType, bOfflineWrite = true }, a_nPos.ToString());
            List<C55xxBlock> l_blocks = new List<C55xxBlock>();
            l_item.AddRegistersToBlocks(ref l_blocks);
            return l_item;
        }

        /// <summary>
        /// Writes a value in the order of the write job: read, merge, write.
        /// </summary>
        private static void write(string a_strType, int a_nPos, string a_strValue)
        {
            CKTCommItem l_item = newItem(a_strType, a_nPos);
            l_item.m_strValue = a_strValue;
            Assert.Equal(0, l_item.ReadData(true));
            l_item.AddDataToBlocks();
            l_item.ResetTimeStamps();
            Assert.Equal(1, l_item.WriteData(false));
        }

        private static string read(string a_strType, int a_nPos)
        {
            CKTCommItem l_item = newItem(a_strType, a_nPos);
            Assert.Equal(0, l_item.ReadData(false));
            Assert.True(l_item.m_bValueOK);
            return l_item.m_strValue;
        }
    }
}
