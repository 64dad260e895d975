/*
 * Drives cyclic reads of device parameters on a background thread. CCommThread owns the thread and
 * a stop event: start launches threadMain, and stop signals the event and waits for the thread to
 * end. CCyclicThread gets its work from readParametersCyclic, which reads device identification
 * registers. In offline mode it also copies a register block into the shared memory image and
 * saves it to Abbild.bin, then builds one CKTCommItem per parameter id and registers its registers
 * in HR or coil blocks. threadMain loops, reading every item and copying each result into the
 * matching CReadWriteParameter; both methods share one static lock, so the lists change only
 * between passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.KTCommonClasses;
using IXRIRIO.PureBaseTools;



using static IXRIRIO.KTCommonClasses.ModulDatenaustausch;
using static IXRIRIO.KTSPPSCM2.CKTSPPSCM2;

namespace IXRIRIO.KTSPPSCM2
{
    /// <summary>
    /// Describes a register range nStart..nEnd with its data words and per-entry modified flags;
    /// the read and write flags start cleared and both arrays start empty.
    /// </summary>
    public class C55xxBlock
    {
        public ushort[] data;
        public byte[] modified;
        public int nStart;
        public int nEnd;
        public bool bReadNow;
        public bool bWriteNow;
        public long timeStamp;
        public C55xxBlock()
        {
            this.bReadNow = false;
            this.bWriteNow = false;
            // Back-dates the time stamp by CKTCommItem.DECAY_TIME relative to the current absolute
            // millisecond count, so a new block starts out that old rather than fresh.
            this.timeStamp = CPerformanceCounter.getAbsoluteMS() - CKTCommItem.DECAY_TIME;
            this.data = Array.Empty<ushort>();
            this.modified = Array.Empty<byte>();
        }
    }

    public class CCommThread : IDisposable
    {
        protected Thread? m_Ithread;
        /// <summary>
        /// Set by stop and polled without blocking by the worker loop; start resets it before
        /// launching the thread, so an earlier stop does not end the new run at once.
        /// </summary>
        public ManualResetEvent m_StopEvent;
        public bool m_bStop;
        public CKTSPPSCM2? m_ktsppscm;

        public CCommThread()
        {
            this.m_StopEvent = new ManualResetEvent(false);
            this.m_bStop = false;
            this.m_Ithread = null;
        }

        public virtual void threadMain()
        {
        }

        /// <summary>
        /// With no thread yet, starts threadMain on a new thread; if a thread object already
        /// exists, threadMain runs synchronously on the caller's thread. m_ktsppscm must be
        /// assigned before start or stop, since both log through it.
        /// </summary>
        public virtual void start()
        {
            if (this.m_Ithread == null)
            {
                m_ktsppscm!.m_Logger.Log("CCommThread::start 1", 10);
                this.m_Ithread = new Thread(this.threadMain);
                this.m_StopEvent.Reset();
                this.m_Ithread.Start();
                m_ktsppscm!.m_Logger.Log("CCommThread::start 2", 10);
            }
            else
            {
                m_ktsppscm!.m_Logger.Log("CCommThread::start 3", 10);
                threadMain();
                m_ktsppscm!.m_Logger.Log("CCommThread::start 4", 10);
            }
        }

        /// <summary>
        /// Signals the stop event, then polls IsAlive every 10 ms until the worker has left
        /// threadMain, and clears the reference so a later start creates a fresh thread.
        /// </summary>
        public virtual void stop()
        {
            if (this.m_Ithread != null)
            {
                this.m_StopEvent.Set();
                m_ktsppscm!.m_Logger.Log("CCommThread::stop 1", 10);
                while (this.m_Ithread.IsAlive)
                {
                    Thread.Sleep(10);
                }
                this.m_Ithread = null;

                m_ktsppscm!.m_Logger.Log("CCommThread::stop 2", 10);
            }
            else
            {
                m_ktsppscm!.m_Logger.Log("CCommThread::m_Ithread is null", 10);
            }
        }

        /// <summary>
        /// Releases only the stop event; call stop first so the worker no longer polls it.
        /// </summary>
        public void Dispose()
        {
            this.m_StopEvent.Dispose();
        }

    } // end class CCommThread

    internal class CCyclicThread : CCommThread
    {
        /// <summary>
        /// Static, so it is shared by all CCyclicThread instances; it guards the parameter and item
        /// collections between threadMain and readParametersCyclic.
        /// </summary>
        protected static object m_listLock = new object();
        /// <summary>
        /// Keyed by parameter id; holds one item per distinct id added since the last
        /// readParametersCyclic call cleared it.
        /// </summary>
        private Dictionary<string, CKTCommItem> m_KTCommItems;
        public List<C55xxBlock> m_55xxHRBlocks;
        public List<C55xxBlock> m_55xxCoilsBlocks;
        private System.Collections.Generic.List<IXRIRIO.BaseInterfacesAndTypes.CReadWriteParameter> m_ParameterList;

        public CCyclicThread(CKTSPPSCM2 ktsppscm)
        {
            this.m_ktsppscm = ktsppscm;
            this.m_ParameterList = new System.Collections.Generic.List<IXRIRIO.BaseInterfacesAndTypes.CReadWriteParameter>();
            this.m_KTCommItems = new Dictionary<string, CKTCommItem>();
            this.m_55xxHRBlocks = new List<C55xxBlock>();
            this.m_55xxCoilsBlocks = new List<C55xxBlock>();

        }

        public override void threadMain()
        {
            int result = 0;
            this.m_bStop = false;
            lock (m_listLock)
            {
                foreach (KeyValuePair<string, CKTCommItem> elem in m_KTCommItems)
                {
                    elem.Value.ResetTimeStamps();
                }
            }

            m_ktsppscm!.m_Logger.Log("CCyclicThread::threadMain count=" + m_KTCommItems.Count + " stop :" + m_bStop, 10);
            while (!this.m_bStop)
            {
                // The lock is held for a whole pass and released only between passes, which is
                // when readParametersCyclic can replace the lists.
                lock (m_listLock)
                {
                    foreach (KeyValuePair<string, CKTCommItem> pair in m_KTCommItems)
                    {
                        m_ktsppscm.m_Logger.Log("CKTSPPSCM2::CReadThread : Read Data loop current item : " + pair.Value.m_strID, 10);

                        // A failed precondition skips the read, marks the item's value invalid and
                        // stores the error and its text on the first parameter with that id.
                        RWParameterErrorEnum err = m_ktsppscm.preCommandAction(out string txt);
                        if (err != RWParameterErrorEnum.Ok)
                        {
                            CReadWriteParameter param = m_ParameterList.Find(c => c.id == pair.Value.m_strID);
                            pair.Value.m_bValueOK = false;
                            if (param != null)
                            {
                                param.errorEnum = err;
                                param.errorText = txt;
                                param.timeStamp = CPerformanceCounter.getAbsoluteMS();
                            }
                        }
                        else
                        {
                            m_ktsppscm.m_Logger.Log("CKTSPPSCM2::readParametersCyclic : Read Data loop current item : " + pair.Value.m_strID, 10);
                            result = pair.Value.ReadData(false);
                        }
                        // result persists across items, so a nonzero ReadData return ends this
                        // pass early, and items after it keep their previous values for the copy
                        // step below.
                        if (result != 0)
                        {
                            break;
                        }
                    }

                    // Copies each item's state into every parameter with the same id, so
                    // parameters sharing an id all receive the value. An item whose
                    // preCommandAction failed has m_bValueOK false, so its parameter ends this
                    // pass as NotAvailable.
                    foreach (KeyValuePair<string, CKTCommItem> pair in m_KTCommItems)
                    {
                        foreach (CReadWriteParameter param in this.m_ParameterList)
                        {
                            if (param.id == pair.Value.m_strID)
                            {
                                if (pair.Value.m_bValueOK)
                                {
                                    param.data = pair.Value.m_strValue;
                                    param.errorEnum = RWParameterErrorEnum.Ok;
                                    param.errorText = null;
                                    param.timeStamp = CPerformanceCounter.getAbsoluteMS();
                                }
                                else
                                {
                                    param.errorEnum = RWParameterErrorEnum.NotAvailable;
                                    param.errorText = null;
                                    param.timeStamp = CPerformanceCounter.getAbsoluteMS();
                                }
                            }
                        }
                    }

                    // Non-blocking check, so a Set from stop ends the loop after the current pass.
                    this.m_bStop = this.m_StopEvent.WaitOne(0);
                }
            }
        }

        /// <summary>
        /// Replaces the parameter set under the shared lock and creates any missing CKTCommItem;
        /// threadMain has nothing to read until this has run, as the item dictionary starts out
        /// empty.
        /// </summary>
        public void readParametersCyclic(System.Collections.Generic.IList<IXRIRIO.BaseInterfacesAndTypes.CReadWriteParameter> a_ParameterList)
        {
            lock (m_listLock)
            {
                this.m_ParameterList.Clear();
                this.m_KTCommItems.Clear();
                this.m_ParameterList.AddRange(a_ParameterList);
                ushort[] gerät = new ushort[5];
                int nRet = 0;
                CKTCommPInvoke.KTCommPIReadHRBlock(1, 4, gerät);
                // Selects the register layout for the image read. For example, gerät[0]=5578,
                // gerät[3]=9 and gerät[2]=250 make newBib true, so 2625 words are read from 50000
                // instead of 2048 words from 4000.
                bool newBib = (gerät[0] == 5578 &&
                               (gerät[3] == 1 || gerät[3] == 9 || gerät[3] >= 10) &&
                               gerät[2] >= 250) ;// neue Bibliothek + neue HW-Version vorhanden
                // Runs once, because m_bOnlineMode is set afterwards whether or not the read
                // succeeded.
                if (!m_ktsppscm!.m_bOnlineMode)
                {
                    int nStart = newBib ? 50000 : 4000;
                    int nLaenge = newBib ? 2625 : 2048;
                    int n = 0;
                    if (gerät[2] >= 185)
                    {
                        var values = new ushort[nLaenge];
                        nRet = CKTCommPInvoke.KTCommPIReadHRBlock((uint)nStart, (uint)nLaenge, values);
                        // BlockCopy counts bytes: 2625 words are 5250 bytes, capped at the image
                        // length so the copy never runs past m_aDatentraegerabbild.
                        Buffer.BlockCopy(values, 0, m_ktsppscm.m_aDatentraegerabbild, n * 2, Math.Min(m_ktsppscm.m_aDatentraegerabbild.Length, nLaenge * 2));
                    }
                    else
                    {
                        // Below a gerät[2] of 154, only 2000 words are read, which copies 4000
                        // bytes.
                        if (gerät[2] < 154) nLaenge = 2000;
                        ushort[] values = new ushort[nLaenge];
                        nRet += CKTCommPInvoke.KTCommPIReadHRBlock((uint)nStart, (uint)nLaenge, values);
                        Buffer.BlockCopy(values, 0, m_ktsppscm.m_aDatentraegerabbild, 0, nLaenge * 2);
                    }
                    // nRet is 0 only when the read reported success.
                    if (nRet == 0)  // ok
                    {
                        // The saved array is one byte longer than the image: bytes[0] holds the
                        // flag value 2, and the image starts at offset 1.
                        byte[] bytes = new byte[m_ktsppscm.m_aDatentraegerabbild.Length + 1];  // + ok-Flag
                        bytes[0] = 2;
                        if (gerät[2] < 121)
                        {
                            m_ktsppscm.TestAndPackAbbild(ref bytes);
                        }
                        else
                        {
                            Buffer.BlockCopy(m_ktsppscm.m_aDatentraegerabbild, 0, bytes, 1, m_ktsppscm.m_aDatentraegerabbild.Length);
                        }

                        // Bytes 1579 and 1580 are compared with gerät[2]. BlockCopy's source
                        // offset 4 is the byte position of gerät[2] in the ushort array, so on a
                        // mismatch its two bytes are written there.
                        if (BitConverter.ToUInt16(bytes, 1579) != gerät[2])
                        {
                            Buffer.BlockCopy(gerät, 4, bytes, 1579, 2); // das gelesene eintragen
                        }

                        string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\LandeBex\KTCommSCM\";
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                        strPath = Path.Combine(strPath, "Abbild.bin");

                        // Any failure creating or writing Abbild.bin is swallowed, so the image
                        // stays only in memory and processing continues.
                        try
                        {
                            using (FileStream fs = new (strPath, FileMode.Create))
                            {
                                BinaryFormatter bf = new ();

                                try
                                {
                                    bf.Serialize(fs, bytes);
                                }
                                catch (SerializationException e)
                                {
                                    m_ktsppscm.m_Logger.Log("Failed to serialize. Reason: " + e.Message, 10);
                                }
                                finally
                                {
                                    fs.Close();
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }

                    m_ktsppscm.m_bOnlineMode = true;
                }

                foreach (CReadWriteParameter param in this.m_ParameterList)
                {
                    // Id "0" gets an empty value marked Ok and no CKTCommItem.
                    if (param.id == "0")
                    {
                        param.data = "";
                        param.errorEnum = RWParameterErrorEnum.Ok;
                        param.errorText = null;
                        param.timeStamp = CPerformanceCounter.getAbsoluteMS();
                    }
                    else
                    {
                        try
                        {
                            // The XML database is locked per parameter and released in finally,
                            // including when the continue below leaves the iteration.
                            System.Threading.Monitor.Enter(this.m_ktsppscm.m_xmlDBase);
                            CKTCommItem? ktCommItem;
                            if (!this.m_KTCommItems.TryGetValue(param.id, out ktCommItem))
                            {
                                DB_ENTRY db_entry = new ();

                                // A non-numeric id leaves id at 0 for the lookup.
                                int.TryParse(param.id.Trim(), out int id);

                                // Unknown ids get NotAvailable and no item, so threadMain never
                                // updates them.
                                if (!this.m_ktsppscm.m_xmlDBase.XMLGetItemData(id, ref db_entry))
                                {
                                    param.data = "";
                                    param.errorEnum = RWParameterErrorEnum.NotAvailable;
                                    param.errorText = "Elemennt not found";
                                    param.timeStamp = CPerformanceCounter.getAbsoluteMS();
                                    continue;
                                }
                                ktCommItem = new CKTCommItem(this.m_ktsppscm.m_xmlDBase.m_strTopic, this.m_ktsppscm.m_Logger, false);
                                ktCommItem.m_version = gerät[2];
                                ktCommItem.m_hwversion = gerät[3];
                                ktCommItem.initialize(db_entry, param.id);

                                this.m_KTCommItems.Add(param.id, ktCommItem);
                                ktCommItem.m_version = gerät[2];
                                ktCommItem.m_hwversion = gerät[3];
                                // HR items add their registers to the holding-register block list;
                                // all other types go to the coil block list.
                                if (ktCommItem.m_MDBtype == MDBTYPE.HR)
                                {
                                    ktCommItem.AddRegistersToBlocks(ref this.m_55xxHRBlocks);
                                }
                                else
                                {
                                    ktCommItem.AddRegistersToBlocks(ref this.m_55xxCoilsBlocks);
                                }
                            }

                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(this.m_ktsppscm.m_xmlDBase);
                        }
                        // Yields the CPU after each parameter that went through the database
                        // lookup.
                        Thread.Sleep(0);
                    }
                }

                foreach (C55xxBlock block55 in m_55xxHRBlocks)
                {
                    m_ktsppscm.m_Logger.Log("HR Block start=" + block55.nStart + "  end=" + block55.nEnd, 10);
                }
                foreach (C55xxBlock block55 in m_55xxCoilsBlocks)
                {
                    m_ktsppscm.m_Logger.Log("Coil Block start=" + block55.nStart + "  end=" + block55.nEnd, 10);
                }
            }
        }
    }
}
