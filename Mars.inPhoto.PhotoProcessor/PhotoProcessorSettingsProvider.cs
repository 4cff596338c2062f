/*
 * Settings provider bound to this module through its shared module ID.
 */
using Mars.Common.Profiles;

namespace Mars.inPhoto.PhotoProcessor {
    public class PhotoProcessorSettingsProvider : CoreSettingsProvider {
        public PhotoProcessorSettingsProvider() : base(PhotoProcessorModuleAppSettings.ThisModuleId)
        {
        }
    }
}
