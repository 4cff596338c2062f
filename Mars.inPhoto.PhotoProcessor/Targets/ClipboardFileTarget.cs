/*
 * Delivers a processed file by copying its image to the clipboard.
 */
using System.Drawing;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CaptureDestinations;

namespace Mars.inPhoto.PhotoProcessor.Targets {
    [ServiceMeta(RegisterSelf = true)]
    public class ClipboardFileTarget : IFileTarget, IService {
        private readonly ClipboardCaptureDestination clipboard;

        public ClipboardFileTarget(ClipboardCaptureDestination clipboard)
        {
            this.clipboard = clipboard;
        }

        public bool Accept(string filePath, string sourceFile)
        {
            // The image is disposed right after sending, which releases the file. Accept reports
            // true whenever loading succeeds, and load errors propagate.
            using(var image = Image.FromFile(filePath))
            {
                clipboard.SendToClipboard(image);
            }
            return true;
        }
    }
}
