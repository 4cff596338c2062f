/*
 * Names the core Settings properties that profiles keep: the window and button options per user,
 * and the output and image processing per application, all read from Settings.Default. The core
 * needs no action when a profile changes.
 */
namespace Mars.inPhoto.Core
{
    using System;
    using System.Configuration;
    using Common.Profiles;
    using Settings = Properties.Settings;

    /// <summary>
    /// The core settings that profiles keep: the window's buttons as user settings, the output
    /// and processing as application settings.
    /// </summary>
    public class CoreModuleAppSettings : ModuleAppSettings
    {
        public CoreModuleAppSettings()
        {
            // Names are taken from lambdas over Settings, so each entry must be an existing
            // property or the build fails.
            AddConfigSettings(PropertiesFor<Settings>()
                .Property(_ => _.HideToTray)
                .Property(_ => _.CloseOnCapture)
                .Property(_ => _.ShowProfileButton)
                .Property(_ => _.ShowCloseButton)
                .Property(_ => _.TouchscreenInterface)
                .Property(_ => _.ShowCaptureToTwainButton)
                .Property(_ => _.ShowCaptureToFileButton)
                .Property(_ => _.ShowCaptureToClipboardButton)
                .GetNames(), SettingsType.User);
            // Same pattern, with the output and processing settings registered under the
            // application scope.
            AddConfigSettings(PropertiesFor<Settings>()
                .Property(_ => _.ImageCompression)
                .Property(_ => _.LimitImageSize)
                .Property(_ => _.ImageSizeLimit)
                .Property(_ => _.SetImageResolution)
                .Property(_ => _.ImageResolution)
                .Property(_ => _.EnableImageProcessing)
                .Property(_ => _.EnableFaceDetection)
                .Property(_ => _.ProcessingWindowMode)
                .Property(_ => _.ImageProcessingType)
                .GetNames(), SettingsType.Application);
        }

        public override string ModuleId => "Core";
        public override ApplicationSettingsBase ModuleSettings => Settings.Default;

        // The core's settings are read where they are used: a profile change has nothing to refresh.
        public override Action<string> ProfileChangedCallback => name => { };
        /// <summary>
        /// Updates, saves and changes to the latest profile likewise need nothing refreshed here.
        /// </summary>
        public override Action<string> ProfileUpdatedCallback => name => { };
        public override Action ProfileSavingCallback => () => { };
        public override Action LatestProfileModifiedCallback => () => { };
    }
}
