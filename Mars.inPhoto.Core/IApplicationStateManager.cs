namespace Mars.inPhoto.Core
{
    /// <summary>
    /// A service interface to provide application exit.
    /// </summary>
    public interface IApplicationStateManager
    {
        /// <summary>
        /// Exits the application.
        /// </summary>
        void Exit();
    }
}
