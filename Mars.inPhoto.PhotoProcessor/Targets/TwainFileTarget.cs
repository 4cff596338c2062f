using Mars.inPhoto.Core.CaptureDestinations;

namespace Mars.inPhoto.PhotoProcessor.Targets {
    /// <summary>
    /// Sends the processed file to the TWAIN bridge.
    /// </summary>
    public class TwainFileTarget : IFileTarget {
        public bool Accept(string filePath, string sourceFile)
        {
            TwainCaptureDestination.SendToTwain(filePath);
            return true;
        }
    }
}
