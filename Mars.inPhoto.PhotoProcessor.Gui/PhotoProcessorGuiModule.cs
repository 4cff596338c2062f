/*
 * Autofac module that sets up the photo processor's GUI services on top of the shared inPhoto
 * module. Load registers activation parameters, the file source connector factory, the image
 * processing services with their selector, options pages and assembly services. It then removes
 * two settings types from the profile options and registers the GUI file browser and busy
 * indicator. In CLI mode it registers console and null versions after them, which replace them.
 */
using System;
using System.Reflection;
using Autofac;
using JetBrains.Annotations;
using Mars.Common.Profiles;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public class PhotoProcessorGuiModule : InphotoModule<CameraList, ApplicationController>
	{
		public PhotoProcessorGuiModule([NotNull] ApplicationInformation appInfo) : base(appInfo)
		{
		}

		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			// Registered as a delegate, so each call builds a new parameter object through
			// CreateActivationParams.
			builder.RegisterInstance<Func<ActivationLib.ActivationParams>>(CreateActivationParams);
			// Resolves IComponentContext from c instead of keeping c, because Autofac's c is only
			// valid during the registration callback and the factory is used later.
			builder.Register(c => new Func<bool, string, IImageSourceConnector>(new FileSourceConnectorFactory(c.Resolve<IComponentContext>()).Create))
				   .AsSelf();

			// The processing types; processing uses the one the settings name.
			builder.RegisterAssemblyTypes(typeof(ImageProcessorModule.IDImageProcessing).Assembly).As<Mars.Common.Processing.IImageProcessorService>();
			// One selector per container; it gets the context it needs to pick among the processor
			// services registered above.
			builder.Register(c => ImageProcessingSelector.Create(c.Resolve<IComponentContext>())).SingleInstance();

			RegisterOptionsPages(builder, GetType().Assembly);
			RegisterAssemblyServices(builder, typeof(ApplicationController).Assembly);

			#region Profiles

			// Disabled settings types
			UserProfileSettings.AllowedTypes.Remove(SettingsType.Auto);
			// AllowedTypes is static, so this removal applies to the whole process, not only to
			// this container.
			UserProfileSettings.AllowedTypes.Remove(SettingsType.Local);

			#endregion

			// The cast throws at resolve time if the resolved main form presenter does not also
			// implement IFileBrowserProvider.
			builder.Register(c => (IFileBrowserProvider) c.Resolve<IMainFormPresenter>())
				   .As<IFileBrowserProvider>()
				   .SingleInstance();

			builder.RegisterType<BusyIndicatorService>()
				   .As<IBusyIndicatorService>();

			// Autofac uses the last registration of a service by default, so in CLI mode these two
			// replace the GUI registrations above.
			if (applicationInformation.IsCli)
			{
				builder.RegisterType<ConsoleFileBrowserProvider>()
					   .As<IFileBrowserProvider>()
					   .SingleInstance();

				builder.RegisterType<NullBusyIndicator>()
					   .As<IBusyIndicatorService>();
			}
		}

		private static ActivationLib.ActivationParams CreateActivationParams()
			=> new ActivationLib.ActivationParams(
				new[] {"http://activate.example/idprocessor/", "http://activation-mirror.example/idppactivation/"},
				"http://activate.example/idprocessor/",
				"request", "ACTIVATION_SECRET");
	}
}
