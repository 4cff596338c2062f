/*
 * Exposes the preview frame size and the live view size.
 */
namespace Mars.inPhoto.Core.UI
{
    using System.Drawing;

    public interface IPreviewContainer
    {
        Size PreviewFrameSize { get; }

        Size LiveViewSize { get; }
    }
}
