/*
 * Shows progress on a window's taskbar button through the shell's ITaskbarList3 COM interface, and
 * does nothing where that is unavailable. One shared instance is created when the type
 * initializes, and both static setters use it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mars.inPhoto.PhotoProcessor.Gui.Services
{
	public static partial class TaskbarProgress
	{
		/// <summary>
		/// These are the shell's progress flags and go unchanged to SetProgressState.
		/// </summary>
		public enum TaskbarState
		{
			NoProgress    = 0,
			Indeterminate = 0x1,
			Normal        = 0x2,
			Error         = 0x4,
			Paused        = 0x8
		}

		/// <summary>
		/// Support means Windows NT at version 6.1 or later; e.g. 6.0 compares lower and turns it
		/// off, while 10.0 turns it on.
		/// </summary>
		static readonly bool          taskbarSupported        = Environment.OSVersion.Platform == PlatformID.Win32NT
																&& !( Environment.OSVersion.Version.CompareTo( new Version( 6, 1 ) ) < 0 );
		static readonly ITaskbarList3 taskbarInstance         = taskbarSupported ? (ITaskbarList3)new TaskbarInstance() : null;

		public static void SetState( IntPtr windowHandle, TaskbarState taskbarState )
		{
			if( taskbarSupported ) taskbarInstance.SetProgressState( windowHandle, taskbarState );
		}

		public static void SetValue( IntPtr windowHandle, double progressValue, double progressMax )
		{
			// Casting the doubles to ulong drops any fraction.
			if( taskbarSupported ) taskbarInstance.SetProgressValue( windowHandle, (ulong)progressValue, (ulong)progressMax );
		}

		/// <summary>
		/// Methods are declared in vtable order, including ones never called, because COM reaches
		/// them by position.
		/// </summary>
		[ComImport()]
		[Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface ITaskbarList3
		{
			// ITaskbarList
			[PreserveSig]
			void HrInit();
			[PreserveSig]
			void AddTab( IntPtr hwnd );
			[PreserveSig]
			void DeleteTab( IntPtr hwnd );
			[PreserveSig]
			void ActivateTab( IntPtr hwnd );
			[PreserveSig]
			void SetActiveAlt( IntPtr hwnd );

			// ITaskbarList2
			[PreserveSig]
			void MarkFullscreenWindow(
				IntPtr hwnd,
				[MarshalAs(UnmanagedType.Bool)] bool fFullscreen
			);

			// ITaskbarList3
			[PreserveSig]
			void SetProgressValue( IntPtr hwnd, ulong ullCompleted, ulong ullTotal );
			[PreserveSig]
			void SetProgressState( IntPtr hwnd, TaskbarState state );

		}
	}
}
