// Stand-in for WPF's BitmapImage (WPF does not exist on Mono): only what the image browser
// calls; EndInit reads the pixel size from the image header.
using System;
using System.IO;
using System.Text;

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions
    {
        PreservePixelFormat = 1,
        DelayCreation = 2
    }

    public enum BitmapCacheOption
    {
        Default
    }

    public class BitmapImage
    {
        /// <summary>
        /// CreateOptions and CacheOption are kept but never read in this stub, unlike WPF, where
        /// they decide whether the image is decoded at once or later.
        /// </summary>
        public BitmapCreateOptions CreateOptions { get; set; }
        public BitmapCacheOption CacheOption { get; set; }
        public Stream StreamSource { get; set; }
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Reads the size from a PNG, GIF, BMP or JPEG header; other formats are decoded.
        /// </summary>
        public void EndInit()
        {
            var reader = new BinaryReader(StreamSource, Encoding.ASCII);
            var head = reader.ReadBytes(26);
            if (head.Length >= 24 && head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
            {
                SetSize(BigEndian(head, 16, 4), BigEndian(head, 20, 4));
            }
            else if (head.Length >= 10 && head[0] == 'G' && head[1] == 'I' && head[2] == 'F')
            {
                SetSize(head[6] | head[7] << 8, head[8] | head[9] << 8);
            }
            else if (head.Length >= 26 && head[0] == 'B' && head[1] == 'M')
            {
                SetSize(BitConverter.ToInt32(head, 18), Math.Abs(BitConverter.ToInt32(head, 22)));
            }
            else if (head.Length >= 2 && head[0] == 0xFF && head[1] == 0xD8)
            {
                ReadJpegSize(reader);
            }
            else
            {
                StreamSource.Position = 0;
                using (var image = System.Drawing.Image.FromStream(StreamSource, false, false))
                {
                    SetSize(image.Width, image.Height);
                }
            }
        }

        /// <summary>
        /// Walks the JPEG segments to the first start-of-frame.
        /// </summary>
        private void ReadJpegSize(BinaryReader reader)
        {
            StreamSource.Position = 2;
            while (true)
            {
                int marker;
                do marker = reader.ReadByte(); while (marker != 0xFF);
                do marker = reader.ReadByte(); while (marker == 0xFF);
                var length = BigEndian(reader.ReadBytes(2), 0, 2);
                var isFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (isFrame)
                {
                    var frame = reader.ReadBytes(5);
                    SetSize(BigEndian(frame, 3, 2), BigEndian(frame, 1, 2));
                    return;
                }
                StreamSource.Seek(length - 2, SeekOrigin.Current);
            }
        }

        private void SetSize(int width, int height)
        {
            PixelWidth = width;
            PixelHeight = height;
        }

        private static int BigEndian(byte[] bytes, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++) value = value << 8 | bytes[offset + i];
            return value;
        }
    }
}
