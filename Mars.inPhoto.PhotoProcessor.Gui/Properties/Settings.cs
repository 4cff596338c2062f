namespace Mars.inPhoto.PhotoProcessor.Gui.Properties {
    /// <summary>
    /// The GUI module's settings live in its own file, where profiles find them.
    /// </summary>
    [global::System.Configuration.SettingsProvider(typeof(global::Mars.inPhoto.PhotoProcessor.Gui.PhotoProcessorGuiSettingsProvider))]
    public sealed partial class Settings {
    }
}
