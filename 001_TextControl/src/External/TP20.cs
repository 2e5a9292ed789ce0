/*
 * Binds a native library on demand and calls its exported functions through delegates built from
 * their addresses at runtime. Every public wrapper first calls Initialize, which loads the library
 * once and keeps its module handle in a static field shared by all wrappers. Deinitialize frees
 * the library and resets that handle, so a later wrapper call loads it again. Each wrapper looks
 * up its export by name, turns the address into a stdcall delegate, calls it and hands back what
 * the native side wrote. A missing library or export raises an exception carrying the Win32 error
 * code.
 */
using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using TextControl.UI;
using TXTextControl;

namespace TextControl.External
{
    class Global
    {
        public static readonly String ENCODING = "Windows-1252";
    }

    /// <summary>
    /// API class for loading data from TP20.
    /// </summary>
    public static class TP20
    {
        /// <summary>
        /// Module handle of the loaded library; IntPtr.Zero means not loaded, and every wrapper
        /// tests it through Initialize.
        /// </summary>
        private static IntPtr glofHandle = IntPtr.Zero;

        /// <summary>
        /// Call to dynamicly bind external function.
        /// </summary>
        public static void Initialize()
        {
            // Loading only happens while no handle is held, so repeated calls from the wrappers
            // cost just this comparison.
            if (glofHandle == IntPtr.Zero)
            {
                glofHandle = Windows.LoadLibrary("TP20GLOF.DLL");
                if (glofHandle == IntPtr.Zero)
                {
                    throw new Exception("Fehler beim Laden der TP20GLOF.DLL: " +
                               Marshal.GetLastWin32Error());
                }
            }
        }

