/*
 * Geometry helpers for RectangleF and Rectangle: normalizing corners, finding the centre, and
 * clipping a point to a rectangle along a ray.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public static class RectangleExtensions
	{
		/// <summary>
		/// Left 5 with right 2 becomes 2 to 5; top and bottom are sorted the same way.
		/// </summary>
		public static RectangleF Normalize(this RectangleF rect)
		{
			var left = Math.Min(rect.Left, rect.Right);
			var right = Math.Max(rect.Left, rect.Right);
			var top = Math.Min(rect.Top, rect.Bottom);
			var bottom = Math.Max(rect.Top, rect.Bottom);
			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		public static PointF Middle(this RectangleF rect)
		{
			var x = (rect.Left + rect.Right) / 2;
			var y = (rect.Top + rect.Bottom) / 2;
			return new PointF(x, y);
		}

		/// <summary>
		/// For a p2 outside the rectangle, this finds the ray distance from p1 to each of the four
		/// edge lines and keeps the smallest positive one, the first edge hit. With rect (0, 0,
		/// 100, 100), p1 (50, 50) and p2 (150, 50): cos = 1 and sin = 0, so t = 50, +∞, −50 and −∞.
		/// The minimum positive value is 50, giving (100, 50).
		/// </summary>
		public static PointF LimitVector(this Rectangle rect, PointF p1, System.Drawing.Point p2)
		{
			if (rect.Contains(p2))
				return p2;
			var v = new Vector(p2.X - p1.X, p2.Y - p1.Y);
			var a = Vector.AngleBetween(new Vector(1, 0), v) * Math.PI / 180d;
			var cos = Math.Cos(a);
			var sin = Math.Sin(a);
			var tWidth = p1.X - rect.X;
			var tHeight = p1.Y - rect.Y;
			var t11 = (rect.Width - tWidth) / cos;
			var t12 = (rect.Height - tHeight) / sin;
			var t21 = -tWidth / cos;
			var t22 = -tHeight / sin;
			var ts = new[] { t11, t12, t21, t22 }.Where(n => n > 0).ToArray();
			// If no edge lies ahead on the ray, p2 is returned unclipped.
			if (!ts.Any())
				return p2;
			var ti = ts.Min();
			var x = p1.X + ti * cos;
			var y = p1.Y + ti * sin;
			return new PointF((float) x, (float) y);
		}
	}
}
