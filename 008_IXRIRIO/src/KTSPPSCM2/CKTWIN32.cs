/*
 * Declares the entry points of the 32-bit native library KTCommPIx32.dll as static methods:
 * connect, query the connection, disconnect, set a named communication parameter, read and write
 * HR or coil blocks, and reset. The class holds no state, and each call goes straight to the DLL,
 * which is loaded on first use.
 */
using System;
using System.Runtime.InteropServices;

namespace IXRIRIO.KTSPPSCM2
{
    class CKTWIN32
    {
        #region DLL import declaration
        /// <summary>
        /// These four declarations give no CallingConvention, so they use the platform default,
        /// StdCall on 32-bit Windows. The block and reset functions below declare Cdecl, and each
        /// choice must match the DLL's export.
        /// </summary>
        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIConnectToDevice", CharSet = CharSet.Unicode)]
        public static extern int KTCommPIConnectToDevice();

        /// <summary>
        /// The Boolean return is marshaled by default as a 4-byte Win32 BOOL, where any nonzero
        /// value means true.
        /// </summary>
        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIIsDeviceConnected", CharSet = CharSet.Unicode)]
        public static extern Boolean KTCommPIIsDeviceConnected();

        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIDisconnectFromDevice", CharSet = CharSet.Unicode)]
        public static extern void KTCommPIDisconnectFromDevice();

        /// <summary>
        /// CharSet.Unicode passes both strings as UTF-16 pointers.
        /// </summary>
        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommSetCommunicationParameter", CharSet = CharSet.Unicode)]
        public static extern void KTCommSetCommunicationParameter(string a_strParameterName, string a_strParameterValue);

        /// <summary>
        /// The UInt16 array is pinned and passed as a pointer to its first element, so values the
        /// native side writes show up in it. data must hold at least length elements, and the int
        /// result is the native status.
        /// </summary>
        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIReadHRBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int KTCommPIReadHRBlock(UInt32 nStartHR, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIReadCoilBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int KTCommPIReadCoilBlock(UInt32 nStartCoil, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIWriteHRBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int KTCommPIWriteHRBlock(UInt32 nStartHR, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIWriteCoilBlock", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int KTCommPIWriteCoilBlock(UInt32 nStartCoil, UInt32 length, [MarshalAs(UnmanagedType.LPArray)] UInt16[] data);

        [DllImport("KTCommPIx32.dll", EntryPoint = "KTCommPIResetRegler", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int KTCommPIResetRegler();

        #endregion
        
        #region End of the CKTWIN32 class definition

    }
    #endregion
}
