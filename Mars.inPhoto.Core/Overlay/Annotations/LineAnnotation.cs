/*
 * LineAnnotation is a straight line from Start to End with tick caps at both ends. It is dashed
 * while being created and carries its calibrated length as a centred label.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class LineAnnotation : Annotation
	{
		private static readonly GraphicsPath strokePath;
		private static readonly CustomLineCap strokeCap;
		private string measures;

		/// <summary>
		/// One cap built from a short segment from −1.5 to 1.5 is shared by every line pen.
		/// </summary>
		static LineAnnotation()
		{
			strokePath = new GraphicsPath();
			strokePath.AddLine(-1.5f, 0, 1.5f, 0);
			strokeCap = new CustomLineCap(null, strokePath);
		}

		public LineAnnotation()
		{
		}

		public LineAnnotation(PointF start, PointF end)
			: base(start, end)
		{
		}

		protected override string Type => "Line";
		protected override string Measures => measures;
		/// <summary>
		/// Width and height of the normalized bounds give the Start–End distance whatever the
		/// direction. For example, 0.3 and 0.4 give 0.5, still in relative units.
		/// </summary>
		private float Length => (float) new Vector(Bounds.Width, Bounds.Height).Length;

		protected override void DrawCreating(Graphics g, Converter c)
		{
			using (var pen = CreatePen(true))
				DrawInternal(g, pen, c);
		}

		protected override void DrawFrozen(Graphics g, Converter c)
		{
			using (var pen = CreatePen())
				DrawInternal(g, pen, c);
		}

		protected virtual void DrawInternal(Graphics g, Pen pen, Converter c)
		{
			SetCaps(pen);
			g.DrawLine(pen, c.PercentsToPixels(Start), c.PercentsToPixels(End));
			// The label text is cached for ToString. Until the first draw it is null, and ToString
			// shows nothing after the colon.
			measures = $"L={c.Format(Length.PercentsToUnits(c))}";
			DrawString(g, c, measures);
		}

		protected static void SetCaps(Pen pen)
		{
			pen.CustomStartCap = strokeCap;
			pen.CustomEndCap = strokeCap;
		}
	}
}
