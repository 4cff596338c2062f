/*
 * Saves the processed file to one fixed path, and decides overwrites from a global setting instead
 * of asking the user.
 */
using System.IO;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Cli;

namespace Mars.inPhoto.PhotoProcessor.Targets {
	[ServiceMeta(RegisterSelf = true)]
	public class DestinationFileTarget : FileSystemFileTarget {
		private readonly FileSystemArgument destination;

		public DestinationFileTarget(string destination)
			: this(new FileSystemArgument(destination))
		{
		}

		public DestinationFileTarget(FileSystemArgument destination)
		{
			this.destination = destination;
		}

		protected override string GetTargetPath(string fileName, string sourceFile)
		{
			// The file name and source name are ignored, so every accepted file goes to the same
			// path.
			return destination.Path;
		}

		protected override bool ShouldOverwriteFile(string destPath)
		{
			// When overwriting is off, an error is logged and the base Accept skips the file.
			var cannotStoreWorkingFile = !Core.Properties.Settings.Default.OverwriteExistingImage;
			if(cannotStoreWorkingFile)
			{
				Log.ErrorFormat("Can not save processed image. File already exists: {0}", destPath);
				return false;
			}
			return true;
		}
	}
}
