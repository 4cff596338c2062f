/*
 * Converter maps between three spaces: screen pixels, relative positions scaled by the measured
 * side of the displayed bounds, and calibrated units. The bounds and calibration are fetched
 * through delegates on every call, so results follow the current view.
 */
using System;
using System.Drawing;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations
{
	public class Converter
	{
		private readonly Func<Calibration> getCalibration;
		private readonly Func<Rectangle> getBounds;

		/// <summary>
		/// This constructor leaves both delegates null, so every conversion member needs a
		/// Converter built with the other constructor.
		/// </summary>
		public Converter()
		{
		}

		public Converter(Func<Calibration> getCalibration, Func<Rectangle> getBounds)
		{
			this.getCalibration = getCalibration;
			this.getBounds = getBounds;
		}

		public PointF PercentsToPixels(PointF location) => location.PercentsToPixels(getBounds(), getCalibration().Measure);
		public SizeF PercentsToPixels(SizeF size) => size.PercentsToPixels(getBounds(), getCalibration().Measure);
		public PointF PixelsToPercents(PointF location) => location.PixelsToPercents(getBounds(), getCalibration().Measure);
		public SizeF PixelsToPercents(SizeF size) => size.PixelsToPercents(getBounds(), getCalibration().Measure);
		public PointF PixelsToUnits(PointF location) => getCalibration().PixelsToUnits(getBounds(), location);
		public SizeF PixelsToUnits(SizeF size) => getCalibration().PixelsToUnits(getBounds(), size);
		public string Format(float value, int dimensions = 1) => getCalibration().Format(value, dimensions);
		/// <summary>
		/// Rectangle.Contains counts the left and top edges but not the right and bottom ones.
		/// </summary>
		public bool IsInBounds(Point point) => getBounds().Contains(point);

		/// <summary>
		/// The bounds are shrunk by one pixel on each side, and the end point is pulled back along
		/// the line from start to p2 until it lies within them.
		/// </summary>
		public PointF LimitByBounds(PointF start, Point p2)
		{
			Rectangle bounds = getBounds();
			bounds.Inflate(-1, -1);
			return bounds.LimitVector(start, p2);
		}
	}
}
