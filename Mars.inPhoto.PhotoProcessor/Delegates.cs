using System.Drawing;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.PhotoProcessor {
    /// <summary>
    /// A step on the working file that may give it a new path.
    /// </summary>
    public delegate string RenamingFileAction(string file);

    /// <summary>
    /// A step on the working file in place.
    /// </summary>
    public delegate void FileAction(string file);

    /// <summary>
    /// A step that changes the loaded image; it is written back in its own format.
    /// </summary>
    public delegate void BitmapInplaceAction(Bitmap bitmap);

    /// <summary>
    /// A step that makes a new image from the loaded one.
    /// </summary>
    public delegate Bitmap BitmapAction(Bitmap bitmap);

    /// <summary>
    /// Where a processed file goes; false when it was not taken.
    /// </summary>
    public interface IFileTarget {
        bool Accept(string filePath, string sourceFile);
    }

    /// <summary>
    /// Processes one working file of a batch.
    /// </summary>
    public interface IImageProcessor {
        ImageProcessorResult Process(FileProcessingContext context);
    }

    /// <summary>
    /// Runs a batch of files to a target; Completed tells how it ended.
    /// </summary>
    [Core.ServiceMeta(Shared = true)]
    public interface ICapturingService {
        System.IObservable<CaptureResult> Completed { get; }
        void Capture(string[] files, IFileTarget target);
    }

    /// <summary>
    /// The questions a batch asks the user.
    /// </summary>
    public interface ICapturingServiceUI {
        bool ShouldOverwriteFile(string filePath);
    }
}
