/*
 * Hands images to the TWAIN side by writing each one as a raw file at a fixed temp path and then
 * signalling a transfer. The receiver sends the preview first, then the extra image when result
 * images are saved, so both pass through the same file name in turn.
 */
namespace Mars.inPhoto.Core.CaptureDestinations
{
    using System.Drawing;
    using System.IO;
    using Common;
    using Common.Exceptions;
    using Common.Logging;
    using Common.Tools;
    using Services;
    using Mars.inPhoto.Core.Messaging.Twain;
    using Properties;
    using Processing;

    public static class Twain
    {
        public static void SaveToRaw(Bitmap image, string rawFileName)
        {
            UnmanagedUtilities.SaveToRaw(image, rawFileName);
        }

        public static void NotifyTransfer()
        {
            TwainMessenger.Instance.NotifyTwainTransfer();
        }
    }

    public class TwainCaptureDestination : ICaptureDestination
    {
        private readonly IMessagingService messaging;

        public TwainCaptureDestination(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        public void Receive(ProcessorContext context)
        {
            SendToTwain(context.Preview);

            if (Settings.Default.SaveResultImage && context.Extra != null)
            {
                SendToTwain(context.Extra);
            }
        }

        public static void SendToTwain(Bitmap image)
        {
            // Every send targets the same file name under the temp directory.
            var rawFileName = Path.Combine(AppInfo.TempDir, "twain");
            Twain.SaveToRaw(image, rawFileName);
            Twain.NotifyTransfer();
        }

        public static void SendToTwain(string fileName)
        {
            // The bitmap loaded from disk is disposed once the raw copy has been written and the
            // transfer signalled.
            using (var bitmap = (Bitmap)Image.FromFile(fileName))
            {
                SendToTwain(bitmap);
            }
        }
    }
}
