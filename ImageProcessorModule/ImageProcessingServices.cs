namespace ImageProcessorModule
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Mars.Common.Processing;
    using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
    using ServiceResult = Mars.Common.Processing.ImageProcessorResult;

    /// <summary>
    /// ID photos: the face is found and the photo cropped around it, with the crop dialog as the
    /// mode says (Skip offered; never in the console program). With image processing off the
    /// photo stays as it is. Every result keeps the photo's own format.
    /// </summary>
    public class IDImageProcessing : IImageProcessorService
    {
        public string Name => "ID";

        public ServiceResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode)
        {
            if (!CoreSettings.Default.EnableImageProcessing)
            {
                return new ServiceResult(Encode(image, image.RawFormat), image.HorizontalResolution, ImageProcessingOutcome.Success);
            }
            if (Mars.Common.AppInfo.IsCli) mode = ImageProcessorMode.Never;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(sourceFile));
            try
            {
                image.Save(file, image.RawFormat);
                var result = ImageProcessor.InstantProcessImage(file, mode, true);
                return new ServiceResult(Load(file, image.RawFormat), image.HorizontalResolution, Outcome(result));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The processed file in memory, in the photo's own format (the processor writes PNG where
        /// the photo had no tags), which the next steps keep.
        /// </summary>
        private static Bitmap Load(string file, ImageFormat format)
        {
            using (var processed = new Bitmap(file))
            {
                return Encode(processed, format);
            }
        }

        internal static Bitmap Encode(Image image, ImageFormat format)
        {
            var encoded = new MemoryStream();
            image.Save(encoded, format);
            encoded.Position = 0;
            return new Bitmap(encoded);
        }

        internal static ImageProcessingOutcome Outcome(ImageProcessorResult result)
        {
            switch (result)
            {
                case ImageProcessorResult.FaceNotFound:
                    return ImageProcessingOutcome.FaceNotFound;
                case ImageProcessorResult.Skip:
                    return ImageProcessingOutcome.Skipped;
                case ImageProcessorResult.Cancel:
                    return ImageProcessingOutcome.Canceled;
                default:
                    return ImageProcessingOutcome.Success;
            }
        }

        public void ResetSettings()
        {
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Save();
        }

        public override string ToString() => "ID photo";
    }

    /// <summary>
    /// Photos of objects: no face is used; the whole photo is the subject, cropped to the
    /// ratio and corrected, with the dialog when the mode always shows it.
    /// </summary>
    public class ObjectImageProcessing : IImageProcessorService
    {
        public string Name => "Object";

        public ServiceResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool lockedMode)
        {
            var whole = new Rectangle(Point.Empty, image.Size);
            using (var processor = new ImageProcessor(image, whole) { Mode = mode, SkipButtonEnabled = true })
            {
                processor.FaceRectangle = whole;
                processor.ProcessingResult = ImageProcessorResult.Save;
                if (mode == ImageProcessorMode.Manual && !Mars.Common.AppInfo.IsCli)
                {
                    using (var form = new ImageProcessorForm(processor) { SkipButtonEnabled = true })
                    {
                        form.ShowDialog();
                    }
                }
                using (var processed = processor.CloneProcessedImage())
                {
                    return new ServiceResult(IDImageProcessing.Encode(processed, image.RawFormat), image.HorizontalResolution, IDImageProcessing.Outcome(processor.ProcessingResult));
                }
            }
        }

        public void ResetSettings()
        {
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Save();
        }

        public override string ToString() => "Object photo";
    }
}
