namespace Mars.inPhoto.Core.UI
{
    /// <summary>
    /// Defines a class for handling UI commands.
    /// </summary>
    public interface IUICommandsHandler : ICaptureCommandsHandler
    {
        /// <summary>
        /// UI-only commands on top of the capture commands.
        /// </summary>
        void ToggleCameraSettings();

        void UpdateAeAf();

        bool IsUpdateAeAfEnabled { get; }
    }
}
