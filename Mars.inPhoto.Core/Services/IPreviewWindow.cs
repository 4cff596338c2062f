/*
 * Shared preview window that shows a bitmap, can be shown or hidden, and publishes its visibility.
 */
namespace Mars.inPhoto.Core.Services
{
    using System;
    using System.Drawing;

    [ServiceMeta(Shared = true)]
    public interface IPreviewWindow : IService
    {
        void SetVisible(bool visible);

        IObservable<bool> IsVisible { get; }

        void ShowImage(Bitmap frame);
    }
}
