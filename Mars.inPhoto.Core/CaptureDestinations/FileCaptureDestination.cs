/*
 * Saves a capture's preview through a freshly created image saver and then works from the path
 * that the saver yields. It writes an extra BMP beside the saved file and passes that path to the
 * external post-process tools. A failure to create the directory is logged and shown as an error
 * message instead of propagating. Other exceptions are not caught here.
 */
namespace Mars.inPhoto.Core.CaptureDestinations
{
    using Common.Exceptions;
    using Common.Logging;
    using Mars.Common.Tools;
    using Services;
    using Properties;
    using Processing;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    public class FileCaptureDestination : ICaptureDestination
    {
        private readonly Func<IImageSaver> imageSaverFactory;
        private readonly IMessagingService messagingService;
        private readonly IExternalToolsService externalToolsService;

        public FileCaptureDestination(Func<IImageSaver> imageSaverFactory, IMessagingService messagingService, IExternalToolsService externalToolsService)
        {
            this.imageSaverFactory = imageSaverFactory;
            this.messagingService = messagingService;
            this.externalToolsService = externalToolsService;
        }

        public void Receive(ProcessorContext context)
        {
            try
            {
                SaveCapture(context.Preview, context);
            }
            catch (DirectoryCreateException e)
            {
                Log.Error(e.ToString());
                messagingService.Error(e.Message);
            }
        }

        private void SaveCapture(Image image, ProcessorContext context)
        {
            // A new saver comes from the factory on each capture, and the callback receives the
            // path that Save produced.
            imageSaverFactory().Save(image, context)
                .Do(
                    filePath =>
                    {
                        SaveResultingImage(context, filePath);

                        var files = new[] { filePath };
                        externalToolsService.ExecutePostProcess(files);
                    });
        }

        private void SaveResultingImage(ProcessorContext context, string originalFilePath)
        {
            if (!Settings.Default.SaveResultImage || context.Extra == null)
            {
                return;
            }

            // The result file shares the saved file's directory and base name: for
            // C:\shots\img01.jpg it becomes C:\shots\img01-resulted.bmp.
            var resultedFileName = Path.GetFileNameWithoutExtension(originalFilePath) + "-resulted.bmp";
            var path = Path.Combine(Path.GetDirectoryName(originalFilePath), resultedFileName);
            context.Extra.Save(path, ImageFormat.Bmp);
        }
    }
}
