using System;

namespace IXRIRIO.KTSPPSCM2
{
	/// <summary>
	/// Static facade over the native library that selects the 32- or 64-bit wrapper. Every call is
	/// serialized on one lock, so register operations from different threads never interleave.
	/// </summary>
	class CKTCommPInvoke
	{
		// Caller ==> CKTCommPInvoke ==>(wrapper) CKTWIN32 / CKTWIN64 ==> KTComm.dll

		// Cached result of IsWin64()
		static bool? bIsWin64 = null;

		// Object for locking in methods
		static private object m_lock = new Object();

		//! <summary> (method) Checks if the process is a x64 process
		//! </summary>
		static bool IsWin64()
		{
			lock (m_lock)
			{
				// If variable equal 'null'
				if (bIsWin64.HasValue == false)
					// It equal true if the process is a x64 process
					bIsWin64 = Environment.Is64BitProcess;

				return bIsWin64.Value;
			}
		}
		//! <summary> (method) Establishes a connection to the selected device
		//! </summary>
		static public int KTCommPIConnectToDevice()
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIConnectToDevice();
				else
					return CKTWIN32.KTCommPIConnectToDevice();
			}
		}
		//! <summary> (method) Tests the connection
		//! </summary>
		static public bool KTCommPIIsDeviceConnected()
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIIsDeviceConnected();
				else
					return CKTWIN32.KTCommPIIsDeviceConnected();

			}
		}
		//! <summary> (method) Closes the connection to the device
		//! </summary>
		static public void KTCommPIDisconnectFromDevice()
		{
			lock (m_lock)
			{
				if (IsWin64())
					CKTWIN64.KTCommPIDisconnectFromDevice();
				else
					CKTWIN32.KTCommPIDisconnectFromDevice();
			}
		}
		//! <summary> (method) Sets timeout & number of trials parameters
		//! </summary>
		static public void KTCommSetCommParameter(string a_strParameterName, string a_strParameterValue)
		{
			lock (m_lock)
			{
				if (IsWin64())
					CKTWIN64.KTCommSetCommunicationParameter(a_strParameterName, a_strParameterValue);
				else
					CKTWIN32.KTCommSetCommunicationParameter(a_strParameterName, a_strParameterValue);
			}
		}
		//! <summary> Read data from the the holding registry
		//! </summary>
		static public int KTCommPIReadHRBlock(uint nStartHR, uint length, ushort[] data)
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIReadHRBlock(nStartHR, length, data);
				else
					return CKTWIN32.KTCommPIReadHRBlock(nStartHR, length, data);
			}
		}
		//! <summary> Read data from the the holding registry as coils
		//! </summary>
		static public int KTCommPIReadCoilBlock(uint nStartCoil, uint length, ushort[] data)
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIReadCoilBlock(nStartCoil, length, data);
				else
					return CKTWIN32.KTCommPIReadCoilBlock(nStartCoil, length, data);
			}
		}
		//! <summary> Write data to the the holding registry
		//! </summary>
		static public int KTCommPIWriteHRBlock(uint nStartHR, uint length, ushort[] data)
		{
			// data must hold at least length values. The native call reads from it directly.
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIWriteHRBlock(nStartHR, length, data);
				else
					return CKTWIN32.KTCommPIWriteHRBlock(nStartHR, length, data);
			}
		}
		//! <summary> Write data to the the holding registry as coils
		//! </summary>
		static public int KTCommPIWriteCoilBlock(uint nStartCoil, uint length, ushort[] data)
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIWriteCoilBlock(nStartCoil, length, data);
				else
					return CKTWIN32.KTCommPIWriteCoilBlock(nStartCoil, length, data);
			}
		}
		//! <summary> Write restart command to the controller ( starts the controller )
		//! </summary>
		static public int KTCommPIResetRegler()
		{
			lock (m_lock)
			{
				if (IsWin64())
					return CKTWIN64.KTCommPIResetRegler();
				else
					return CKTWIN32.KTCommPIResetRegler();
			}
		}
	}
}
