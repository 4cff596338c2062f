namespace Mars.inPhoto.Core
{
    /// <summary>
    /// Defines a class that connects a source class instance 
    /// to some camera and allows to controls and observe it frame by frame.
    /// </summary>
    public interface IImageSourceConnector
    {
        /// <summary>
        /// Establishes a connection to the selected camera.
        /// </summary>
        void Connect();

        /// <summary>
        /// Reconnects to the selected camera.
        /// </summary>
        void Reconnect();
    }
}
