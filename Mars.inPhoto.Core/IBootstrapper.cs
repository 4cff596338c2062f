namespace Mars.inPhoto.Core
{
    /// <summary>
    /// Defines a class that provides bootstrapping of the application.
    /// </summary>
    public interface IBootstrapper
    {
        /// <summary>
        /// Runs the bootstrapper.
        /// </summary>
        void Run();
    }
}
