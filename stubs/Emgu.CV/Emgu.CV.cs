// Stand-in for Emgu CV (not served by any registry here): only the members the image processor
// calls, handing the work on to OpenCvSharp4 (OpenCV).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using OpenCvSharp;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Emgu.CV.Structure
{
    /// <summary>
    /// The 3-channel blue-green-red colour type of an image.
    /// </summary>
    public struct Bgr
    {
    }

    /// <summary>
    /// One detected object.
    /// </summary>
    public struct MCvAvgComp
    {
        public Rectangle rect;
    }
}

namespace Emgu.CV.CvEnum
{
    public enum HAAR_DETECTION_TYPE
    {
        DO_CANNY_PRUNING = 1
    }
}

namespace Emgu.CV
{
    /// <summary>
    /// An 8-bit BGR image with a region of interest: Copy, Bitmap and the filters work on the
    /// region when one is set.
    /// </summary>
    public class Image<TColor, TDepth> : IDisposable where TColor : struct
    {
        private Rectangle roi = Rectangle.Empty;

        internal Image(Mat mat)
        {
            Mat = mat;
        }

        public Image(Bitmap bitmap)
        {
            Mat = new Mat(bitmap.Height, bitmap.Width, MatType.CV_8UC3);
            var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            var data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var row = new byte[bitmap.Width * 3];
                for (var y = 0; y < bitmap.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    Marshal.Copy(row, 0, Mat.Ptr(y), row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        internal Mat Mat { get; }

        /// <summary>
        /// The part of the image the operations see.
        /// </summary>
        internal Mat Region => roi.IsEmpty ? Mat : new Mat(Mat, new Rect(roi.X, roi.Y, roi.Width, roi.Height));

        public int Width => roi.IsEmpty ? Mat.Cols : roi.Width;
        public int Height => roi.IsEmpty ? Mat.Rows : roi.Height;
        public Size Size => new Size(Width, Height);

        /// <summary>
        /// Empty means the whole image; a rectangle is clipped to the image.
        /// </summary>
        public Rectangle ROI
        {
            set => roi = value.IsEmpty ? Rectangle.Empty : Rectangle.Intersect(value, new Rectangle(0, 0, Mat.Cols, Mat.Rows));
        }

        public Image<TColor, TDepth> Resize(double scale) =>
            Resize(Math.Max(1, (int)Math.Round(Width * scale)), Math.Max(1, (int)Math.Round(Height * scale)));

        public Image<TColor, TDepth> Resize(int width, int height)
        {
            var result = new Mat();
            Cv2.Resize(Region, result, new OpenCvSharp.Size(width, height), 0, 0, InterpolationFlags.Linear);
            return new Image<TColor, TDepth>(result);
        }

        /// <summary>
        /// A new image of the region of interest.
        /// </summary>
        public Image<TColor, TDepth> Copy() => new Image<TColor, TDepth>(Region.Clone());

        /// <summary>
        /// A new image of the whole image, with the same region of interest.
        /// </summary>
        public Image<TColor, TDepth> Clone() => new Image<TColor, TDepth>(Mat.Clone()) { roi = roi };

        /// <summary>
        /// A new bitmap of the region of interest.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                var region = Region;
                var bitmap = new Bitmap(region.Cols, region.Rows, PixelFormat.Format24bppRgb);
                var data = bitmap.LockBits(new Rectangle(0, 0, region.Cols, region.Rows), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                try
                {
                    var row = new byte[region.Cols * 3];
                    for (var y = 0; y < region.Rows; y++)
                    {
                        Marshal.Copy(region.Ptr(y), row, 0, row.Length);
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Detects objects in the grey version of the region; one array per channel, as the
        /// caller takes the first.
        /// </summary>
        public MCvAvgComp[][] DetectHaarCascade(HaarCascade haar, double scaleFactor, int minNeighbors, HAAR_DETECTION_TYPE flag, Size minSize)
        {
            using (var grey = new Mat())
            {
                Cv2.CvtColor(Region, grey, ColorConversionCodes.BGR2GRAY);
                var found = haar.Classifier.DetectMultiScale(grey, scaleFactor, minNeighbors, (HaarDetectionTypes)(int)flag,
                    new OpenCvSharp.Size(minSize.Width, minSize.Height));
                var result = new MCvAvgComp[found.Length];
                for (var i = 0; i < found.Length; i++)
                {
                    result[i].rect = new Rectangle(found[i].X, found[i].Y, found[i].Width, found[i].Height);
                }
                return new[] { result };
            }
        }

        public void Dispose() => Mat.Dispose();
    }

    /// <summary>
    /// A one-row matrix, e.g. a 256-entry lookup table.
    /// </summary>
    public class Matrix<T> : IDisposable where T : struct
    {
        public Matrix(byte[] data)
        {
            Mat = new Mat(1, data.Length, MatType.CV_8UC1);
            Marshal.Copy(data, 0, Mat.Data, data.Length);
        }

        internal Mat Mat { get; }

        public void Dispose() => Mat.Dispose();
    }

    /// <summary>
    /// A convolution kernel with its anchor point.
    /// </summary>
    public class ConvolutionKernelF
    {
        public ConvolutionKernelF(float[,] kernel, Point center)
        {
            Kernel = kernel;
            Center = center;
        }

        public float[,] Kernel { get; }
        public Point Center { get; }
    }

    public class HaarCascade : IDisposable
    {
        public HaarCascade(string fileName)
        {
            if (!System.IO.File.Exists(fileName)) throw new System.IO.FileNotFoundException("Face detection data not found", fileName);
            Classifier = new CascadeClassifier(fileName);
        }

        internal CascadeClassifier Classifier { get; }

        public void Dispose() => Classifier.Dispose();
    }

    public static class CvInvoke
    {
        /// <summary>
        /// Maps every channel value through the table, region to region.
        /// </summary>
        public static void cvLUT<TColor, TDepth>(Image<TColor, TDepth> src, Image<TColor, TDepth> dst, Matrix<byte> lut) where TColor : struct
        {
            Cv2.LUT(src.Region, lut.Mat, dst.Region);
        }

        public static void cvFilter2D<TColor, TDepth>(Image<TColor, TDepth> src, Image<TColor, TDepth> dst, ConvolutionKernelF kernel, Point anchor) where TColor : struct
        {
            var rows = kernel.Kernel.GetLength(0);
            var cols = kernel.Kernel.GetLength(1);
            using (var k = new Mat(rows, cols, MatType.CV_32FC1))
            {
                for (var r = 0; r < rows; r++)
                for (var c = 0; c < cols; c++)
                {
                    k.Set(r, c, kernel.Kernel[r, c]);
                }
                Cv2.Filter2D(src.Region, dst.Region, -1, k, new OpenCvSharp.Point(anchor.X, anchor.Y));
            }
        }
    }
}
