using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mars.Common.Logging;

namespace Mars.Common.Tools
{
    public static class GCUtils
    {
        public static void CollectAndLogUsage()
        {
            // WaitForPendingFinalizers lets finalizers release what they hold;
            // GetTotalMemory(true) collects again before measuring.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Log.DebugFormat("Memory in use: {0}", GC.GetTotalMemory(true).FmtLength());
        }
    }

    public static class DrawingUtils
    {
        /// <summary>
        /// Writes the text diagonally across the whole image, half transparent, in a size that
        /// spans the image's diagonal.
        /// </summary>
        public static void DrawDemoText(Bitmap bitmap, string text)
        {
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                var diagonal = Math.Sqrt(bitmap.Width * (double)bitmap.Width + bitmap.Height * (double)bitmap.Height);
                var angle = (float)(Math.Atan2(bitmap.Height, bitmap.Width) * 180 / Math.PI);
                // Measured at 100 px, the font is scaled so the text spans 80% of the diagonal: a
                // 300x400 image (diagonal 500) and a probe width of 1000 give 40 px.
                using (var probe = new Font(FontFamily.GenericSansSerif, 100, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    var measured = graphics.MeasureString(text, probe);
                    // Math.Max guards against empty text and keeps the font size positive.
                    var size = (float)(100 * diagonal * 0.8 / Math.Max(1, measured.Width));
                    using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(1, size), FontStyle.Bold, GraphicsUnit.Pixel))
                    using (var brush = new SolidBrush(Color.FromArgb(128, Color.Red)))
                    {
                        // Translating before rotating turns the text about the image's centre; the
                        // negative angle runs it from bottom-left up to top-right.
                        graphics.TranslateTransform(bitmap.Width / 2f, bitmap.Height / 2f);
                        graphics.RotateTransform(-angle);
                        var textSize = graphics.MeasureString(text, font);
                        graphics.DrawString(text, font, brush, -textSize.Width / 2, -textSize.Height / 2);
                    }
                }
            }
        }
    }
}
