using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Mars.Common.Tools
{
    public static class UnmanagedUtilities
    {
        /// <summary>
        /// Writes the image as raw pixels for the TWAIN bridge: width and height (32-bit), then
        /// the rows top down, 3 bytes a pixel in B, G, R order.
        /// </summary>
        public static void SaveToRaw(Bitmap image, string rawFileName)
        {
            var rect = new Rectangle(0, 0, image.Width, image.Height);
            var data = image.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                using (var writer = new BinaryWriter(File.Create(rawFileName)))
                {
                    writer.Write(image.Width);
                    writer.Write(image.Height);
                    var row = new byte[image.Width * 3];
                    for (var y = 0; y < image.Height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        writer.Write(row);
                    }
                }
            }
            finally
            {
                image.UnlockBits(data);
            }
        }
    }
}
