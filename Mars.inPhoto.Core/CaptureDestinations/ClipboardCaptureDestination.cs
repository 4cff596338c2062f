/*
 * Puts a capture's preview image on the clipboard. When result images are being saved and the
 * context carries an extra image, it also offers, through a cancellable info message, to paste
 * that image as well. Each clipboard write runs through the injected scheduler and blocks until it
 * finishes.
 */
namespace Mars.inPhoto.Core.CaptureDestinations
{
    using System.Reactive.Concurrency;
    using System.Windows.Forms;
    using Concurrency;
    using Processing;
    using Properties;
    using Resources = Properties.Resources;
    using Services;

    public class ClipboardCaptureDestination : ICaptureDestination
    {
        private readonly IScheduler scheduler;
        private readonly IMessagingService messaging;

        public ClipboardCaptureDestination(IScheduler scheduler, IMessagingService messaging)
        {
            this.scheduler = scheduler;
            this.messaging = messaging;
        }

        public void Receive(ProcessorContext context)
        {
            SendToClipboard(context.Preview);

            // The second paste needs all three conditions to hold, including a true answer from
            // Info. Otherwise the preview stays on the clipboard.
            if (Settings.Default.SaveResultImage &&
                context.Extra != null &&
                messaging.Info(Resources.ClipboardCaptureDestination_PasteOriginalImage, true))
            {
                SendToClipboard(context.Extra);
            }
        }

        public void SendToClipboard(System.Drawing.Image image)
        {
            // The clipboard gets its own copy: Mono's keeps the image and reads it only when asked,
            // after the caller has disposed of it.
            scheduler.ScheduleAndWait(() => { Clipboard.SetImage(new System.Drawing.Bitmap(image)); });
        }
    }
}
