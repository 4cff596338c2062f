namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System.Drawing;

    /// <summary>
    /// The log of what happens to thumbnails, for export when previews go wrong.
    /// </summary>
    public interface IPreviewLog
    {
        void IconAddedToCache(string key, int index, Icon icon);
        void ImageAddedToCache(string key, int index, Image image);
        void ThumbnailCached(string key, int index, Image image);
        void ThumbnailRejected(string key, int index, Image image, int rejectedIndex);
        void Warning(string format, params object[] args);
        void Info(string format, params object[] args);
        void Export(string fileName);
    }
}
