/*
 * Process-wide drawing settings: Enhance gives every annotation pen the shared width, and Apply
 * sets smoothing and text hints on a Graphics. Changing them affects all later pens and draws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	static class RenderingParams
	{
		public static SmoothingMode SmoothingMode { get; set; } = SmoothingMode.AntiAlias;
		public static TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;
		public static float PenWidth { get; set; } = 2;

		public static Pen Enhance(this Pen pen)
		{
			pen.Width = PenWidth;
			return pen;
		}

		public static void Apply(Graphics g)
		{
			g.SmoothingMode = SmoothingMode;
			g.TextRenderingHint = TextRenderingHint;
		}
	}
}
