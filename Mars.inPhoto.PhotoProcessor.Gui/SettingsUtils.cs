/*
 * Picks the output folder: the source path when PlaceInSource is on, otherwise the configured
 * Destination. It reads the non-GUI Properties Settings.
 */
using Mars.inPhoto.PhotoProcessor.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public static class SettingsUtils
	{
		public static string GetDestinationDirectory(string sourcePath)
		{
			return Settings.Default.PlaceInSource
				       ? sourcePath
				       : Settings.Default.Destination;
		}
	}
}
