/*
 * Moves a processed working file to a path chosen by a subclass. A clash is settled by an
 * overridable overwrite check, which asks the UI by default. Each outcome is written to both the
 * console and the log.
 */
using System.IO;
using Mars.Common.Logging;
using Mars.inPhoto.Core;
using static System.Console;

namespace Mars.inPhoto.PhotoProcessor.Targets {
	public abstract class FileSystemFileTarget : IFileTarget, IService {
		/// <summary>
		/// Both services are property-injected and must be set before Accept runs.
		/// </summary>
		public IFileSystemService FileSystemService { get; set; }
		public ICapturingServiceUI UI { get; set; }

		public bool Accept(string filePath, string sourceFile)
		{
			var destPath = GetTargetPath(filePath, sourceFile);
			if(File.Exists(destPath))
			{
				if(!ShouldOverwriteFile(destPath))
				{
					WriteLine("\tSkipped. Destination already exists: {0}", destPath);
					Log.InfoFormat("Skipped. Destination already exists: {0}", destPath);
					return false;
				}
				// The existing file is removed first so the move has a free target.
				FileSystemService.DeleteFile(destPath);
			}
			// A failed move returns false, so the caller can tell the file was not saved.
			if(!FileSystemService.MoveFile(filePath, destPath))
			{
				WriteLine("\tFailed to save to: {0}", destPath);
				Log.InfoFormat("Failed to save to: {0}", destPath);
				return false;
			}
			WriteLine("\tSaved to: {0}", destPath);
			Log.InfoFormat("Saved to: {0}", destPath);
			return true;
		}

		protected virtual bool ShouldOverwriteFile(string destPath)
		{
			return UI.ShouldOverwriteFile(destPath);
		}

		protected abstract string GetTargetPath(string fileName, string sourceFile);
	}
}
