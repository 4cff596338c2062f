namespace Mars.inPhoto.Core.Processing
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using Settings = Properties.Settings;

    /// <summary>
    /// How a JPEG is encoded: Execute picks the settings for the image, then Encoder and
    /// EncoderParams save it.
    /// </summary>
    public interface IImageCompressionStrategy
    {
        ImageCodecInfo Encoder { get; }
        EncoderParameters EncoderParams { get; }
        void Execute(Bitmap image);
    }

    /// <summary>
    /// JPEG quality from the compression setting (compression 10 is quality 90); with the size
    /// limit on, the highest quality whose file fits the limit in kilobytes.
    /// </summary>
    public class CompressionStrategy : IImageCompressionStrategy
    {
        private readonly int quality;
        private readonly int? limitKB;

        private CompressionStrategy(int quality, int? limitKB)
        {
            this.quality = quality;
            this.limitKB = limitKB;
            Encoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            EncoderParams = CreateParams(quality);
        }

        public static IImageCompressionStrategy GetCurrent() =>
            new CompressionStrategy(100 - Settings.Default.ImageCompression,
                Settings.Default.LimitImageSize ? Settings.Default.ImageSizeLimit : (int?)null);

        public ImageCodecInfo Encoder { get; }
        public EncoderParameters EncoderParams { get; private set; }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when not even the lowest quality fits the limit.
        /// </summary>
        public void Execute(Bitmap image)
        {
            if (limitKB == null) return;
            for (var q = quality; q > 0; q -= 5)
            {
                var parameters = CreateParams(q);
                using (var stream = new MemoryStream())
                {
                    image.Save(stream, Encoder, parameters);
                    if (stream.Length <= limitKB.Value * 1024L)
                    {
                        EncoderParams = parameters;
                        return;
                    }
                }
            }
            throw new ArgumentOutOfRangeException(nameof(limitKB), limitKB, "Image size limit too low");
        }

        private static EncoderParameters CreateParams(int quality)
        {
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            return parameters;
        }
    }

    /// <summary>
    /// The resolution written into results: the processor's, or the one the settings force.
    /// </summary>
    public static class Resolution
    {
        public static float GetEffectiveDpi(float dpi) =>
            Settings.Default.SetImageResolution ? Settings.Default.ImageResolution : dpi;

        public static void SetInImage(Bitmap image, float dpi)
        {
            if (dpi > 0) image.SetResolution(dpi, dpi);
        }
    }
}
