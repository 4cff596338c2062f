/*
 * Saves a capture image and returns the saved path wrapped in a Maybe.
 */
namespace Mars.inPhoto.Core.Processing
{
    using System.Drawing;
    using Mars.Common.Tools;

    public interface IImageSaver : IService
    {
        Maybe<string> Save(Image image, ProcessorContext context);
    }
}
