using System.Runtime.InteropServices;

namespace Mars.inPhoto.PhotoProcessor.Gui.Services
{
	public static partial class TaskbarProgress
	{
		/// <summary>
		/// The shell's TaskbarList object (Windows 7 and later).
		/// </summary>
		[ComImport]
		[Guid("56FDF344-FD6D-11d0-958A-006097C9A090")]
		[ClassInterface(ClassInterfaceType.None)]
		class TaskbarInstance
		{
		}
	}
}
