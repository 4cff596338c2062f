/*
 * Reads an image file's pixel width and height through the WPF BitmapImage decoder and returns
 * them as a System.Drawing Size. Any exception while opening or decoding the file yields
 * Size.Empty instead.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    public static class ImageUtils
    {
        internal static Size ReadImageSize(string imagePath)
        {
            try
            {
                // FileShare.Read lets other readers keep the file open while its header is read.
                using (var stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var bitmapTile = new BitmapImage
                    {
                        CreateOptions = BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.DelayCreation,
                        CacheOption = BitmapCacheOption.Default
                    };

                    bitmapTile.BeginInit();
                    bitmapTile.StreamSource = stream;
                    bitmapTile.EndInit();
                    // The size is read inside the using block, while the stream is still open.
                    return new Size(bitmapTile.PixelWidth, bitmapTile.PixelHeight);
                }
            }
            catch
            {
                // Size.Empty is 0 by 0, so callers cannot tell a failed read apart from a
                // zero-sized image.
                return  Size.Empty;
            }
        }
    }
}
