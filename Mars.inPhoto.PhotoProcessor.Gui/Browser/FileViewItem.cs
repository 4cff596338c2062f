/*
 * Wraps one shell item as a list view row and links the row back to this wrapper. The item counts
 * as an image when its cache entry needs a thumbnail, and the image size is read from disk only on
 * first request.
 */
namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using GongSolutions.Shell;

    public class FileViewItem
    {
        private Size imageSize;
        private readonly bool isImage;

        public ShellItem ShellItem { get; }

        public int ImageIndex
        {
            get => this.ListViewItem.ImageIndex;
            set => this.ListViewItem.ImageIndex = value;
        }

        public string ImagePath { get; set; }

        public ListViewItem ListViewItem { get; }

        public bool NeedThumbnail { get; set; }

        public bool Pending { get; set; }

        public Size ImageSize => this.GetImageSize();

        public bool IsImage => this.isImage;

        public FileViewItem(ShellItem shellItem, ImageCache.CacheEntry cacheEntry)
        {
            this.ShellItem = shellItem;
            // Tag = this lets code that holds only the ListViewItem get back to this wrapper.
            this.ListViewItem = new ListViewItem(shellItem.DisplayName, cacheEntry.ImageIndex)
            {
                Tag = this
            };

            if (cacheEntry.NeedThumbnail)
            {
                this.isImage = true;
                this.NeedThumbnail = true;
                this.ImagePath = shellItem.FileSystemPath;
            }
        }

        private Size GetImageSize()
        {
            // An empty size means it has not been read yet, so a read that itself returns an empty
            // size is repeated on the next call.
            if (this.imageSize.IsEmpty && this.IsImage)
            {
                return this.imageSize = ImageUtils.ReadImageSize(this.ImagePath);
            }

            return this.imageSize;
        }

        public void ShowExtension(bool show)
        {
            // Image items take their name from the file path and others from the shell display
            // name; with extensions hidden, photo.jpg is shown as photo.
            var name = this.IsImage ? Path.GetFileName(this.ImagePath) : this.ShellItem.DisplayName;
            if (!show)
            {
                name = Path.GetFileNameWithoutExtension(name);
            }

            this.ListViewItem.Text = name;
        }
    }
}
