/*
 * Shows details of the selected file: its name in the status service, and its file size and image
 * dimensions in the info bar. lastImagePath caches the last path shown, so repeated selections of
 * one file do no file I/O. UpdateFreeSpace is separate and puts the free space of a path's drive
 * in the info bar.
 */
using System.IO;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI.InfoBar;
using Mars.inPhoto.PhotoProcessor.Gui.Browser;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	[ServiceMeta(RegisterSelf = true)]
	public class ProcessorInfoUpdater : IService
	{
		/// <summary>
		/// Null means the fields are already blank, so the next empty selection does nothing.
		/// </summary>
		private string lastImagePath;
		private readonly IInfoBarControls infoBar;
		private readonly IStatusService status;

		public ProcessorInfoUpdater(IInfoBarControls infoBar, IStatusService status)
		{
			this.infoBar = infoBar;
			this.status = status;
		}

		public void Update(FileViewItem selectedItem)
		{
			// A null item or a blank path clears the three fields once; later blank calls return
			// at the null check.
			if (string.IsNullOrWhiteSpace(selectedItem?.ImagePath))
			{
				if (lastImagePath == null)
					return;

				UpdateFileName(string.Empty);
				UpdateFileSize(string.Empty);
				UpdateImageSize(string.Empty);

				lastImagePath = null;
				return;
			}

			// If no need to update
			if (lastImagePath == selectedItem.ImagePath)
				return;

			// For example, C:\Photos\a.jpg shows as a.jpg.
			UpdateFileName(Path.GetFileName(selectedItem.ImagePath));
			UpdateFileSize(GetFileLength(selectedItem));
			UpdateImageSize(GetImageSize(selectedItem));

			// Set only after all three updates. If FileInfo.Length throws for a missing file, the
			// old path stays, so the next call tries again.
			lastImagePath = selectedItem.ImagePath;
		}

		private static string GetFileLength(FileViewItem item) => new FileInfo(item.ImagePath).Length.FmtLengthKB();

		private static string GetImageSize(FileViewItem item) => item.ImageSize.Format(true);

		private void UpdateFileName(string text) => status.Update(() => text);

		/// <summary>
		/// ShotSizeStatus holds the file length in KB.
		/// </summary>
		private void UpdateFileSize(string text) => infoBar.ShotSizeStatus.Text = text;



		/// <summary>
		/// PreviewSizeStatus holds the image's width and height.
		/// </summary>
		private void UpdateImageSize(string text) => infoBar.PreviewSizeStatus.Text = text;

		/// <summary>
		/// Updates free space info, based on path location.
		/// </summary>
		/// <param name="path">Path of free space source. Enter either drive's letter (like 'C:') or full path ('C:\Projects\')</param>
		public void UpdateFreeSpace(string path)
		{
			// GetPathRoot turns C:\Projects\x into C:\, a relative path like x into an empty
			// string, and \\server\share\x into \\server\share.
			string root = string.IsNullOrWhiteSpace(path) ? string.Empty : Path.GetPathRoot(path);
			var isEmpty = string.IsNullOrWhiteSpace(root);
			// Check for network drive
			var isNet = root.TrimStart().StartsWith(@"\\");

			// Rootless and UNC paths blank the field instead of querying a drive.
			if (isEmpty || isNet)
			{
				infoBar.PreviewScaleStatus.Text = string.Empty;
				return;
			}
			try
			{
				var currentDrive = new DriveInfo(root);
				// A drive that is not ready, such as an empty removable drive, is logged and shown
				// as a message instead of a size.
				if (!currentDrive.IsReady)
				{
					Log.ErrorFormat("UpdateFreeSpace: Drive is not ready: {0}", root);
					infoBar.PreviewScaleStatus.Text = Properties.Resources.DriveNotReady;
					return;
				}
				// PreviewScaleStatus shows the free space, not a scale.
				infoBar.PreviewScaleStatus.Text = currentDrive.AvailableFreeSpace.FmtLengthKB();
			}
			catch (System.Exception ex)
			{
				// Any failure from DriveInfo is logged and shown as an error text, so this method
				// does not throw to its caller.
				Log.ErrorFormat("Error while retrieving drive free space: {0}", ex);
				infoBar.PreviewScaleStatus.Text = Properties.Resources.DriveError;
			}
		}
	}
}
