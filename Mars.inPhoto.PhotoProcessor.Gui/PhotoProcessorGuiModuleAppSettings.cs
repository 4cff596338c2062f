/*
 * Tells the profile system which GUI settings belong to this module and relays profile events. The
 * constructor lists six Settings properties as user-type profile settings. The callbacks the base
 * class calls are turned into static events, so listeners can subscribe without holding an
 * instance.
 */
using System;
using Mars.Common.Tools;
using Mars.inPhoto.PhotoProcessor.Gui.Properties;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public class PhotoProcessorGuiModuleAppSettings : Common.Profiles.ModuleAppSettings
	{
		/// <summary>
		/// Also passed by PhotoProcessorGuiSettingsProvider, so both refer to the same module.
		/// </summary>
		internal const string ThisModuleId = "PhotoProcessorGui";

		public PhotoProcessorGuiModuleAppSettings()
		{
			// Only these six properties go into the profile. Other Settings properties, such as
			// Destination or Path, are not added here.
			var properties = PropertiesFor<Settings>()
			                .Property(_ => _.ShowFileExtension)
			                .Property(_ => _.ThumbnailSize)
			                .Property(_ => _.ShowProcessingStatistics)
			                .Property(_ => _.DisableThumbnails)
			                .Property(_ => _.FileWatcherAutoStart)
			                .Property(_ => _.FileWatcherPath)
			                .GetNames();
			AddConfigSettings(properties, Common.Profiles.SettingsType.User);
		}

		public override string ModuleId => ThisModuleId;
		public override System.Configuration.ApplicationSettingsBase ModuleSettings => Settings.Default;
		/// <summary>
		/// Wraps the profile name in EventArgs.Data and raises the static event, with this instance
		/// as sender.
		/// </summary>
		public override Action<string> ProfileChangedCallback => name => ProfileChanged(this, new EventArgs<string>{Data = name});
		public override Action<string> ProfileUpdatedCallback => name => ProfileUpdated(this, new EventArgs<string>{Data = name});
		public override Action ProfileSavingCallback => () => ProfileSaving(this, System.EventArgs.Empty);
		public override Action LatestProfileModifiedCallback => () => LatestProfileModified(this, System.EventArgs.Empty);

		/// <summary>
		/// Each event starts with an empty handler, so raising it never meets null when nothing has
		/// subscribed.
		/// </summary>
		public static event EventHandler<EventArgs<string>> ProfileChanged = (s, e) => { };
		public static event EventHandler<EventArgs<string>> ProfileUpdated = (s, e) => { };
		public static event EventHandler ProfileSaving = (s, e) => { };
		public static event EventHandler LatestProfileModified = (s, e) => { };
	}
}
