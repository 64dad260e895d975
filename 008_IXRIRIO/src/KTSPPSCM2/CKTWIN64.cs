/*
 * Declares the same entry points and signatures as CKTWIN32 against KTCommPIx64.dll, for use in a
 * 64-bit process. The library is loaded on the first call. Loading a DLL whose bitness does not
 * match the process fails with BadImageFormatException.
 */
using System;
using System.Runtime.InteropServices;

namespace IXRIRIO.KTSPPSCM2 {
	class CKTWIN64 {
		#region DLL import declaration
		/// <summary>
		/// On x64 Windows there is a single calling convention, so the split between the default
		/// and Cdecl seen in these declarations has no effect here.
		/// </summary>
		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIConnectToDevice", CharSet = CharSet.Unicode)]
		public static extern int KTCommPIConnectToDevice();

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIIsDeviceConnected", CharSet = CharSet.Unicode)]
		public static extern Boolean KTCommPIIsDeviceConnected();

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIDisconnectFromDevice", CharSet = CharSet.Unicode)]
		public static extern void KTCommPIDisconnectFromDevice();

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommSetCommunicationParameter", CharSet = CharSet.Unicode)]
		public static extern void KTCommSetCommunicationParameter(string a_strParameterName, string a_strParameterValue);

		/// <summary>
		/// The UInt16 array is pinned and passed as a pointer, so native writes land in it; it must
		/// hold at least length elements.
		/// </summary>
		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIReadHRBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int KTCommPIReadHRBlock(UInt32 nStartHR, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIReadCoilBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int KTCommPIReadCoilBlock(UInt32 nStartCoil, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIWriteHRBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int KTCommPIWriteHRBlock(UInt32 nStartHR, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIWriteCoilBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int KTCommPIWriteCoilBlock(UInt32 nStartCoil, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

		[DllImport("KTCommPIx64.dll", EntryPoint = "KTCommPIResetRegler", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int KTCommPIResetRegler();

		#endregion
		#region End of the CKTWIN64 class definition

	}
	#endregion
}
