using Mars.Common.Profiles;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	/// <summary>
	/// Custom settings provider for PhotoProcessorGui.
	/// </summary>
	public class PhotoProcessorGuiSettingsProvider : CoreSettingsProvider
	{
		/// <summary>
		/// This is bound to the same module id as PhotoProcessorGuiModuleAppSettings.
		/// </summary>
		public PhotoProcessorGuiSettingsProvider()
			: base(PhotoProcessorGuiModuleAppSettings.ThisModuleId)
		{
		}
	}
}
