namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public static class SettingsUtils
	{
		/// <summary>
		/// Returns the source folder when PlaceInSource is set, otherwise the configured
		/// Destination.
		/// </summary>
		public static string GetDestinationDirectory(string sourcePath)
		{
			return global::Mars.inPhoto.PhotoProcessor.Properties.Settings.Default.PlaceInSource
				       ? sourcePath
				       : global::Mars.inPhoto.PhotoProcessor.Properties.Settings.Default.Destination;
		}
	}
}
