/*
 * Entry point: runs the core Application with Bootstrapper and the arguments, on an STA thread as
 * Windows Forms needs.
 */
using System;
using System.Windows.Forms;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			var app = new Application();
			app.Run<Bootstrapper>(args);
		}
	}
}
