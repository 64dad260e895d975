/*
 * Reads a requested list of device parameters in one locked pass and writes each value, error and
 * time stamp back into the caller's CReadWriteParameter objects. readParametersFromDevice stores
 * the request, and threadMain later carries it out. threadMain reads a short identification block
 * from the controller and builds or reuses one CKTCommItem per id from the XML database. When the
 * item set counts as an EEPROM device, it first loads a bulk register block into
 * m_ktsppscm.m_aDatentraegerabbild and saves a copy to a local file. Each item is then read and
 * its result copied back, and the progress delegate or the stop event can end the pass early. Both
 * methods hold the same static lock, and finished reports true once threadMain has reset the to-do
 * count.
 */
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.GenericSCM2;
using IXRIRIO.KTCommonClasses;
using IXRIRIO.PureBaseTools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace IXRIRIO.KTSPPSCM2
{
    /// <summary>
    /// Within this class, the lists below are changed only while m_listLock is held.
    /// </summary>
    internal class CReadThread : CCommThread
    {
        /// <summary>
        /// Mapping from device (EAN) id to protocol-item.
        /// </summary>
        private Dictionary<string, CKTCommItem> m_KTCommItems;
        /// <summary>
        /// List keeps already read items.
        /// </summary>
        private List<string> m_DoneList;
        /// <summary>
        /// List used to define blocks of 55xx HoldingReisters
        /// </summary>
        public List<C55xxBlock> m_55xxHRBlocks;
        /// <summary>
        /// list used to define blocks of 55xx coils
        /// </summary>
        public List<C55xxBlock> m_55xxCoilsBlocks;
        /// <summary>
        /// List of CReadWriteParameters used for reading data.
        /// </summary>
        private List<CReadWriteParameter> m_ParameterList;
        /// <summary>
        /// Sent as actionName in every progress event.
        /// </summary>
        private string m_strActionName;
        /// <summary>
        /// May be null, in which case onProgress never cancels.
        /// </summary>
        private ProgressDelegate m_progressDelegate;
        /// <summary>
        /// Set to the request size, reset to zero at the end of threadMain; finished() reads it
        /// without taking the lock.
        /// </summary>
        private int m_nToDoCount;

        /// <summary>
        /// Stores the owner whose logger, XML database, image buffer and preCommandAction the pass
        /// uses; m_nToDoCount starts at 0, so finished() is true until a request is queued.
        /// </summary>
        public CReadThread(CKTSPPSCM2 ktsppscm)
        {
            m_ktsppscm = ktsppscm;
            m_ParameterList = new List<CReadWriteParameter>();
            m_KTCommItems = new Dictionary<string, CKTCommItem>();
            m_55xxHRBlocks = new List<C55xxBlock>();
            m_55xxCoilsBlocks = new List<C55xxBlock>();
            m_DoneList = new List<string>();
            m_progressDelegate = null;
        }

        /// <summary>
        /// True before any request, after a request with an empty list, and after every threadMain
        /// pass, including one ended by cancel or stop.
        /// </summary>
        public bool finished()
        {return m_nToDoCount==0;}

        /// <summary>
        /// Only queues the request, with no device access. The list is copied but the parameter
        /// objects are not, so threadMain writes results into the caller's objects. Holding
        /// m_listLock makes this call wait while a pass is running, and it replaces any request not
        /// yet processed.
        /// </summary>
        public void readParametersFromDevice(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate)
        {
            lock (m_listLock)
            {
                // Sorts the shared Konstants.HR_Blocks table in place on every request.
                Konstants.HR_Blocks.Sort(Konstants.Compare);
                m_ParameterList.Clear();
                m_DoneList.Clear();
                m_nToDoCount = a_ParameterList.Count;
                m_strActionName = a_strActionName;
                m_progressDelegate = a_progressDelegate;
                m_ParameterList.AddRange(a_ParameterList);
            }
        }

        /// <summary>
        /// Runs one full pass under m_listLock in five phases: build items, optionally load the
        /// EEPROM image, read each item, copy results back, and drop finished items.
        /// </summary>
        public override void threadMain()
        {
            int nRet = 0;  //the return of some KT function like ReadData
            // Filled from four registers at address 1; index 2 becomes each item's m_version and
            // is logged as the version, index 3 becomes m_hwversion, and index 0 feeds the bBL0
            // test.
            UInt16[] arrKT = new UInt16[5];
            long counter_ = 0;
            String preErrorText;

            lock (m_listLock)
            {
                // Read once before the loop so every new item can be given the controller's
                // version values.
                counter_ = CKTCommPInvoke.KTCommPIReadHRBlock(1, 4, arrKT);
                // Phase 1. onProgress can run up to three times for one parameter: before the
                // lookup, after a new item is built, and after the database lock is released. A
                // cancel at any of these ends the loop and leaves the remaining parameters
                // untouched.
                foreach (CReadWriteParameter rp in m_ParameterList)
                {
                    m_ktsppscm.m_Logger.Log("readParametersFromDevice 1", 10);
                    // Id "0" is answered at once with empty data and Ok, without any lookup on
                    // the device.
                    if (rp.id == "0")
                    {
                        rp.data = "";
                        rp.errorEnum = RWParameterErrorEnum.Ok;
                        rp.errorText = null;
                        rp.timeStamp = CPerformanceCounter.getAbsoluteMS();
                        if (!onProgress(m_progressDelegate)) break;
                        else continue;
                    }
                    if (!onProgress(m_progressDelegate)) break;

                    try
                    {
                        m_ktsppscm.m_Logger.Log("readParametersFromDevice 2", 10);
                        // The database monitor covers only the lookup and item creation. break and
                        // continue inside the try still pass through the finally, so the monitor
                        // is released on those paths too.
                        Monitor.Enter(m_ktsppscm.m_xmlDBase);
                        m_ktsppscm.m_Logger.Log("readParametersFromDevice 3", 10);
                        CKTCommItem ktci;

                        // A duplicate id, or one kept from an earlier pass, reuses its cached
                        // item. It is not looked up or initialized again, and its registers are
                        // not added to the blocks a second time.
                        if (!m_KTCommItems.TryGetValue(rp.id, out ktci))
                        {
                            m_ktsppscm.m_Logger.Log("readParametersFromDevice 4", 10);
                            DB_ENTRY dbe = new DB_ENTRY();

                            int nEAN;
                            // A non-numeric id leaves nEAN at 0, so the database lookup is then
                            // made for 0.
                            int.TryParse(rp.id.Trim(), out nEAN);
                            // A missing entry fails only this parameter. No item is cached for it,
                            // so the id is looked up again on the next request.
                            if (!m_ktsppscm.m_xmlDBase.XMLGetItemData(nEAN, ref dbe))
                            {
                                rp.data = "";
                                rp.errorEnum = RWParameterErrorEnum.kErrorReadingParameterFromDevice;
                                rp.errorText = "Elemennt (" + nEAN + ") not found";
                                rp.timeStamp = CPerformanceCounter.getAbsoluteMS();
                                if (!onProgress(m_progressDelegate)) break;
                                else continue;
                            }
                            m_ktsppscm.m_Logger.Log("readParametersFromDevice 5", 10);
                            ktci = new CKTCommItem(m_ktsppscm.m_xmlDBase.m_strTopic, m_ktsppscm.m_Logger, false);
                            ktci.m_version = arrKT[2];
                            ktci.m_hwversion = arrKT[3];
                            ktci.initialize(dbe, rp.id);
                            m_ktsppscm.m_Logger.Log("readParametersFromDevice after initialize", 10);
                            m_KTCommItems.Add(rp.id, ktci);
                            m_ktsppscm.m_Logger.Log("readParametersFromDevice after m_KTCommItems.add", 10);
                            // Every type other than HR goes to the coil blocks.
                            if (ktci.m_MDBtype == MDBTYPE.HR)
                            {
                                ktci.AddRegistersToBlocks(ref m_55xxHRBlocks);
                            }
                            else //COIL
                            {
                                ktci.AddRegistersToBlocks(ref m_55xxCoilsBlocks);
                            }
                            m_ktsppscm.m_Logger.Log("readParametersFromDevice after AddRegistersToBlocks", 10);
                            if (!onProgress(m_progressDelegate)) break;
                        }
                    }
                    finally
                    {
                        try
                        {
                            Monitor.Exit(m_ktsppscm.m_xmlDBase);
                        }
                        catch { }
                    }
                    m_ktsppscm.m_Logger.Log("readParametersFromDevice before oProgress", 10);
                    if (!onProgress(m_progressDelegate)) break;
                    m_ktsppscm.m_Logger.Log("readParametersFromDevice after oProgress", 10);
                    m_ktsppscm.m_Logger.Log("readParametersFromDevice sleep", 10);
                    // Sleep(0) only gives up the rest of the time slice to other ready threads; it
                    // does not wait.
                    Thread.Sleep(0);
                    m_ktsppscm.m_Logger.Log("readParametersFromDevice after sleep", 10);
                }

                // Logging only; the lists may also hold blocks built in earlier passes.
                foreach (C55xxBlock block in m_55xxHRBlocks)
                {
                    m_ktsppscm.m_Logger.Log("HR Block start=" + block.nStart + "  end=" + block.nEnd, 10);
                    Thread.Sleep(0);
                }
                foreach (C55xxBlock block in m_55xxCoilsBlocks)
                {
                    m_ktsppscm.m_Logger.Log("Coil Block start=" + block.nStart + "  end=" + block.nEnd, 10);
                    Thread.Sleep(0);
                }

                m_ktsppscm.m_Logger.Log("CReadThread::threadMain count=" + m_KTCommItems.Count, 10);
                // More than two cached items always count as an EEPROM device; with one or two,
                // the flag is set only if at least one reports InEEPROM. Example: two items with
                // one in EEPROM set the flag, while three items skip the check.
                bool bIsEEPROMDevice;
                bIsEEPROMDevice = false;
                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(1) items count = " + m_KTCommItems.Count + " m_ktsppscm.m_bOnlineMode :" + m_ktsppscm.m_bOnlineMode, 10);
                if (m_KTCommItems.Count <= 2)  //Falls eine Achse gelesen wird, genug ist,sich zu signarlisieren, EEPROM-Device zu sein
                {
                    foreach (KeyValuePair<string, CKTCommItem> kt in m_KTCommItems)
                    {
                        if (kt.Value.InEEPROM())
                        {
                            bIsEEPROMDevice = true;
                        }
                        Thread.Sleep(0);
                    }
                }
                if ((m_KTCommItems.Count > 2) || bIsEEPROMDevice)  //Mehr als 2 Achsen hat immer ein EEPROM-Device
                {
                    // arrKT is read again, so the tests below use fresh values.
                    CKTCommPInvoke.KTCommPIReadHRBlock(1, 4, arrKT);

                    var arrHWIDWOBL0 = new UInt16[] 
                    { 1, 9, 10, 32, 34, 36 }; // PP-Sens-HW; PP-Sens-HW; NCPS-PP-SEns; Procontroll-HW; CVTS-HW; PSPW-HW
                    // bBL0 needs all three conditions: arrKT[0] equal to 5578, the hardware id
                    // listed in arrHWIDWOBL0, and a version of at least 250. When true, 2625
                    // registers are read from address 50000; otherwise 2048 registers are read
                    // from 4000.
                    bool bBL0 = (arrKT[0] == 5578) && arrHWIDWOBL0.Contains(arrKT[3]) && arrKT[2] >= 250; //Test if old BL0 FW for protoDB|| {BL0=250;}
                    counter_ = 2048;
                    int nAddrADR0 = bBL0 ? 50000 : 4000;
                    int nNumADR0 = bBL0 ? 2625 : 2048;
                    // From version 185 up, the copy is capped at the image size, so 2048 registers
                    // put in at most 4096 bytes. Below 185 the address is always 4000, since bBL0
                    // needs 250, and the full length is copied. Example: version 160 reads 2048
                    // registers, and version 150 reads 2000 registers, which is 4000 bytes.
                    if (arrKT[2] >= 185)
                    {
                        UInt16[] arrLoader = new UInt16[nNumADR0];
                        // nRet is still 0 here, so it becomes nonzero only if this read returns
                        // nonzero.
                        nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)nAddrADR0, (uint)nNumADR0, arrLoader);
                        Buffer.BlockCopy(arrLoader, 0, m_ktsppscm.m_aDatentraegerabbild, 0, Math.Min(m_ktsppscm.m_aDatentraegerabbild.Length, nNumADR0 * 2));
                    }
                    else
                    {
                        if (arrKT[2] < 154)
                        {
                            nNumADR0 = 2000;
                        }
                        UInt16[] arrLoader = new UInt16[nNumADR0];
                        nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)nAddrADR0, (uint)nNumADR0, arrLoader);
                        Buffer.BlockCopy(arrLoader, 0, m_ktsppscm.m_aDatentraegerabbild, 0, nNumADR0 * 2);
                    }
                    // The file is saved only when the bulk read returned 0. On failure the data
                    // already copied stays in m_aDatentraegerabbild, and per-item reads still
                    // follow.
                    if (nRet == 0)//Bis jetzt nur bei Test-FW ab V1.12
                    {
                        m_ktsppscm.m_Logger.Log("CReadThraed : threadMain :version: " + arrKT[2] + "   EEProm gelesen", 10);
                        m_ktsppscm.m_Logger.Log("CReadThraed : threadMain :version: " + arrKT[2] + "   EEProm gelesen", 10);
                        // The saved buffer is one byte longer than the image: byte 0 holds the
                        // value 2, and the image starts at byte 1.
                        byte[] arrAbbild = new byte[m_ktsppscm.m_aDatentraegerabbild.Length + 1];
                        arrAbbild[0] = 2;
                        // Below version 121 the buffer is filled by TestAndPackAbbild through ref;
                        // from 121 on the image is copied unchanged.
                        if (arrKT[2] < 121) //testen ob Abblild Packedt ist
                        {
                            m_ktsppscm.TestAndPackAbbild( ref arrAbbild);
                        }
                        else //unpacked
                        {
                            Buffer.BlockCopy(m_ktsppscm.m_aDatentraegerabbild, 0, arrAbbild, 1, m_ktsppscm.m_aDatentraegerabbild.Length);
                        }
                        // Because of the leading byte, offset 1579 in the buffer is offset 1578 of
                        // the image. If the 16-bit value there differs from arrKT[2], it is
                        // overwritten; BlockCopy counts bytes, so source offset 4 is element 2 of
                        // arrKT.
                        if (BitConverter.ToUInt16(arrAbbild, 1579)!=arrKT[2])   //setzen der volate SCM-Version
                        {
                            Buffer.BlockCopy(arrKT, 2*2, arrAbbild, 1579, 2);
                        }
                        string sAbbildFolder;
                        // The file goes into a fixed subfolder of the user's local application
                        // data folder, which is created if missing, and FileMode.Create replaces
                        // any earlier Abbild.bin.
                        sAbbildFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        sAbbildFolder = sAbbildFolder + "\\LandeBex\\KTCommSCM\\";
                        if (!Directory.Exists(sAbbildFolder))
                        {
                            Directory.CreateDirectory(sAbbildFolder);
                        }
                        sAbbildFolder = System.IO.Path.Combine(sAbbildFolder, "Abbild.bin");
                        try
                        {
                            using (FileStream fs = new FileStream(sAbbildFolder, FileMode.Create))
                            {
                                // BinaryFormatter writes the array in its serialization format
                                // rather than as raw bytes, so a reader must deserialize it. A
                                // serialization error is logged; an error opening the file is
                                // ignored.
                                BinaryFormatter bin = new BinaryFormatter();
                                try
                                {
                                    bin.Serialize(fs, arrAbbild);
                                }
                                catch (Exception e)
                                {
                                    m_ktsppscm.m_Logger.Log("Failed to serialize. Reason: " + e.Message, 10);
                                }
                                finally
                                {
                                    fs.Close();
                                }
                            }
                        }
                        catch (Exception) { } //If file cant create, ignore it
                    }
                    else
                    {
                        m_ktsppscm.m_Logger.Log("CReadThraed : threadMain : old controller version -> error : " + nRet, 10);
                    }
                }
                // Phase 3 reads every cached item, including any kept from earlier passes, not
                // only those named in this request.
                long ToDoItems;
                ToDoItems = m_KTCommItems.Count;
                counter_ = 0;
                foreach (KeyValuePair<string, CKTCommItem> kt in m_KTCommItems)
                {
                    m_ktsppscm.m_Logger.Log("CKTSPPSCM2::CReadThread : Read Data loop current item : " + kt.Value.m_strID, 10);
                    m_ktsppscm.m_Logger.Log("CReadThread::threadMain  Read Data loop current item : " + kt.Value.m_strID + "  counter=" + (++counter_) + " from " + ToDoItems, 10);
                    // Called before each item; a non-Ok result skips the read, marks the item
                    // invalid and copies the error to its parameter.
                    RWParameterErrorEnum preCommandActionErrorEnum = m_ktsppscm.preCommandAction(out preErrorText);
                    CReadWriteParameter readWriteParameter;
                    // Find returns the first parameter with this id, or null for an item that only
                    // an earlier pass requested. A duplicate id therefore gets its result only in
                    // the copy-back loop below.
                    readWriteParameter = m_ParameterList.Find((CReadWriteParameter c) => c.id == kt.Value.m_strID);
                    if (preCommandActionErrorEnum != RWParameterErrorEnum.Ok)
                    {
                        kt.Value.m_bValueOK = false;
                        if (readWriteParameter != null)
                        {
                            readWriteParameter.errorEnum = preCommandActionErrorEnum;
                            readWriteParameter.errorText = preErrorText;
                            readWriteParameter.timeStamp = CPerformanceCounter.getAbsoluteMS();
                        }
                    }
                    else
                    {
                        m_ktsppscm.m_Logger.Log("CReadThread::threadMain(2) : items count = " + m_KTCommItems.Count + "   m_ktsppscm.m_bOnlineMode :" + m_ktsppscm.m_bOnlineMode, 10);
                        // Only logs the cached keys; the read path does not depend on it.
                        if (m_KTCommItems.Count <= 2)  //Falls eine Achse gelesen wird, genug ist,sich zu signarlisieren, EEPROM-Device zu sein
                        {
                            foreach (string strKey in m_KTCommItems.Keys)
                            {
                                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(3) item:" + strKey, 10);
                            }
                        }
                        // The image-based ReadData runs only with more than two items. With one or
                        // two, even an item in EEPROM is read with ReadData(false), although the
                        // image may have been loaded above.
                        if ((m_KTCommItems.Count > 2) && kt.Value.InEEPROM())  //Mehr als 2 Achsen hat immer ein EEPROM-Device
                        {
                            try
                            {
                                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(3...)", 10);
                                nRet = kt.Value.ReadData(m_ktsppscm.m_aDatentraegerabbild);
                                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(3.......)", 10);
                            }
                            catch (Exception excp)
                            {
                                m_ktsppscm.m_Logger.Log("CReadThraed : threadMain :Error(" + nRet + " " + excp.Message + ") reading: " + kt.Value.m_strID, 10);
                            }
                            m_ktsppscm.m_Logger.Log("CReadThread::threadMain(3.................)", 10);
                        }
                        else
                        {
                            try
                            {
                                // If ReadData throws, nRet keeps its earlier value, which may come
                                // from a previous item or from the bulk read.
                                nRet = kt.Value.ReadData(false);
                            }
                            catch (Exception excp)
                            {
                                m_ktsppscm.m_Logger.Log("CReadThraed : threadMain :Error(" + nRet + " " + excp.Message + ") reading: " + kt.Value.m_strID, 10);
                            }
                        }
                        m_ktsppscm.m_Logger.Log("CReadThread::threadMain(4)", 10);
                        if (kt.Value.m_bValueOK)
                        {
                            if (readWriteParameter != null)
                            {
                                readWriteParameter.data = kt.Value.m_strValue;
                                readWriteParameter.errorEnum = RWParameterErrorEnum.Ok;
                                readWriteParameter.errorText = null;
                                readWriteParameter.timeStamp = CPerformanceCounter.getAbsoluteMS();
                            }
                        }
                        else
                        {
                            // An error that is already set, such as one from preCommandAction, is
                            // kept. Only an entry that still reads Ok is changed to the generic
                            // read error.
                            if (readWriteParameter != null && readWriteParameter.errorEnum == RWParameterErrorEnum.Ok)
                            {
                                readWriteParameter.errorEnum = RWParameterErrorEnum.kErrorReadingParameterFromDevice;
                                readWriteParameter.errorText = null;
                                readWriteParameter.timeStamp = CPerformanceCounter.getAbsoluteMS();
                            }
                        }
                        m_ktsppscm.m_Logger.Log("CReadThread::threadMain(5)", 10);
                        // A nonzero result ends the loop, except that on versions 120 and below
                        // the value -60 lets it go on. Example: version 110 returning -60
                        // continues with the next item; version 130 returning -60 stops. A break
                        // here skips adding this id to m_DoneList.
                        if (nRet != 0)
                        {
                            m_ktsppscm.m_Logger.Log("CReadThraed : threadMain :Error(" + nRet + ") reading: " + kt.Value.m_strID, 10); //place for future retry or what so ever
                            if (arrKT[2] > 120) break; // old Versions should tried again - this data goes temporaly lost
                            else if (nRet != -60) break;
                        }
                    }
                    m_ktsppscm.m_Logger.Log("CReadThread::threadMain(6)", 10);
                    m_DoneList.Add(kt.Value.m_strID);
                    m_ktsppscm.m_Logger.Log("CReadThread::threadMain(7)", 10);
                    // The stop event is polled with a zero timeout, so a stop takes effect after
                    // the current item and never interrupts a read.
                    m_bStop = m_StopEvent.WaitOne(0);
                    if (m_bStop) break;
                    if (!onProgress(m_progressDelegate)) break;
                    Thread.Sleep(0);
                }
                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(8)", 10);
                // Phase 4 copies results again for every parameter whose id matches a cached item,
                // which also covers duplicate ids. After a stop, only the first cached item is
                // handled before the loop ends.
                bool bStopped = false;
                foreach (KeyValuePair<string, CKTCommItem> comm in m_KTCommItems)
                {
                    foreach (CReadWriteParameter rp in m_ParameterList)
                    {
                        Thread.Sleep(0);
                        if (rp.id == comm.Value.m_strID)
                        {
                            if (comm.Value.m_bValueOK)
                            {
                                rp.data = comm.Value.m_strValue;
                                rp.errorEnum = RWParameterErrorEnum.Ok;
                                rp.errorText = null;
                                rp.timeStamp = CPerformanceCounter.getAbsoluteMS();
                            }
                            else
                            {
                                if (rp.errorEnum == RWParameterErrorEnum.Ok)
                                {
                                    rp.errorEnum = RWParameterErrorEnum.kErrorReadingParameterFromDevice;
                                    rp.errorText = null;
                                    rp.timeStamp = CPerformanceCounter.getAbsoluteMS();
                                }
                            }
                            m_DoneList.Add(comm.Value.m_strID);
                        }
                    }
                    if (m_bStop)
                    {
                        bStopped = true;
                        break;
                    }
                    Thread.Sleep(0);
                }
                // When the loop ran to the end, the stop event is sampled again, so m_bStop also
                // reflects a stop requested during the copy-back.
                if (!bStopped)
                {
                    m_bStop = m_StopEvent.WaitOne(0);
                }

                // Items whose ids were read or matched are dropped. Any left stay cached and are
                // read again in the next pass.
                foreach (String key in m_DoneList)
                {
                    m_KTCommItems.Remove(key);
                }
                // Marks the request done for finished() and releases the caller's parameter
                // objects, also after a cancel or stop.
                m_nToDoCount = 0;
                m_ParameterList.Clear();
                m_ktsppscm.m_Logger.Log("CReadThread::threadMain(10)", 10);
            } //de-synch list
        }

        /// <summary>
        /// Returns true to continue; with no delegate it never cancels. The delegate runs
        /// synchronously on this thread with a new args object and cancels the pass by setting
        /// cancel.
        /// </summary>
        protected virtual bool onProgress(ProgressDelegate a_progessDelegate)
        {
            if (a_progessDelegate == null) return true;
            CProgressEventArgs cpea = new CProgressEventArgs();
            cpea.actionName = m_strActionName;
            a_progessDelegate(this, cpea);
            if (cpea.cancel)
            {
                m_ktsppscm.m_Logger.Log("KTSSPSCM2::onProgress() canceld by onProgress-Event.", 10);
            }
            return !cpea.cancel;
        }

        /// <summary>
        /// Static, so every CReadThread shares one lock: a pass on one instance also blocks
        /// readParametersFromDevice on any other instance.
        /// </summary>
        protected static Object m_listLock = new Object();
    }

}
