/*
 * Builds a dependency container for one run and resolves the chosen bootstrapper from it. The
 * command line, icon and profile settings are registered as instances, then the application module
 * and any added modules. The container is disposed once the bootstrapper's Run returns.
 */
namespace Mars.inPhoto.Core
{
    using System.Collections.Generic;
    using System.Drawing;
    using Autofac;
    using Autofac.Core;
    using CommandLine;
    using Common;
    using Common.Profiles;

    /// <summary>
    /// Builds the container from the application's module and runs a bootstrapper in it: the
    /// window (Bootstrapper) or the console program (ConsoleBootstrapper, IsCli).
    /// </summary>
    public abstract class InphotoApplication<TCameraList, TController> : IApplication
        where TCameraList : ICameraList
        where TController : IApplicationController
    {
        private readonly DeviceType device;
        private readonly string productName;
        private readonly List<IModule> modules = new List<IModule>();
        private ApplicationInformation appInfo;

        protected InphotoApplication(DeviceType device, string productName)
        {
            this.device = device;
            this.productName = productName;
        }

        public bool IsCli { get; set; }
        public bool AllowUIwithCli { get; set; }

        protected abstract InphotoModule<TCameraList, TController> CreateAppModule();
        protected abstract byte GetAppCode();
        protected abstract Icon GetAppIcon();

        /// <summary>
        /// The settings that profiles keep, of every module; the core's come first.
        /// </summary>
        protected virtual ModuleAppSettings[] GetModulesSettings() => new ModuleAppSettings[] { new CoreModuleAppSettings() };

        /// <summary>
        /// Created on the first call and reused after, so IsCli must be set before then; later
        /// changes do not reach the cached information.
        /// </summary>
        protected ApplicationInformation GetAppInfo() =>
            appInfo ?? (appInfo = new ApplicationInformation(device, productName, GetAppCode(), IsCli));

        /// <summary>
        /// Modules must be added before Run builds the container.
        /// </summary>
        public void AddModule(IModule module) => modules.Add(module);

        public void Run<TBootstrapper>(string[] args) where TBootstrapper : IBootstrapper
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new CommandLineArguments(args));
            builder.RegisterInstance(GetAppIcon());
            builder.RegisterInstance(GetModulesSettings());
            builder.RegisterModule(CreateAppModule());
            // Added modules register after the application module, so under Autofac's
            // last-registration-wins rule they can override its defaults.
            foreach (var module in modules)
            {
                builder.RegisterModule(module);
            }
            // Registered by its own type so Resolve injects its constructor dependencies, such as
            // the factories Bootstrapper takes.
            builder.RegisterType<TBootstrapper>();
            using (var container = builder.Build())
            {
                container.Resolve<TBootstrapper>().Run();
            }
        }
    }
}
