/*
 * Writes into a bitmap the effective DPI derived from a processor result's DPI value.
 */
using System.Drawing;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.PhotoProcessor {
	public class ResolutionFixer {
		private readonly ImageProcessorResult result;

		public ResolutionFixer(ImageProcessorResult result)
		{
			this.result = result;
		}

		public void FixDpi(Bitmap image)
		{
			var dpi = Resolution.GetEffectiveDpi(result.Dpi);
			Resolution.SetInImage(image, dpi);
		}
	}
}
