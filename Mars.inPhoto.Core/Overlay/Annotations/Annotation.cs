/*
 * Annotation is the base of the overlay shapes. Each shape keeps a Start and End point in the
 * Converter's relative coordinates and moves through a small state machine. Create puts it in
 * Creating with a zero-length extent, ExtendTo moves End while dragging, Complete freezes it
 * (possibly routing through Edit), and Select toggles between Selected and Frozen. Draw picks the
 * subclass's creating or frozen rendering from that state. DrawString and DrawStrings give
 * subclasses a centred label over the shape's pixel bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public abstract class Annotation
	{
		/// <summary>
		/// The counter is shared by every annotation type and is pre-incremented, so ids start at
		/// 1; ResetNextId restarts the numbering.
		/// </summary>
		private static int nextId = 0;
		private readonly int id;
		/// <summary>
		/// Left unset, this is Creating (the first enum member) until Complete or Select runs.
		/// </summary>
		private State state;
		private static float fontSize = 12f;
		private static readonly Font font = new Font(SystemFonts.DefaultFont.FontFamily, fontSize, GraphicsUnit.Pixel);
		private static readonly Color color = Color.Yellow;
		private static readonly Color editColor = Color.Red;

		protected abstract string Type { get; }
		protected abstract string Measures { get; }

		protected abstract void DrawCreating(Graphics g, Converter c);
		protected abstract void DrawFrozen(Graphics g, Converter c);

		public PointF Start { get; private set; }
		public PointF End { get; private set; }

		/// <summary>
		/// Bounds is normalized on every read, so width and height are never negative even while
		/// Start and End are still raw during a drag up or to the left.
		/// </summary>
		public virtual RectangleF Bounds => RectangleF.FromLTRB(Start.X, Start.Y, End.X, End.Y).Normalize();
		/// <summary>
		/// Red is used both while creating and while selected; only a frozen shape uses yellow.
		/// </summary>
		protected Color Color => state != State.Frozen ? editColor : color;
		protected Color CustomColor(Color custom) => state != State.Frozen ? editColor : custom;

		/// <summary>
		/// Enhance sets the width to RenderingParams.PenWidth, and the dash pattern 4 on and 3 off
		/// is scaled by that width. The caller owns the returned pen and must dispose it.
		/// </summary>
		protected Pen CreatePen(bool dashed = false)
		{
			if (!dashed)
				return new Pen(Color).Enhance();
			Pen pen = new Pen(Color);
			pen.DashStyle = DashStyle.Dash;
			pen.DashPattern = new[] { 4f, 3f };
			return pen.Enhance();
		}

		protected Annotation()
		{
			id = ++nextId;
		}

		protected Annotation(PointF start, PointF end)
			: this()
		{
			Start = start;
			End = end;
			Normalize();
		}

		/// <summary>
		/// For example, Start (0.5, 0.2) and End (0.1, 0.4) become Start (0.1, 0.2) and End (0.5,
		/// 0.4), so Start is always the top-left corner.
		/// </summary>
		private void Normalize()
		{
			RectangleF bounds = Bounds;
			Start = bounds.Location;
			End = bounds.Location + bounds.Size;
		}

		public override string ToString() => $"{Type} #{id} : {Measures}";

		public enum CreationState { Cancel, Continue, Complete }

		public virtual bool IsEditable => false;

		public static void ResetNextId()
		{
			nextId = 0;
		}

		protected enum State { Creating, Frozen, Selected }

		public void Create(PointF start)
		{
			state = State.Creating;
			Start = End = start;
		}

		public void ExtendTo(PointF point)
		{
			End = point;
		}

		/// <summary>
		/// The state is frozen before Edit runs, so editable subclasses decide the controller's
		/// outcome through Edit; non-editable ones always report Complete.
		/// </summary>
		public CreationState Complete()
		{
			state = State.Frozen;
			return IsEditable ? Edit() : CreationState.Complete;
		}

		/// <summary>
		/// Deselecting returns to Frozen, never to Creating.
		/// </summary>
		public void Select(bool isSelected)
		{
			state = isSelected ? State.Selected : State.Frozen;
		}

		public virtual CreationState Edit()
		{
			return CreationState.Complete;
		}

		public void Draw(Graphics g, Converter c)
		{
			if (state == State.Creating)
			{
				DrawCreating(g, c);
				return;
			}
			DrawFrozen(g, c);
		}

		protected void DrawString(Graphics graphics, Converter c, string text)
		{
			DrawString(graphics, text, Bounds.PercentsToPixels(c));
		}

		protected void DrawStrings(Graphics graphics, Converter c, params string[] strings)
		{
			string text = string.Join(System.Environment.NewLine, strings);
			DrawString(graphics, text, Bounds.PercentsToPixels(c));
		}

		/// <summary>
		/// The label is centred on the bounds: a 100 px wide box with 40 px of text puts the text
		/// 30 px from the left edge. It sits on a white backing with alpha 191 of 255.
		/// </summary>
		private static void DrawString(Graphics graphics, string text, RectangleF bounds)
		{
			Color bgColor = Color.FromArgb(191, Color.White);
			Color fgColor = Color.Black;
			using (SolidBrush brushBg = new SolidBrush(bgColor))
			using (SolidBrush brushFg = new SolidBrush(fgColor))
			{
				SizeF textSize = graphics.MeasureString(text, font);
				PointF location = new PointF(
					bounds.X + (bounds.Width - textSize.Width) / 2,
					bounds.Y + (bounds.Height - textSize.Height) / 2);
				RectangleF textBgBounds = new RectangleF(location, textSize);
				graphics.FillRectangle(brushBg, textBgBounds);
				graphics.DrawString(text, font, brushFg, location);
			}
		}

		/// <summary>
		/// Equality uses the geometry and, through Equals(object), the exact runtime type; the id
		/// is ignored, so two same-type shapes with identical points compare equal. GetHashCode
		/// uses the same two fields to stay consistent.
		/// </summary>
		protected bool Equals(Annotation other) => Start.Equals(other.Start) && End.Equals(other.End);

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((Annotation) obj);
		}

		public override int GetHashCode()
		{
			unchecked { return (Start.GetHashCode() * 397) ^ End.GetHashCode(); }
		}
	}
}
