namespace Mars.inPhoto.Core.Messaging
{
    using Common.Messaging;

    /// <summary>
    /// Provides members to handle inter-process messages.
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// Switches the process to serving the scanner-driver bridge.
        /// </summary>
        void SetTwainMode();

        /// <summary>
        /// Loads process to the front if it has been hidden.
        /// </summary>
        void Activate();

        /// <summary>
        /// Performs capture command.
        /// </summary>
        void Capture(string source);

        /// <summary>
        /// Immediately stops the process.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Toggles the mode of the form from Normal to Compact and vice versa.
        /// </summary>
        void SetCompactMode(bool isCompactMode);
    }
}
