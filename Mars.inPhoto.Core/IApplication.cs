namespace Mars.inPhoto.Core
{
    using Autofac.Core;

    /// <summary>
    /// Terminating is a mode value of its own, alongside the two run modes.
    /// </summary>
    public enum ApplicationMode
    {
        Standalone,
        TWAIN,
        Terminating
    }

    /// <summary>
    /// Interface for application's main class.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Executes the application with using specified Bootstrapper.
        /// </summary>
        /// <typeparam name="TBootstrapper">The type of the bootstrapper.</typeparam>
        /// <param name="args">Command-line arguments.</param>
        void Run<TBootstrapper>(string[] args)
            where TBootstrapper : IBootstrapper;

        /// <summary>
        /// Adds Autofac IoC configuration module.
        /// </summary>
        /// <param name="module">The module.</param>
        void AddModule(IModule module);

        /// <summary>
        /// Gets or sets a value indicating whether this instance must run in CLI mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is CLI; otherwise, <c>false</c>.
        /// </value>
        bool IsCli { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether GUI is allowed when CLI is used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if GUI is allowed with CLI; otherwise, <c>false</c>.
        /// </value>
        bool AllowUIwithCli { get; set; }
    }
}
