using System.Drawing;

namespace Mars.Common.Processing
{
    /// <summary>
    /// When the crop dialog is shown: always (Manual), when the face or frame needs the user
    /// (SemiAuto), for the default settings (Configuration), or never. Always and Necessary are
    /// the names the options pages use.
    /// </summary>
    public enum ImageProcessorMode
    {
        Manual = 0,
        SemiAuto = 1,
        Configuration = 2,
        Never = 3,
        Always = Manual,
        Necessary = SemiAuto
    }

    /// <summary>
    /// How processing one image ended.
    /// </summary>
    public enum ImageProcessingOutcome
    {
        Success,
        Skipped,
        Canceled,
        FaceNotFound,
        FaceErrorOccurred,
        FaceToSmall
    }

    /// <summary>
    /// The processed image with its resolution, and how processing ended.
    /// </summary>
    public class ImageProcessorResult
    {
        public ImageProcessorResult(Bitmap image, float dpi, ImageProcessingOutcome outcome)
        {
            Image = image;
            Dpi = dpi;
            Outcome = outcome;
        }

        public Bitmap Image { get; }
        public float Dpi { get; }
        public ImageProcessingOutcome Outcome { get; }

        public static ImageProcessorResult Skip => new ImageProcessorResult(null, 0, ImageProcessingOutcome.Skipped);
        public static ImageProcessorResult Cancel => new ImageProcessorResult(null, 0, ImageProcessingOutcome.Canceled);
    }

    /// <summary>
    /// One way of processing photos, chosen by name in the processing options.
    /// </summary>
    public interface IImageProcessorService
    {
        string Name { get; }
        ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode);
        void ResetSettings();
    }
}
