/*
 * These extensions back the Converter. Pixel conversion multiplies both axes by one measured side
 * s, taken from the Measure, so the aspect ratio is kept. Points are also offset by the bounds
 * origin; sizes are not. For example, with bounds left 10 and top 20 and s = 200, point (0.5,
 * 0.25) becomes (110, 70), and (110 − 10) / 200 gives back 0.5.
 */
using System.Drawing;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public static class ConvertionExtensions
	{
		/// <summary>
		/// The scalar becomes the width of a size with zero height, is scaled to pixels and then to
		/// units, and the width is read back.
		/// </summary>
		public static float PercentsToUnits(this float value, Converter c)
		{
			var size = c.PercentsToPixels(new SizeF(value, 0));
			return c.PixelsToUnits(size).Width;
		}

		public static PointF PercentsToPixels(this PointF location, Rectangle bounds, Measure measure)
		{
			int s = measure.GetMeasuredSide(bounds.Size);
			return new PointF(
					location.X * s + bounds.Left,
					location.Y * s + bounds.Top);
		}

		public static SizeF PercentsToPixels(this SizeF size, Rectangle bounds, Measure measure)
		{
			int s = measure.GetMeasuredSide(bounds.Size);
			return new SizeF(
					size.Width * s,
					size.Height * s);
		}

		public static PointF PixelsToPercents(this PointF location, Rectangle bounds, Measure measure)
		{
			int s = measure.GetMeasuredSide(bounds.Size);
			return new PointF(
					(location.X - bounds.Left) / s,
					(location.Y - bounds.Top) / s);
		}

		public static SizeF PixelsToPercents(this SizeF size, Rectangle bounds, Measure measure)
		{
			int s = measure.GetMeasuredSide(bounds.Size);
			return new SizeF(
					size.Width / s,
					size.Height / s);
		}

		/// <summary>
		/// Location and size are converted separately: the location gets the origin offset and the
		/// size is only scaled.
		/// </summary>
		public static RectangleF PercentsToPixels(this RectangleF rect, Converter c)
		{
			RectangleF result = rect;
			result.Location = c.PercentsToPixels(result.Location);
			result.Size = c.PercentsToPixels(result.Size);
			return result;
		}

		public static RectangleF PixelsToUnits(this RectangleF rect, Converter c)
		{
			RectangleF result = rect;
			result.Location = c.PixelsToUnits(result.Location);
			result.Size = c.PixelsToUnits(result.Size);
			return result;
		}
	}
}
