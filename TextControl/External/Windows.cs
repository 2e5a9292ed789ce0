/*
 * Declares the kernel32 calls that load a native library, find an exported function in it and
 * release it.
 */
using System;
using System.Runtime.InteropServices;

namespace TextControl.External
{
	/// <summary>
	/// Loading of native libraries (kernel32). Errors are left in Marshal.GetLastWin32Error.
	/// </summary>
	public static class Windows
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibrary(string fileName);

		/// <summary>
		/// GetProcAddress takes ANSI names only, so the name is marshalled as ANSI with no A/W
		/// suffix search.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr GetProcAddress(IntPtr module, string procName);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(IntPtr module);
	}
}
