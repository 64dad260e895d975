/*
 * Writes a batch of parameters to the device through CKTCommPInvoke on a worker thread.
 * writeParametersToDeviceAsync only stages the list; threadMain then reads the device identity
 * registers and turns each parameter into a cached CKTCommItem placed in HR or coil blocks. It
 * fills those blocks, unlocks writing with commands on holding register 5, writes every cached
 * item and runs a closing step after the last one. Status, text and timestamp are set on the
 * caller's CReadWriteParameter objects, and finished() reports when m_nToDoCount is back at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRIRIO.BaseInterfacesAndTypes;
using IXRIRIO.GenericSCM2;
using IXRIRIO.PureBaseTools;
using System.Windows;

namespace IXRIRIO.KTSPPSCM2
{
	/// <summary>
	/// m_ktsppscm, m_bStop and m_StopEvent are inherited members; the stop event is only polled
	/// with a zero timeout, never waited on.
	/// </summary>
	internal class CWriteThread : CCommThread
	{
		/// <summary>
		/// Result of a write step; kOK is 1, as CKTCommItem.WriteData returns on success.
		/// </summary>
		public enum Eresult { kError = 0, kOK = 1 }
		/// <summary>
		/// Item cache keyed by parameter id. It outlives a single run, so an id already present
		/// skips the database lookup and OkToWrite and only takes the new value string.
		/// </summary>
		private Dictionary<string, CKTCommItem> m_KTCommItems;
		/// <summary>
		/// Ids whose status was reported in this run; threadMain removes them from m_KTCommItems
		/// before it returns.
		/// </summary>
		private List<string> m_DoneList;
		/// <summary>
		/// Blocks that items add their registers to; threadMain empties their data and modified
		/// arrays at the start of each run.
		/// </summary>
		public List<C55xxBlock> m_55xxHRBlocks;
		public List<C55xxBlock> m_55xxCoilsBlocks;
		private List<CReadWriteParameter> m_ParameterList;
		private string m_strActionName;
		private ProgressDelegate m_progressDelegate;
		/// <summary>
		/// Static, so every CWriteThread instance shares it: staging a new list waits until any
		/// running threadMain of any instance has left its locked section.
		/// </summary>
		protected static object m_listLock = new object();
		private ushort m_version;
		private bool m_bIs5578_2;
		private bool m_bIs5578_E;
		/// <summary>
		/// Set to the list size when staging and lowered for skipped items; threadMain sets it to 0
		/// at its end, so finished() is true before any staging and after each run.
		/// </summary>
		private int m_nToDoCount = 0;
		public CWriteThread(CKTSPPSCM2 ktsppscm)
		{
			m_ktsppscm = ktsppscm;
			m_ParameterList = new List<CReadWriteParameter>();
			m_KTCommItems = new Dictionary<string, CKTCommItem>();
			m_55xxHRBlocks = new List<C55xxBlock>();
			m_55xxCoilsBlocks = new List<C55xxBlock>();
			m_DoneList = new List<string>();
			m_progressDelegate = null;
			m_bIs5578_2 = false;
			m_bIs5578_E = false;
		}
		public bool finished()
		{
			return m_nToDoCount == 0;
		}
		/// <summary>
		/// Writes the unlock value and then a command to holding register 5, one register each, and
		/// returns the sum of the two call results; the 66, 67 and 69 variants follow the same
		/// pattern with a different second value.
		/// </summary>
		public int WriteAccessPermission()
		{
			int nError = 0;
			// Dereferenzieren erlaubt:
			ushort[] pWriteBlock = new ushort[1] { 0x1732 };
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock);

			m_ktsppscm.m_Logger.Log("WriteAccessPermission 1: returned :" + nError.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);

			pWriteBlock[0] = 0x59;
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock);
			m_ktsppscm.m_Logger.Log("WriteAccessPermission 2: returned :" + nError.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
			return nError;
		}
		public int WriteAccessPermission66()
		{
			int nError = 0;
			// Dereferenzieren erlaubt:
			ushort[] pWriteBlock = new ushort[1] { 0x1732 };
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock);
			pWriteBlock[0] = 66;
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock);
			return nError;
		}
		/// <summary>
		/// Writes one value to holding register 145 and returns that call's result.
		/// </summary>
		public int WriteModemAccess()
		{
			int nError = 0;
			// Dereferenzieren erlaubt:
			ushort[] pWriteBlock = new ushort[1] { 0x6C4 };
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(145, 1, pWriteBlock);

			return nError;
		}
		public int WriteAccessPermission67()
		{
			int nError = 0;
			// Dereferenzieren erlaubt:
			ushort[] pWriteBlock = new ushort[1] { 0x1732 };
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock); // erlauben

			pWriteBlock[0] = 0x43;
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock); // trigger

			// Polls register 5 once a second, at most five times (about 5 s), until it reads back
			// 0x61. The reads are not added to nError, so the return value does not show whether
			// 0x61 was seen.
			int nTry = 0;
			do
			{
				Thread.Sleep(1000);
				nTry++;
				CKTCommPInvoke.KTCommPIReadHRBlock(0x5, 1, pWriteBlock);
				m_ktsppscm.m_Logger.Log("CWriteThread::WriteAccessPermission67 nError= " + nError.ToString() + " value= " + pWriteBlock[0].ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
			} while (pWriteBlock[0] != 0x61 && nTry < 5);
			return nError;
		}

		/// <summary>
		/// threadMain treats a sum of exactly 2 from these two writes as success of the offline
		/// closing step.
		/// </summary>
		public int WriteAccessPermission69()
		{
			int nError = 0;
			// Dereferenzieren erlaubt:
			ushort[] pWriteBlock = new ushort[1] { 0x1732 };
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock); // erlauben

			pWriteBlock[0] = 0x45;
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, pWriteBlock);

			m_ktsppscm.m_Logger.Log("CWriteThread::WriteAccessPermission69  nError = " + nError.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);

			return nError;
		}

		/// <summary>
		/// Reads the first cached item's EEPROM start register, unlocks access, then writes the
		/// same value back if the read succeeded. Only the first entry in the dictionary is used.
		/// With no cached items, register 4000 is used instead.
		/// </summary>
		public void WriteItemWithCheckSum()
		{
			m_ktsppscm.m_Logger.Log("In WriteItemWithCheckSum  items count: " + m_KTCommItems.Count.ToString(), 10);
			bool bFound = false;
			foreach (KeyValuePair<string, CKTCommItem> item in m_KTCommItems)
			{
				CKTCommItem cKTCommItem = item.Value;
				m_ktsppscm.m_Logger.Log("WriteItemWithCheckSum item found: " + cKTCommItem.m_strID, 10);

				// read anlage
				int nRes = 0;
				ushort[] sValue = new ushort[1];
				ushort nEepStart = cKTCommItem.GetEepromStart();
				nRes += CKTCommPInvoke.KTCommPIReadHRBlock(nEepStart, 1, sValue);
				m_ktsppscm.m_Logger.Log("WriteItemWithCheckSum using Anlage: " + sValue[0].ToString(), 10);

				// Dereferenzieren erlaubt:
				WriteAccessPermission();

				// write anlage
				if (nRes == 0)
					CKTCommPInvoke.KTCommPIWriteHRBlock(nEepStart, 1, sValue);

				bFound = true;
				break;
			}
			if (!bFound)
			{
				int nRes = 0;
				ushort[] sValue = new ushort[1];
				nRes += CKTCommPInvoke.KTCommPIReadHRBlock(4000, 1, sValue);
				m_ktsppscm.m_Logger.Log("WriteItemWithCheckSum using Anlage: " + sValue[0].ToString(), 10);

				// Dereferenzieren erlaubt:
				WriteAccessPermission();

				// write anlage
				if (nRes == 0)
					CKTCommPInvoke.KTCommPIWriteHRBlock(4000, 1, sValue);
			}
		}
		/// <summary>
		/// Same unlock-then-command pattern on register 5 with command 0x02; the summed results are
		/// discarded.
		/// </summary>
		public void ReglerNeuStart()
		{
			int nError = 0;
			int nTry = 0;
			nError = 0;

			ushort[] sWert = new ushort[1] { 0x1732 };

			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, sWert);
			sWert[0] = 0x02;
			nError += CKTCommPInvoke.KTCommPIWriteHRBlock(0x5, 1, sWert);
			nTry++;
		}

		/// <summary>
		/// Net rule: in online mode bOnlineWrite is required; type 0 is never writable; other types
		/// are writable unless the type is 6 in offline mode without bOfflineWrite. Example:
		/// offline, type 6, bOfflineWrite false gives false; offline, type 3, bOfflineWrite false
		/// gives true.
		/// </summary>
		public bool OkToWrite(DB_ENTRY dbEntry)
		{
			bool bOk = false;
			// The type is the number before the first ':' in strType, e.g. "6:x" gives 6; an empty
			// or non-numeric prefix makes Convert.ToInt32 throw FormatException.
			int iTyp = Convert.ToInt32(dbEntry.strType.Split(":".ToCharArray())[0]);
			if (m_ktsppscm.m_bOnlineMode && !dbEntry.bOnlineWrite)
			{
				return false;
			}
			if ((iTyp != 0) && dbEntry.bOfflineWrite)
			{
				return true;
			}
			if (iTyp == 6)
			{
				if (m_ktsppscm.m_bOnlineMode && dbEntry.bOnlineWrite)
				{
					return true;
				}
				else
				{
					if (dbEntry.bOfflineWrite)
						return true;
				}
			}
			else
			{
				if ((iTyp != 6) && (iTyp != 0))
					return true;
			}
			return bOk;
		}
		/// <summary>
		/// Only stages the work; nothing reaches the device until threadMain runs. The list is
		/// copied, but the CReadWriteParameter objects are shared, so their status fields are
		/// updated in place.
		/// </summary>
		public void writeParametersToDeviceAsync(string a_strActionName, IList<CReadWriteParameter> a_ParameterList, ProgressDelegate a_progressDelegate)
		{
			lock (m_listLock)
			{
				m_ParameterList.Clear();
				m_DoneList.Clear();
				m_nToDoCount = a_ParameterList.Count;
				m_ParameterList.AddRange(a_ParameterList);
				m_strActionName = a_strActionName;
				m_progressDelegate = a_progressDelegate;
				m_ktsppscm.m_Logger.Log("writeParametersToDeviceAsync : ActionName:" + a_strActionName, (int)CLogger.KMessageAboveLevel.LevelDebug);
			}
		}
		public override void threadMain()
		{
			int nRes = (int)CWriteThread.Eresult.kOK;
			int nRC = 0;
			m_ktsppscm.m_Logger.Log("CWriteThread::threadMain count=" + m_KTCommItems.Count.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
			// The whole run holds m_listLock, so a concurrent writeParametersToDeviceAsync cannot
			// replace the list mid-run.
			lock (m_listLock)
			{
				//check Kommunikation ..... 
				ushort[] hRBlock = new ushort[5];
				// Reads four registers starting at 1; hRBlock[2] serves as the firmware version
				// and hRBlock[3] as the hardware version, both for the variant checks and for new
				// items. The read result is not checked.
				CKTCommPInvoke.KTCommPIReadHRBlock(1, 4, hRBlock);
				m_version = hRBlock[2];
				ushort[] kktVersions = { 9, 0xa, 0x20, 0x22, 0x24 };
				// Both flags need hRBlock[0] == 5578 and hRBlock[2] of at least 250; they differ
				// only in the accepted hRBlock[3], 1 versus the kktVersions list. Example:
				// registers 5578, x, 260, 0x20 set only m_bIs5578_E. The flags are also copied to
				// m_ktsppscm.
				m_ktsppscm.m_bIs5578_2 = m_bIs5578_2 = (hRBlock[0] == 5578 && hRBlock[3] == 1 && hRBlock[2] >= 250);
				m_ktsppscm.m_bIs5578_E = m_bIs5578_E = (hRBlock[0] == 5578 && kktVersions.Contains(hRBlock[3]) && hRBlock[2] >= 250);
				foreach (C55xxBlock block in m_55xxHRBlocks)
				{
					// Blocks persist between runs, so their data is emptied before the items
					// refill it.
					block.data = Array.Empty<ushort>();
					block.modified = Array.Empty<byte>();
					block.timeStamp = CPerformanceCounter.getAbsoluteMS();
				}
				foreach (C55xxBlock block in m_55xxCoilsBlocks)
				{
					block.data = Array.Empty<ushort>();
					block.modified = Array.Empty<byte>();
					block.timeStamp = CPerformanceCounter.getAbsoluteMS();
				}
				int nCount = 0;
				foreach (CReadWriteParameter rwParam in m_ParameterList)
				{
					nCount++;
					m_ktsppscm.m_Logger.Log("writeParametersToDeviceAsync : current Item:" + rwParam.id, (int)CLogger.KMessageAboveLevel.LevelDebug);
					m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync: writeParametersToDeviceAsync : current Item:" + rwParam.id +  " ..... " + nCount.ToString() + " from " + m_ParameterList.Count.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);

					// Id "0" is marked Ok without touching the device or the cache, and counts as
					// done.
					if (rwParam.id == "0") // skip this item .... 
					{
						rwParam.data = "";
						rwParam.errorEnum = RWParameterErrorEnum.Ok;
						rwParam.errorText = null;
						rwParam.timeStamp = CPerformanceCounter.getAbsoluteMS();

						m_nToDoCount--;
						continue;
					}
					// A cancel from the progress delegate ends this first loop, but the items
					// cached so far are still written below.
					if (!onProgress(m_progressDelegate))
						break;

					try
					{
						// m_xmlDBase is locked per parameter for the lookup and item creation;
						// finally releases it even when a continue leaves the try.
						System.Threading.Monitor.Enter(m_ktsppscm.m_xmlDBase);
						CKTCommItem cKTCommItem;
						if (!m_KTCommItems.TryGetValue(rwParam.id, out cKTCommItem))
						{
							DB_ENTRY dBentry = new DB_ENTRY();
							// An id that does not parse leaves iID at 0, which is then looked up
							// like any other id.
							Int32.TryParse(rwParam.id.Trim(), out int iID);
							bool bOpen = m_ktsppscm.m_xmlDBase.XMLGetItemData(iID, ref dBentry);
							// XMLGetItemData returns false when no document is loaded or the ID
							// has no row.
							if (!bOpen)
							{
								// This path leaves m_nToDoCount unchanged and the item uncached;
								// the reset to 0 at the end of the run still makes finished()
								// true.
								rwParam.errorEnum = RWParameterErrorEnum.WriteFailed;
								rwParam.errorText = "Elemennt not found";
								rwParam.timeStamp = CPerformanceCounter.getAbsoluteMS();
								continue;
							}
							// Actions whose name starts with "UhrzeitDatum" bypass OkToWrite. A
							// refused item is not cached and is reported NotAvailable in online
							// mode and Ok offline.
							if (!OkToWrite(dBentry) && !m_strActionName.StartsWith("UhrzeitDatum"))
							{
								m_ktsppscm.m_Logger.Log("writeParametersToDeviceAsync : will not write Item:" + rwParam.id, (int)CLogger.KMessageAboveLevel.LevelDebug);
								m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : will not write Item:" + rwParam.id, (int)CLogger.KMessageAboveLevel.LevelDebug);
								rwParam.data = "";
								if (m_ktsppscm.m_bOnlineMode)
								{
									rwParam.errorEnum = RWParameterErrorEnum.NotAvailable;
								}
								else
								{
									rwParam.errorEnum = RWParameterErrorEnum.Ok;
								}
								rwParam.errorText = null;
								rwParam.timeStamp = CPerformanceCounter.getAbsoluteMS();
								m_nToDoCount--;
								continue;
							}

							m_ktsppscm.m_Logger.Log("writeParametersToDeviceAsync : will write Item:" + rwParam.id, (int)CLogger.KMessageAboveLevel.LevelDebug);
							m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : will write Item:" + rwParam.id, (int)CLogger.KMessageAboveLevel.LevelDebug);
							// A new item gets the version registers read above, then joins the HR
							// blocks if m_MDBtype is HR and the coil blocks for any other type.
							cKTCommItem = new CKTCommItem(m_ktsppscm.m_xmlDBase.m_strTopic, m_ktsppscm.m_Logger, m_ktsppscm.m_bOnlineMode);
							cKTCommItem.m_version = hRBlock[2];
							cKTCommItem.m_hwversion = hRBlock[3];
							cKTCommItem.initialize(dBentry, rwParam.id);
							m_KTCommItems.Add(rwParam.id, cKTCommItem);

							if (cKTCommItem.m_MDBtype == MDBTYPE.HR)
							{
								cKTCommItem.m_strValue = rwParam.data;
								cKTCommItem.AddRegistersToBlocks(ref m_55xxHRBlocks);
							}
							else // all bit types!!
							{
								cKTCommItem.m_strValue = rwParam.data;
								cKTCommItem.AddRegistersToBlocks(ref m_55xxCoilsBlocks);
							}
						}
						else
						{
							m_ktsppscm.m_Logger.Log("writeParametersToDeviceAsync : already there in items map item:" + cKTCommItem.m_strID, (int)CLogger.KMessageAboveLevel.LevelDebug);
							m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : already there in items map item:" + cKTCommItem.m_strID, (int)CLogger.KMessageAboveLevel.LevelDebug);
							cKTCommItem.m_strValue = rwParam.data;
						}
					}
					finally
					{
						System.Threading.Monitor.Exit(m_ktsppscm.m_xmlDBase);
					}
					Thread.Sleep(0);			//VS2005 need
				}
				m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : before second loop", (int)CLogger.KMessageAboveLevel.LevelDebug);

				foreach (KeyValuePair<string, CKTCommItem> item in m_KTCommItems)
				{
					// Items are read from the device first when the firmware version is at least
					// 185 or the item asks for it, e.g. version 190 reads every item, version 150
					// only the flagged ones.
					if ((hRBlock[2] >= 185) || item.Value.m_bMustReadBeforeWrite)
					{
						item.Value.ReadData(true);
					}
					try {
						item.Value.AddDataToBlocks();
					} 
					catch (Exception e) {
						MessageBox.Show(e.Message);
					}
					Thread.Sleep(0);			//VS2005 need
				}
				m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : after second loop", (int)CLogger.KMessageAboveLevel.LevelDebug);
				m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : before third loop", (int)CLogger.KMessageAboveLevel.LevelDebug);
				//set the synch Timestamp after all blocks are build so that the decision of keeping modified data can be made
				foreach (KeyValuePair<string, CKTCommItem> item in m_KTCommItems)
				{
					item.Value.ResetTimeStamps();
					Thread.Sleep(0);			//VS2005 need
				}
				m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : after third loop", (int)CLogger.KMessageAboveLevel.LevelDebug);
				foreach (C55xxBlock block in m_55xxHRBlocks)
				{
					m_ktsppscm.m_Logger.Log("HR Block start=" + block.nStart.ToString() + "  end=" + block.nEnd.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
					Thread.Sleep(0);			//VS2005 need
				}
				foreach (C55xxBlock block in m_55xxCoilsBlocks)
				{
					m_ktsppscm.m_Logger.Log("Coil Block start=" + block.nStart.ToString() + "  end=" + block.nEnd.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
					Thread.Sleep(0);			//VS2005 need
				}
				m_ktsppscm.m_Logger.Log("CWriteThread::writeParametersToDeviceAsync : leaving function", (int)CLogger.KMessageAboveLevel.LevelDebug);
				m_ktsppscm.m_Logger.Log("CWriteThread::threadMain m_listLock aquired", (int)CLogger.KMessageAboveLevel.LevelDebug);
				// When the cache is empty, e.g. every id was "0", refused or missing, the run ends
				// before any unlock writes.
				if (m_KTCommItems.Count == 0)
				{
					m_ktsppscm.m_Logger.Log("CWriteThread::threadMain m_listLock aquired but nothing to write returning", (int)CLogger.KMessageAboveLevel.LevelDebug);
					m_ParameterList.Clear();
					m_nToDoCount = 0;
					return;
				}
				// Dereferenzieren erlaubt:
				WriteModemAccess();
				WriteAccessPermission();
				if (m_version > 120)
				{    //Because of tc set in new win 7 firmwares must more then 120
					if ((m_bIs5578_E || m_bIs5578_2) && !m_ktsppscm.m_bOnlineMode)
						WriteAccessPermission67(); // only allowed in offline mode
					else
						WriteAccessPermission66();
				}
				// nToWrite counts all cached items, including any left from earlier runs, so the
				// closing step follows the last cached item, not the last staged parameter.
				int nToWrite = m_KTCommItems.Count;
				int nWritten = 0;
				m_ktsppscm.m_Logger.Log("CWriteThread::threadMain will write a total of " + nToWrite.ToString() + " items", (int)CLogger.KMessageAboveLevel.LevelDebug);
				foreach (KeyValuePair<string, CKTCommItem> item in m_KTCommItems)
				{
					nWritten++;
					m_ktsppscm.m_Logger.Log("CKTSPPSCM2::CWriteThread : write Data loop current item : " + item.Value.m_strID, (int)CLogger.KMessageAboveLevel.LevelDebug);
					m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + "  " + nWritten.ToString() + " from " + m_KTCommItems.Count.ToString(), (int)CLogger.KMessageAboveLevel.LevelDebug);
					string strErrorMessage;
					// preCommandAction runs before every item. On failure the item is not written,
					// nRes becomes kError, and the loop stops after the closing check below.
					RWParameterErrorEnum PreActionError = m_ktsppscm.preCommandAction(out strErrorMessage);
					if (PreActionError != RWParameterErrorEnum.Ok)
					{
						CReadWriteParameter rwItem = m_ParameterList.Find(c => c.id == item.Value.m_strID);
						nRes = (int)CWriteThread.Eresult.kError;
						if (rwItem != null)
						{
							rwItem.errorEnum = PreActionError;
							rwItem.errorText = strErrorMessage;
							rwItem.timeStamp = CPerformanceCounter.getAbsoluteMS();
						}
					}
					else
					{
						if (item.Value.m_type == DataType.CoilByte)
						{
							nRes = item.Value.WriteData(true);
						}
						else
						{
							nRes = item.Value.WriteData(false);
						}
					}
					// The closing step runs once, on the last item and before the nRes check, so
					// it also runs when that item failed. Offline 5578 variants send the 69
					// command, and nRC is 0 only if its two results sum to 2. Other offline
					// devices call WriteItemWithCheckSum and take nRC from KTCommPIResetRegler.
					// Online mode calls WriteItemWithCheckSum and sets m_bResetRegler on
					// m_ktsppscm.
					if (nWritten == nToWrite)
					{
						m_ktsppscm.m_Logger.Log("Calling WriteItemWithCheckSum and then reseting", (int)CLogger.KMessageAboveLevel.LevelDebug);
						if (!m_ktsppscm.m_bOnlineMode)
						{
							if (m_bIs5578_E || m_bIs5578_2)
							{
								nRC = WriteAccessPermission69() == 2 ? 0 : 1;
							}
							else
							{
								WriteItemWithCheckSum();
								nRC = CKTCommPInvoke.KTCommPIResetRegler();
							}
						}
						else
						{
							WriteItemWithCheckSum();
							m_ktsppscm.m_bResetRegler = true;
							item.Value.ResetTimeStamps();
						}
						m_ktsppscm.m_Logger.Log("after reseting", (int)CLogger.KMessageAboveLevel.LevelDebug);
					}

					m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + "  after WriteDta ", (int)CLogger.KMessageAboveLevel.LevelDebug);
					// The first failed item ends the loop; the error pass below gives later items
					// their status.
					if (nRes != (int)CWriteThread.Eresult.kOK)
					{
						break;
					}
					m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + "  before time stamping", (int)CLogger.KMessageAboveLevel.LevelDebug);
					try
					{
						CReadWriteParameter rwItem = m_ParameterList.Find(c => c.id == item.Value.m_strID);
						if (rwItem != null)
						{
							if (nRes == (int)CWriteThread.Eresult.kOK)
							{
								rwItem.errorEnum = RWParameterErrorEnum.Ok;
								rwItem.errorText = null;
								rwItem.timeStamp = CPerformanceCounter.getAbsoluteMS();
							}
							else
							{
								rwItem.errorEnum = RWParameterErrorEnum.WriteFailed;
								rwItem.errorText = null;
								rwItem.timeStamp = CPerformanceCounter.getAbsoluteMS();
							}
							m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + "  before adding to doneList", (int)CLogger.KMessageAboveLevel.LevelDebug);
							m_DoneList.Add(item.Value.m_strID);
							m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + " after adding to doneList", (int)CLogger.KMessageAboveLevel.LevelDebug);
						}
					}
					catch (Exception)
					{
					}
					// Polls the stop event without waiting; a set event ends the loop after the
					// current item.
					m_bStop = m_StopEvent.WaitOne(0);
					if (m_bStop)
					{
						m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + " m_bStop is true gonna break", (int)CLogger.KMessageAboveLevel.LevelDebug);
						break;
					}
					m_ktsppscm.m_Logger.Log("CWriteThread::: write Data loop current item : " + item.Value.m_strID + "  befor loop end ", (int)CLogger.KMessageAboveLevel.LevelDebug);
				}

				// After an error, a stop or a failed closing step, every item gets a status. Items
				// written without error report OK only if the closing step ran and succeeded.
				if ((nRes != (int)CWriteThread.Eresult.kOK) || m_bStop || (nRC != 0))
				{
					foreach (KeyValuePair<string, CKTCommItem> item in m_KTCommItems)
					{
						CReadWriteParameter rwItem = m_ParameterList.Find(c => c.id == item.Value.m_strID);
						if (rwItem != null)
						{
							if (item.Value.m_bWritten && item.Value.m_nWriteError == (int)CWriteThread.Eresult.kOK)
							{
								// Example: all items reached and nRC 0, with m_bStop set on the
								// last item, gives written items Ok; nRC 1 gives every item
								// WriteFailed.
								rwItem.errorEnum = (nRC == 0 && nWritten == nToWrite) ? RWParameterErrorEnum.Ok : RWParameterErrorEnum.WriteFailed;
								rwItem.errorText = null;
								rwItem.timeStamp = CPerformanceCounter.getAbsoluteMS();
							}
							else
							{
								rwItem.errorEnum = RWParameterErrorEnum.WriteFailed;
								rwItem.errorText = null;
								rwItem.timeStamp = CPerformanceCounter.getAbsoluteMS();
							}
							m_DoneList.Add(item.Value.m_strID);
						}
					}
				}
				if (!m_bStop)
				{
					m_ktsppscm.m_Logger.Log("CKTSPPSCM2::CWriteThread before last waitOne", (int)CLogger.KMessageAboveLevel.LevelDebug);
					m_bStop = m_StopEvent.WaitOne(0);
					m_ktsppscm.m_Logger.Log("CKTSPPSCM2::CWriteThread after last waitOne", (int)CLogger.KMessageAboveLevel.LevelDebug);
				}
				// Only ids that matched a parameter were added to m_DoneList; other cached items
				// stay and are written again on the next run.
				foreach (string strName in m_DoneList)
				{
					m_KTCommItems.Remove(strName);
				}
				m_ParameterList.Clear();
				m_nToDoCount = 0;
			}
		}
		/// <summary>
		/// A null delegate never cancels; otherwise the delegate gets fresh args carrying the
		/// action name, and a cancel it sets returns false.
		/// </summary>
		protected virtual bool onProgress(ProgressDelegate a_progessDelegate)
		{
			if (a_progessDelegate == null)
				return true;

			CProgressEventArgs args = new CProgressEventArgs();
			args.actionName = m_strActionName;
			a_progessDelegate(this, args);
			if (args.cancel)
				m_ktsppscm.m_Logger.Log("KTSSPSCM2::onProgress() canceld by onProgress-Event.", (int)CLogger.KMessageAboveLevel.LevelDebug);
			return !args.cancel;
		}
	}
}
