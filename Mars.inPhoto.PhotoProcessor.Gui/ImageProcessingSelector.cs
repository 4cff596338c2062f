using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Mars.Common.Processing;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	/// <summary>
	/// Gives processing the processing type the settings name, the first one where the name is
	/// unknown.
	/// </summary>
	public static class ImageProcessingSelector
	{
		public static Func<IImageProcessorService> Create(IComponentContext context) => () =>
		{
			var services = context.Resolve<IEnumerable<IImageProcessorService>>().ToList();
			var name = Core.Properties.Settings.Default.ImageProcessingType;
			return services.FirstOrDefault(s => s.Name == name) ?? services.First();
		};
	}
}
