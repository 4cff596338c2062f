/*
 * Declares a callback type that takes a System.Drawing Image and returns nothing.
 */
using System.Drawing;


namespace Mars.quariVia.PhotoProcessor {
	public delegate void ImageAction(Image image);
}
