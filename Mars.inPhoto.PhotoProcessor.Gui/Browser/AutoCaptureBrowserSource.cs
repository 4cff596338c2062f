using System;
using System.IO;
using System.Linq;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Cli;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
	/// <summary>
	/// Opens the browser at the folder of the command line's source and selects the source in it.
	/// </summary>
	public class AutoCaptureBrowserSource : IAutoCaptureSource, IService
	{
		public Lazy<IFileBrowserProvider> Provider { get; set; } = null!;

		public void Select(string source)
		{
			var entry = new FileSystemArgument(source).Entries.FirstOrDefault();
			if (entry == null || (!File.Exists(entry) && !Directory.Exists(entry))) return;
			var path = Path.GetFullPath(entry).TrimEnd(Path.DirectorySeparatorChar);
			var browser = (ImageBrowser)Provider.Value.Browser!;
			browser.Navigate(Path.GetDirectoryName(path));
			var name = Path.GetFileName(path);
			browser.SelectFileByName(browser.ShowExtensions || Directory.Exists(path) ? name : Path.GetFileNameWithoutExtension(name));
		}
	}
}
