using Mars.Common.Profiles;

namespace Mars.inPhoto.PhotoProcessor {
    public class PhotoProcessorSettingsProvider : CoreSettingsProvider {
        /// <summary>
        /// The key must match ThisModuleId in PhotoProcessorModuleAppSettings.
        /// </summary>
        public PhotoProcessorSettingsProvider() : base("PhotoProcessor")
        {
        }
    }
}
