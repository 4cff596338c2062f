using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDPhotoProcessor.Tests
{
    /// <summary>
    /// Settings and logs of the tests go to a folder of their own; temporary folders for files.
    /// </summary>
    public static class TestEnvironment
    {
        static TestEnvironment()
        {
            Environment.SetEnvironmentVariable("INPHOTO_DATA_DIR", NewFolder());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
            // Windows Forms starts its X11 layer (GTK 2 colours) before OpenCV brings GTK 3, as
            // in the program, where the window opens first: the other order stops the process.
            new System.Windows.Forms.Control().Dispose();
        }

        public static void Init()
        {
        }

        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "idpp-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public static string NewFile(string folder, string name, int width = 8, int height = 6)
        {
            var path = Path.Combine(folder, name);
            using (var bitmap = new System.Drawing.Bitmap(width, height))
            {
                var format = name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png;
                bitmap.Save(path, format);
            }
            return path;
        }

        /// <summary>
        /// Saves the picture as a JPEG whose EXIF block has a description and the orientation.
        /// </summary>
        public static void SaveJpegWithExif(string picture, string path, ushort orientation)
        {
            var jpeg = new MemoryStream();
            using (var image = System.Drawing.Image.FromFile(picture))
            {
                image.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            var description = System.Text.Encoding.ASCII.GetBytes("portrait\0");
            var tiff = new MemoryStream();
            var w = new BinaryWriter(tiff);
            w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
            w.Write(8);
            w.Write((ushort)2);
            w.Write((ushort)0x010E); w.Write((ushort)2); w.Write(description.Length); w.Write(8 + 2 + 2 * 12 + 4);
            w.Write((ushort)0x0112); w.Write((ushort)3); w.Write(1); w.Write(orientation); w.Write((ushort)0);
            w.Write(0);
            w.Write(description);
            var app1 = System.Text.Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
            var bytes = jpeg.ToArray();
            using (var file = File.Create(path))
            {
                file.Write(bytes, 0, 2);
                file.Write(new byte[] { 0xFF, 0xE1, (byte)((app1.Length + 2) >> 8), (byte)(app1.Length + 2) }, 0, 4);
                file.Write(app1, 0, app1.Length);
                file.Write(bytes, 2, bytes.Length - 2);
            }
        }
    }
}
