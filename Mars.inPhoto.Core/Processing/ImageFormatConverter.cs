namespace Mars.inPhoto.Core.Processing
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// An output format: its extension and encoder.
    /// </summary>
    public class ImageFormatInfo
    {
        public ImageFormatInfo(string extension, ImageFormat format)
        {
            Extension = extension;
            Format = format;
        }

        public string Extension { get; }
        public ImageFormat Format { get; }
    }

    /// <summary>
    /// Writes a file in another image format.
    /// </summary>
    public interface IImageFormatConverter
    {
        /// <summary>
        /// The path of the converted file, which replaces the given one.
        /// </summary>
        string Convert(string file);
    }

    /// <summary>
    /// The image formats read and written; the default converter keeps a file as it is.
    /// </summary>
    public class ImageFormatConverter : IImageFormatConverter
    {
        public static readonly string[] SourceExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        public static readonly ImageFormatInfo[] Infos =
        {
            new ImageFormatInfo(".jpg", ImageFormat.Jpeg),
            new ImageFormatInfo(".png", ImageFormat.Png),
            new ImageFormatInfo(".bmp", ImageFormat.Bmp),
            new ImageFormatInfo(".tif", ImageFormat.Tiff)
        };

        public static readonly string[] DestExtensions = Infos.Select(i => i.Extension).ToArray();

        public static ImageFormatConverter Default { get; } = new ImageFormatConverter(null);

        private readonly ImageFormatInfo info;

        public ImageFormatConverter(ImageFormatInfo info)
        {
            this.info = info;
        }

        public static bool IsSourceSupported(string path) =>
            SourceExtensions.Contains((Path.GetExtension(path) ?? string.Empty).ToLowerInvariant());

        public string Convert(string file)
        {
            if (info == null) return file;
            var converted = Path.ChangeExtension(file, info.Extension);
            using (var image = new Bitmap(file))
            {
                if (image.RawFormat.Guid == info.Format.Guid && converted == file) return file;
                image.Save(converted + ".tmp", info.Format);
            }
            File.Delete(file);
            File.Move(converted + ".tmp", converted);
            return converted;
        }
    }
}