        /// <summary>
        /// Call to clear memory of external dll.
        /// </summary>
        public static void Deinitialize()
        {
            if (glofHandle != IntPtr.Zero)
            {
                // The handle is reset after freeing so the next wrapper call reloads the library
                // rather than reusing a freed handle.
                Windows.FreeLibrary(glofHandle);
                glofHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Native signature: the index selects the value, and the ANSI text is written into a
        /// caller buffer whose capacity is passed as length; the bool result is not read by the
        /// wrapper.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_szLoadData(Int32 index,
        [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder value, Int32 length);
        /// <summary>
        /// Method for calling external function.
        /// </summary>
        /// <param name="index">Data index for loading</param>
        /// <returns>Returned data string value</returns>
        public static string KPD_szLoadData(Int32 index)
        {
            StringBuilder value = new StringBuilder();
            // This capacity has to match the 1024 passed as length below, because that number
            // tells the native code how many characters it may write into the buffer.
            value.EnsureCapacity(1024);

            Initialize();
            // The export is looked up again on every call, so each call pays for a GetProcAddress
            // and a new delegate.
            IntPtr procAddress = Windows.GetProcAddress(glofHandle, "KPD_szLoadData");
            if (procAddress == IntPtr.Zero)
            {
                throw new Exception("Failed to load procedure KPD_szLoadData with error: " +
                                               Marshal.GetLastWin32Error());
            }

            _KPD_szLoadData procedureAsFunction = (Marshal.GetDelegateForFunctionPointer(
                                                  procAddress, typeof(_KPD_szLoadData))
                                                  as _KPD_szLoadData);
            procedureAsFunction(index, value, 1024);

            // Returns whatever text the native code left in the buffer, regardless of the bool the
            // call returned.
            return value.ToString();
        }

        /// <summary>
        /// Same calling pattern as the string loader, but the value comes back through an out
        /// parameter instead of a buffer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_lLoadData(Int32 index,
        [Out] out Int32 value);
        /// <summary>
        /// Method for calling external function.
        /// </summary>
        /// <param name="index">Data index for loading</param>
        /// <returns>Returned data Int32 value</returns>
        public static Int32 KPD_lLoadData(Int32 index)
        {
            // The -1 start value is replaced by the out argument after the call, so callers cannot
            // treat -1 as a failure marker.
            Int32 value = -1;
            Initialize();
            IntPtr procAddress = Windows.GetProcAddress(glofHandle, "KPD_lLoadData");
            if (procAddress == IntPtr.Zero)
            {
                throw new Exception("Failed to load procedure KPD_lLoadData with error: " +
                                               Marshal.GetLastWin32Error());
            }

            _KPD_lLoadData procedureAsFunction = (Marshal.GetDelegateForFunctionPointer(
                                                  procAddress, typeof(_KPD_lLoadData))
                                                  as _KPD_lLoadData);
            procedureAsFunction(index, out value);

            return value;
        }

        /// <summary>
        /// Double variant of the loader; like the integer one, its -1 start value is replaced by
        /// the out argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_dLoadData(Int32 index, [Out] out double value);
        /// <summary>
        /// Method for calling external function.
        /// </summary>
        /// <param name="index">Data index for loading</param>
        /// <returns>Returned data double value</returns>
        public static double KPD_dLoadData(Int32 index)
        {
            double value = -1;
            Initialize();
            IntPtr procAddress = Windows.GetProcAddress(glofHandle, "KPD_dLoadData");
            if (procAddress == IntPtr.Zero)
            {
                throw new Exception("Failed to load procedure KPD_dLoadData with error: " +
                                               Marshal.GetLastWin32Error());
            }

            _KPD_dLoadData procedureAsFunction = (Marshal.GetDelegateForFunctionPointer(
                                                  procAddress, typeof(_KPD_dLoadData))
                                                  as _KPD_dLoadData);
            procedureAsFunction(index, out value);

            return value;
        }

        /// <summary>
        /// Native signature writes text into a 1024-character buffer, reports a module mask through
        /// an out parameter and takes a clear flag.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool _KPD_LoadCmdLine(
        [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder value, Int32 length, out Int32 moduleMask, bool clear);
        /// <summary>
        /// Method for calling external function.
        /// </summary>
        /// <param name="clear">Clear flag passed to the external function</param>
        /// <returns>Returned data string value</returns>
        public static string KPD_LoadCmdLine(bool clear)
        {
            StringBuilder value = new StringBuilder();
            // Receives the module mask from the native call; the wrapper discards it and returns
            // only the text.
            Int32 moduleMask = 0;
            value.EnsureCapacity(1024);

            Initialize();
            IntPtr procAddress = Windows.GetProcAddress(glofHandle, "KPD_LoadCmdLine");
            if (procAddress == IntPtr.Zero)
            {
                throw new Exception("Failed to load procedure KPD_LoadCmdLine with error: " +
                                               Marshal.GetLastWin32Error());
            }

            _KPD_LoadCmdLine procedureAsFunction = (Marshal.GetDelegateForFunctionPointer(
                                                  procAddress, typeof(_KPD_LoadCmdLine))
                                                  as _KPD_LoadCmdLine);
            procedureAsFunction(value, 1024, out moduleMask, clear);

            return value.ToString();
        }

        /// <summary>
        /// Native signature takes a window handle and a register flag and returns a handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate IntPtr _KPD_RegisterPrinting(IntPtr hWnd, bool register);
        /// <summary>
        /// Method for calling external function.
        /// </summary>
        /// <param name="hWnd">Window handle</param>
        /// <param name="register">Register or unregister printing</param>
        /// <returns>Returned handle value</returns>
        public static IntPtr KPD_RegisterPrinting(IntPtr hWnd, bool register)
        {
            Initialize();
            IntPtr procAddress = Windows.GetProcAddress(glofHandle, "KPD_RegisterPrinting");
            if (procAddress == IntPtr.Zero)
            {
                throw new Exception("Failed to load procedure KPD_RegisterPrinting with error: " +
                                               Marshal.GetLastWin32Error());
            }

            _KPD_RegisterPrinting procedureAsFunction = (Marshal.GetDelegateForFunctionPointer(
                                                  procAddress, typeof(_KPD_RegisterPrinting))
                                                  as _KPD_RegisterPrinting);
            // The window handle and flag are passed straight through, and the native result is
            // returned unchanged.
            IntPtr result = procedureAsFunction(hWnd, register);

            return result;
        }
    }
}
