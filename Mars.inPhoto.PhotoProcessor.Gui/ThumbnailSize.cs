/*
 * Fixed square thumbnail sizes, 48, 96 and 128 pixels per side, as shared static values.
 */
using System.Drawing;

namespace Mars.inPhoto.PhotoProcessor.Gui
{
	public static class ThumbnailSize
	{
		public static readonly Size Small  = new Size(48, 48);
		public static readonly Size Medium = new Size(96, 96);
		public static readonly Size Large  = new Size(128, 128);
	}
}
