namespace Mars.inPhoto.Core
{
    using System;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reflection;
    using System.Windows.Forms;
    using Autofac;
    using Autofac.Builder;
    using Autofac.Core;
    using Cli;
    using CommandLine;
    using Common;
    using Common.Options;

    /// <summary>
    /// The container setup every application shares: its information, command line, UI
    /// scheduler, the services of the core and of the application's own assembly, and its
    /// source list and controller.
    /// </summary>
    public abstract class InphotoModule<TCameraList, TController> : Autofac.Module
        where TCameraList : ICameraList
        where TController : IApplicationController
    {
        protected readonly ApplicationInformation applicationInformation;

        protected InphotoModule(ApplicationInformation appInfo)
        {
            applicationInformation = appInfo;
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(applicationInformation);
            builder.RegisterGeneric(typeof(CommandLineService<>)).As(typeof(ICommandLineService<>)).SingleInstance();
            builder.RegisterType<TCameraList>().As<ICameraList>().SingleInstance();
            builder.RegisterType<TController>().As<IApplicationController>().AsSelf().SingleInstance().PropertiesAutowired(OwnProperties);
            builder.Register(c => CreateUIScheduler()).As<IScheduler>().SingleInstance();

            RegisterAssemblyServices(builder, typeof(IService).Assembly);
            RegisterAssemblyServices(builder, GetType().Assembly);

            var console = builder.RegisterType<ConsoleApplication>().AsSelf().SingleInstance();
            if (applicationInformation.IsCli)
            {
                console.As<IApplicationStateManager>();
                builder.RegisterType<Services.ConsoleProgress>().As<Services.IProgressFormService>();
            }
            else
            {
                builder.Register(c => (Form)c.Resolve<UI.IMainForm>()).As<Form>();
            }
        }

        /// <summary>
        /// The window's thread runs UI work; the console program has a thread of its own for it.
        /// </summary>
        private IScheduler CreateUIScheduler()
        {
            if (applicationInformation.IsCli) return new EventLoopScheduler();
            var marshal = new Control();
            marshal.CreateControl();
            return new ControlScheduler(marshal);
        }

        /// <summary>
        /// Registers each class of the assembly that is an IService as its interfaces; per
        /// ServiceMeta on the class or an interface also as itself and as one shared instance,
        /// and per ServiceKey keyed by a type for a factory to choose.
        /// </summary>
        protected static void RegisterAssemblyServices(ContainerBuilder builder, Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(IService).IsAssignableFrom(t));
            foreach (var type in types)
            {
                var key = type.GetCustomAttribute<ServiceKeyAttribute>();
                if (key != null)
                {
                    builder.RegisterType(type).Keyed(key.Key, key.Service).PropertiesAutowired(OwnProperties);
                    continue;
                }

                var metas = type.GetCustomAttributes<ServiceMetaAttribute>(true)
                                .Concat(type.GetInterfaces().SelectMany(i => i.GetCustomAttributes<ServiceMetaAttribute>(false)))
                                .ToList();
                var registration = builder.RegisterType(type)
                                          .As(type.GetInterfaces().Where(IsOwnType).ToArray())
                                          .PropertiesAutowired(OwnProperties);
                if (metas.Any(m => m.RegisterSelf)) registration.AsSelf();
                if (metas.Any(m => m.Shared)) registration.SingleInstance();
            }
        }

        private static bool IsOwnType(Type type)
        {
            var name = type.Assembly.GetName().Name;
            return name != "mscorlib" && !name.StartsWith("System");
        }

        /// <summary>
        /// Services get the properties their own classes declare, never those of the framework
        /// (a form's Owner, say).
        /// </summary>
        private static readonly IPropertySelector OwnProperties =
            new DelegatePropertySelector((property, instance) => IsOwnType(property.DeclaringType) && property.SetMethod?.IsPublic == true);

        /// <summary>
        /// Registers the options pages of the assembly; the options dialog shows them.
        /// </summary>
        protected static void RegisterOptionsPages(ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterAssemblyTypes(assembly)
                   .Where(t => typeof(IOptionPage).IsAssignableFrom(t) && !t.IsAbstract)
                   .As<IOptionPage>();
        }
    }
}
