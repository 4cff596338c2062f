/*
 * CalibrationLineAnnotation is a line used to calibrate. On completion it hands itself to a
 * callback, and because it reports Cancel, the controller discards it instead of storing it.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class CalibrationLineAnnotation : LineAnnotation
	{
		private readonly Action<CalibrationLineAnnotation> onCompleted;

		public override bool IsEditable => true;

		public CalibrationLineAnnotation(Action<CalibrationLineAnnotation> onCompleted)
		{
			this.onCompleted = onCompleted;
		}

		/// <summary>
		/// Complete reaches this because IsEditable is true; returning Cancel makes the controller
		/// drop the line.
		/// </summary>
		public override CreationState Edit()
		{
			onCompleted(this);
			return CreationState.Cancel;
		}

		/// <summary>
		/// It draws the capped line only, with no length label.
		/// </summary>
		protected override void DrawInternal(Graphics g, Pen pen, Converter c)
		{
			SetCaps(pen);
			g.DrawLine(pen, c.PercentsToPixels(Start), c.PercentsToPixels(End));
		}
	}
}
