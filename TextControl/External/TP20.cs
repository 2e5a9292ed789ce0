/*
 * Wraps exports of the native TP20GLOF.DLL so managed code can read values, the command line and
 * printing registration from it. The library is loaded on first use into one static handle that
 * every wrapper shares. Each public wrapper calls Initialize, looks up its export by name, binds
 * it to a StdCall delegate and calls it, returning the out value or the buffer text. Deinitialize
 * frees the library and clears the handle, so the next wrapper call loads it again. The export
 * lookup and delegate creation repeat on every call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace TextControl.External
{
    public static class TP20
    {

        /// <summary>
        /// Module handle of TP20GLOF.DLL; IntPtr.Zero means not loaded, and Initialize and
        /// Deinitialize use it as the loaded flag.
        /// </summary>
        static IntPtr glofHandle = IntPtr.Zero;
        
        /// <summary>
        /// Native text is marshalled as an ANSI string into the caller's StringBuilder, and length
        /// tells the export how many characters the buffer holds.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_LoadCmdLine([Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder value, int length, out int moduleMask, bool clear);
        /// <summary>
        /// Takes a window handle and a flag and returns a pointer-sized value that
        /// KPD_RegisterPrinting hands back unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate IntPtr _KPD_RegisterPrinting(IntPtr hWnd, bool register);

        /// <summary>
        /// Loads the library only while the handle is zero, so repeated calls do nothing; on
        /// failure the handle stays zero and the next call tries again.
        /// </summary>
        public static void Initialize()
        {
            if (glofHandle == IntPtr.Zero)
            {
                glofHandle = Windows.LoadLibrary("TP20GLOF.DLL");
                if (glofHandle == IntPtr.Zero)
                    throw new Exception("Fehler beim Laden der TP20GLOF.DLL: " + Marshal.GetLastWin32Error().ToString());
            }
        }

        /// <summary>
        /// Does nothing when the library is not loaded; resetting the handle to zero lets
        /// Initialize load it again later.
        /// </summary>
        public static void Deinitialize()
        {
            if (glofHandle != IntPtr.Zero)
            {
                Windows.FreeLibrary(glofHandle);
                glofHandle = IntPtr.Zero;
            }
        }

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_szLoadData(int index, [Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder value, int length);

        /// <summary>
        /// Reads the text item at index from the library into a 1024-character buffer and returns
        /// it.
        /// </summary>
        public static string KPD_szLoadData(int index)
        {
            StringBuilder sb = new StringBuilder();
            // The marshaller sizes the native buffer from this capacity, which must match the 1024
            // passed as length below.
            sb.EnsureCapacity(1024);

            // Must run before GetProcAddress so that glofHandle is no longer zero.
            Initialize();

            IntPtr addressOfFunctionToCall = Windows.GetProcAddress(glofHandle, "KPD_szLoadData");
            if (addressOfFunctionToCall == IntPtr.Zero)
                throw new Exception("Failed to load procedure KPD_szLoadData with error: " + Marshal.GetLastWin32Error().ToString());
            // Turns the raw export address into a callable delegate with the StdCall signature
            // declared above.
            _KPD_szLoadData fn = (_KPD_szLoadData)(Marshal.GetDelegateForFunctionPointer(addressOfFunctionToCall, typeof(_KPD_szLoadData)) as _KPD_szLoadData);
            
            bool intValue = fn(index, sb, 1024);

            return sb.ToString();
        }

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_lLoadData(int index, out Int32 value);

        /// <summary>
        /// Reads the integer item at index through the export's out parameter.
        /// </summary>
        public static int KPD_lLoadData(int index)
        {
            // i starts at -1, and that value is returned if the export does not write it.
            Int32 i = -1;

            Initialize();

            IntPtr addressOfFunctionToCall = Windows.GetProcAddress(glofHandle, "KPD_lLoadData");
            if (addressOfFunctionToCall == IntPtr.Zero)
                throw new Exception("Failed to load procedure KPD_lLoadData with error: " + Marshal.GetLastWin32Error().ToString());
            _KPD_lLoadData fn = (_KPD_lLoadData)(Marshal.GetDelegateForFunctionPointer(addressOfFunctionToCall, typeof(_KPD_lLoadData)) as _KPD_lLoadData);

            bool intValue = fn(index, out i);
            
            return i;
        }


        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_dLoadData(int index, out double value);

        /// <summary>
        /// Same pattern as KPD_lLoadData, but for a double, starting at -1.0.
        /// </summary>
        public static double KPD_dLoadData(int index)
        {
            double i = -1.0;

            Initialize();

            IntPtr addressOfFunctionToCall = Windows.GetProcAddress(glofHandle, "KPD_dLoadData");
            if (addressOfFunctionToCall == IntPtr.Zero)
                throw new Exception("Failed to load procedure KPD_dLoadData with error: " + Marshal.GetLastWin32Error().ToString());
            _KPD_dLoadData fn = (_KPD_dLoadData)(Marshal.GetDelegateForFunctionPointer(addressOfFunctionToCall, typeof(_KPD_dLoadData)) as _KPD_dLoadData);

            bool intValue = fn(index, out i);
            
            return i;
        }
        
        /// <summary>
        /// Fetches the command line text into a 1024-character buffer and passes clear through to
        /// the export; only the text is returned, and the module mask the export reports is
        /// dropped.
        /// </summary>
        public static string KPD_LoadCmdLine(bool clear)
        {
            StringBuilder sb = new StringBuilder();
            int mask=0;
            sb.EnsureCapacity(1024);

            Initialize();

            IntPtr addressOfFunctionToCall = Windows.GetProcAddress(glofHandle, "KPD_LoadCmdLine");
            if (addressOfFunctionToCall == IntPtr.Zero)
                throw new Exception("Failed to load procedure KPD_LoadCmdLine with error: " + Marshal.GetLastWin32Error().ToString());
            _KPD_LoadCmdLine fn = (_KPD_LoadCmdLine)(Marshal.GetDelegateForFunctionPointer(addressOfFunctionToCall, typeof(_KPD_LoadCmdLine)) as _KPD_LoadCmdLine);

            bool intValue = fn(sb, 1024, out mask, clear);

            return sb.ToString();
        }

        /// <summary>
        /// Forwards the window handle and the register flag to the export and returns its
        /// pointer-sized result as is.
        /// </summary>
        public static IntPtr KPD_RegisterPrinting(IntPtr hWnd, bool register)
        {

            Initialize();

            IntPtr addressOfFunctionToCall = Windows.GetProcAddress(glofHandle, "KPD_RegisterPrinting");
            if (addressOfFunctionToCall == IntPtr.Zero)
                throw new Exception("Failed to load procedure KPD_RegisterPrinting with error: " + Marshal.GetLastWin32Error().ToString());
            _KPD_RegisterPrinting fn = (_KPD_RegisterPrinting)(Marshal.GetDelegateForFunctionPointer(addressOfFunctionToCall, typeof(_KPD_RegisterPrinting)) as _KPD_RegisterPrinting);

            IntPtr ret = fn(hWnd, register);

            return ret;
        }
    }
}
