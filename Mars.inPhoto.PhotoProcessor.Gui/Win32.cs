using System;
using System.Runtime.InteropServices;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public class Win32
	{
		private const int SW_SHOW = 5;
		/// <summary>
		/// The value 12 is 0x0C; the "properties" verb is reached only through the item's
		/// shortcut-menu handler, which this flag invokes.
		/// </summary>
		private const uint SEE_MASK_INVOKEIDLIST = 12;

		/// <summary>
		/// CharSet.Auto here and on the import must agree so the strings marshal as the chosen
		/// entry point expects.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHELLEXECUTEINFO
		{
			public int    cbSize;
			public uint   fMask;
			public IntPtr hwnd;
			[MarshalAs(UnmanagedType.LPTStr)] public string lpVerb;
			[MarshalAs(UnmanagedType.LPTStr)] public string lpFile;
			[MarshalAs(UnmanagedType.LPTStr)] public string lpParameters;
			[MarshalAs(UnmanagedType.LPTStr)] public string  lpDirectory;
			public int    nShow;
			public IntPtr hInstApp;
			public IntPtr lpIDList;
			[MarshalAs(UnmanagedType.LPTStr)] public string lpClass;
			public IntPtr hkeyClass;
			public uint   dwHotKey;
			public IntPtr hIcon;
			public IntPtr hProcess;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

		/// <summary>
		/// Display the file properties dialog
		/// </summary>
		/// <param name="filename">Fully-qualified path to the file to display</param>
		/// <remarks>This method returns immediately; it does not "block" while the
		/// properties dialog box is open.</remarks>
		public static void ShowFileProperties(string filename)
		{
			SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
			// ShellExecuteEx checks cbSize against its own structure size and fails if they
			// differ.
			info.cbSize = Marshal.SizeOf(info);
			info.lpVerb = "properties";
			info.lpFile = filename;
			info.nShow = SW_SHOW;
			info.fMask = SEE_MASK_INVOKEIDLIST;

			ShellExecuteEx(ref info);
		}
	}
}
