/*
 * Registers this module's application settings with the profile system and turns the base class's
 * profile callbacks into static events. The constructor lists which Settings properties a profile
 * stores. The callback properties raise ProfileChanged and ProfileUpdated with the profile name,
 * and ProfileSaving and LatestProfileModified with empty arguments.
 */
using System;
using Mars.Common.Profiles;
using Mars.inPhoto.PhotoProcessor.Parameters;
using SettingsProperties = Mars.inPhoto.PhotoProcessor.Properties.Settings;
using SourceEventArgs = Mars.Common.Tools.EventArgs<string>;

namespace Mars.inPhoto.PhotoProcessor {
    public class PhotoProcessorModuleAppSettings : ModuleAppSettings {
        /// <summary>
        /// Shared with PhotoProcessorSettingsProvider, which passes it to its base, so both name
        /// the same module.
        /// </summary>
        internal const string ThisModuleId = "PhotoProcessor";

        /// <summary>
        /// Initialised with empty delegates so the events can be raised without a null check.
        /// Because they are static, subscribers hear events raised by any instance.
        /// </summary>
        public static event EventHandler<SourceEventArgs> ProfileChanged = delegate { };
        public static event EventHandler<SourceEventArgs> ProfileUpdated = delegate { };
        public static event EventHandler ProfileSaving = delegate { };
        public static event EventHandler LatestProfileModified = delegate { };

        public PhotoProcessorModuleAppSettings()
        {
            // Each selector names a Settings property, and GetNames turns the chain into the list
            // of names registered below.
            var options = PropertiesFor<SettingsProperties>()
                .Property<string>(_ => _.Path)
                .Property<string>(_ => _.Destination)
                .Property<int>(_ => _.Overwrite)
                .Property<bool>(_ => _.Remove)
                .Property<bool>(_ => _.RemoveToRecycle)
                .Property<bool>(_ => _.PlaceInSource)
                .Property<bool>(_ => _.MoveUnprocessed)
                .Property<string>(_ => _.DestinationUnprocessed)
                .Property<int>(_ => _.DestinationFormat)
                .Property<bool>(_ => _.ProcessSubfolders)
                .Property<string[]>(_ => _.ExtensionsFilter)
                .Property<Orientation>(_ => _.Orientation)
                .GetNames();
            AddConfigSettings(options, SettingsType.Application);
        }

        public override string ModuleId => ThisModuleId;

        /// <summary>
        /// Points the base at the same Settings.Default instance that the rest of the module reads.
        /// </summary>
        public override System.Configuration.ApplicationSettingsBase ModuleSettings =>
            SettingsProperties.Default;

        public override Action<string> ProfileChangedCallback =>
            name => {
                ProfileChanged(this, new SourceEventArgs {Data = name});
            };

        public override Action<string> ProfileUpdatedCallback =>
            name => {
                ProfileUpdated(this, new SourceEventArgs {Data = name});
            };

        public override Action ProfileSavingCallback =>
            () => {
                ProfileSaving(this, EventArgs.Empty);
            };

        public override Action LatestProfileModifiedCallback =>
            () => {
                LatestProfileModified(this, EventArgs.Empty);
            };
    }
}
