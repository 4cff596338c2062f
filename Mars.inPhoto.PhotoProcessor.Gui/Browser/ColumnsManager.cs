/*
 * Sets up the browser list's four columns and fills each item's three detail cells. AddColumns has
 * to run first, so that the sub-items (write date, length, image size) line up in order after the
 * name column.
 */
namespace Mars.inPhoto.PhotoProcessor.Gui.Browser
{
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using Common.Tools;
    using Properties;

    public static class ColumnsManager
    {
        public static void AddColumns(ListView listView)
        {
            listView.Columns.Add(Resources.ImageBrowser_FileNameColumn, 300);
            listView.Columns.Add(Resources.ImageBrowser_WriteDateColumn);
            listView.Columns.Add(Resources.ImageBrowser_FileLengthColumn);
            listView.Columns.Add(Resources.ImageBrowser_ImageSizeColumn);
        }

        public static void InitColumnsValues(FileViewItem fileViewItem)
        {
            var values = new ColumnsValues();
            var shellItem = fileViewItem.ShellItem;
            // Items that are not on the file system keep all three values null, but they still get
            // three sub-items, so every row has the same number of cells.
            if (shellItem.IsFileSystem)
            {
                var fileInfo = new FileInfo(shellItem.FileSystemPath);

                values.LastWriteTime = fileInfo.LastWriteTime.ToString(CultureInfo.CurrentCulture);
                // Folders show only their write date; their length and image size stay null.
                if (!shellItem.IsFolder)
                {
                    values.Length = fileInfo.Length.FmtLength();
                    if (fileViewItem.IsImage)
                    {
                        values.ImageSize = fileViewItem.ImageSize.Format(true);
                    }
                }
            }

            var subItems = fileViewItem.ListViewItem.SubItems;

            subItems.Add(values.LastWriteTime);
            subItems.Add(values.Length);
            subItems.Add(values.ImageSize);

            fileViewItem.ListViewItem.UseItemStyleForSubItems = true;
        }

        public class ColumnsValues
        {
            public string LastWriteTime { get; set; }

            public string Length { get; set; }

            public string ImageSize { get; set; }
        }
    }
}
