/*
 * Tracks a source file and the working file that processing steps act on. Renaming actions replace
 * the working path, while the other actions change the working file where it lies.
 */
using System;
using System.Drawing;
using System.IO;

namespace Mars.inPhoto.PhotoProcessor {
	public class FileProcessingContext {
		public string SourceFile { get; }
		public string WorkingFile { get; private set; }

		public FileProcessingContext(string sourceFile, string workingFile)
		{
			SourceFile = sourceFile;
			WorkingFile = workingFile;
		}

		public void Apply(RenamingFileAction action)
		{
			// The action's return value becomes the working path for all later steps.
			WorkingFile = action.Invoke(WorkingFile);
		}

		public void ApplyInplace(FileAction action)
		{
			action.Invoke(WorkingFile);
		}

		public void ApplyInplace(BitmapInplaceAction action)
		{
			// The image is encoded to memory first because a Bitmap opened from a path keeps that
			// file locked. The file is rewritten only after the bitmap has been disposed.
			using(var stream = new MemoryStream())
			{
				using(var bitmap = new Bitmap(WorkingFile))
				{
					action.Invoke(bitmap);
					bitmap.Save(stream, bitmap.RawFormat);
				}
				using(var file = new FileStream(WorkingFile, FileMode.Create))
				{
					stream.Position = 0;
					stream.CopyTo(file);
				}
			}
		}

		public void Apply(BitmapAction action)
		{
			using(var stream = new MemoryStream())
			{
				using(var bitmap = new Bitmap(WorkingFile))
				using(var result = action.Invoke(bitmap))
				{
					// The result is saved in the input's format: a newly created bitmap has only the
					// in-memory format, which no encoder writes.
					result.Save(stream, bitmap.RawFormat);
				}
				using(var file = new FileStream(WorkingFile, FileMode.Create))
				{
					stream.Position = 0;
					stream.CopyTo(file);
				}
			}
		}
	}
}
