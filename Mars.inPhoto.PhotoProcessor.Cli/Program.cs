using System;
using Mars.inPhoto.Core.Cli;

namespace Mars.inPhoto.PhotoProcessor.Cli
{
	/// <summary>
	/// The console program: the same application, in CLI mode.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			var app = new Gui.Application { IsCli = true };
			app.Run<ConsoleBootstrapper>(args);
		}
	}
}
