/*
 * RectAnnotation draws an axis-aligned rectangle over its normalized bounds, labelled with
 * perimeter and area converted to calibrated units.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class RectAnnotation : Annotation
	{
		private string measures;

		public RectAnnotation()
		{
		}

		public RectAnnotation(PointF start, PointF end)
			: base(start, end)
		{
		}

		protected override string Type => "Rect";
		protected override string Measures => measures;

		/// <summary>
		/// Bounds go from relative coordinates to pixels and then to units. For example, a 3 × 2
		/// unit rectangle gives P = 10 and S = 6.
		/// </summary>
		internal float GetPerimeter(Converter c)
		{
			RectangleF rect = Bounds.PercentsToPixels(c).PixelsToUnits(c);
			return (rect.Width + rect.Height) * 2;
		}

		internal float GetArea(Converter c)
		{
			RectangleF rect = Bounds.PercentsToPixels(c).PixelsToUnits(c);
			return rect.Width * rect.Height;
		}

		protected override void DrawCreating(Graphics g, Converter c)
		{
			using (var pen = CreatePen(true))
				DrawInternal(g, c, pen);
		}

		protected override void DrawFrozen(Graphics g, Converter c)
		{
			using (var pen = CreatePen())
				DrawInternal(g, c, pen);
		}

		private void DrawInternal(Graphics g, Converter c, Pen pen)
		{
			RectangleF rect = Bounds.PercentsToPixels(c);
			g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
			string p = $"P={c.Format(GetPerimeter(c))}";
			// Area is formatted with two dimensions, unlike the perimeter.
			string s = $"S={c.Format(GetArea(c), 2)}";
			measures = $"{p}, {s}";
			// The drawn label puts area above perimeter, while the cached Measures text lists the
			// perimeter first.
			DrawStrings(g, c, s, p);
		}
	}
}
